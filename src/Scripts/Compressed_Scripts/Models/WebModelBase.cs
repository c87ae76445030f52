/*
 * Fills a model's public properties from a decoded table by reflection, matching each key to a
 * property name without regard to case and skipping keys with no match. Nested tables become new,
 * recursively loaded instances of the property's type. Arrays become List<T> instances built by
 * createList. Integer values are narrowed to int unless the property is a long.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;

namespace Models{
[Serializable]
public class WebModelBase
{
    public WebModelBase()
    {
    }

    public virtual void LoadData(Hashtable data)
    {
        if (data == null)
        {
            return;
        }

        foreach( DictionaryEntry entry in data)
        {
            string key = entry.Key.ToString();
            // Example: the key "Clear_Cnt" matches clear_cnt because of IgnoreCase.
            PropertyInfo prop = this.GetType().GetProperty(key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
            if (prop != null)
            {
                if(entry.Value is Hashtable)
                {
                    Type type = prop.PropertyType;
                    // The property's type must derive from WebModelBase and have a public
                    // parameterless constructor; otherwise the cast or CreateInstance throws.
                    var obj = (WebModelBase)Activator.CreateInstance(type);
                    obj.LoadData((Hashtable)entry.Value);
                    prop.SetValue(this, obj ,null);
                }
                else if(entry.Value is ArrayList)
                {
                    ArrayList arr = (ArrayList)entry.Value;
                    Type type = prop.PropertyType;
                    // Arrays for non-generic property types are ignored and leave the property
                    // unchanged.
                    if (type.GetGenericArguments().Length>0)
                    {
                        Type listType = type.GetGenericArguments() [0];
                        IList list = createList (listType);
                        foreach (var item in arr)
                        {
                            // String items are added as strings and class element types are loaded
                            // from tables. For value-type lists, long or uint items are narrowed
                            // to int.
                            if (item is String)
                            {
                                list.Add(Convert.ToString (item));
                            }
                            else if (listType.IsClass)
                            {
                                var obj = (WebModelBase)Activator.CreateInstance(listType);
                                obj.LoadData((Hashtable)item);
                                list.Add (obj);
                            }
                            else
                            {
                                if (item is long)
                                {
                                    list.Add (Convert.ToInt32(item));
                                }
                                else if (item is uint)
                                {
                                    list.Add (Convert.ToInt32(item));
                                }
                                else
                                {
                                    list.Add (item);
                                }
                            }
                        }
                        prop.SetValue(this,list,null);
                    }

                }
                else
                {
                    // A long goes in as a long only for long properties; otherwise Convert.ToInt32
                    // narrows it and throws OverflowException beyond the int range. Any other
                    // value is set as it is.
                    if (entry.Value is long)
                    {
                        if (prop.PropertyType.Equals(typeof(long)))
                        {
							prop.SetValue(this,Convert.ToInt64(entry.Value),null);
                        }
                        else
                        {
							prop.SetValue(this,Convert.ToInt32(entry.Value),null);
                        }
                    }
                    else if(entry.Value is UInt32)
                    {
                        prop.SetValue(this,Convert.ToInt32(entry.Value),null);
                    }
                    else
                    {
                        prop.SetValue(this,entry.Value,null);
                    }
                }
            }
        }
    }

	/// <summary>
	/// Example: typeof(int) gives a new empty List&lt;int&gt; typed as IList.
	/// </summary>
	public IList createList(Type myType) {
		Type genericListType = typeof(List<>).MakeGenericType (myType);
		return (IList)Activator.CreateInstance (genericListType);
	}

}
}
