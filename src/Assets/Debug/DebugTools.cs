/*
 * DebugPointer stores a weak reference to an object along with the field or property chosen by a
 * lambda. Debug tools can then read and write that member by reflection without keeping the object
 * alive. Once the object is collected, reads return null and writes do nothing. DebugTools passes
 * registrations on to DebugValuesWatcher and gives them a step of 1 when none is supplied.
 */
using System;
using System.Reflection;

using System.Linq.Expressions;

using UnityEngine;
using Rand = UnityEngine.Random;

public class DebugPointer
{
    /// <summary>
    /// A weak reference lets the watched object be garbage collected, and after that IsAlive
    /// reports false.
    /// </summary>
    private WeakReference _parentInstance;
    private PropertyInfo _propInfo = null;
    private FieldInfo _fieldInfo = null;
    
    public bool IsAlive
    {
        get
        {
            if (_parentInstance == null || !_parentInstance.IsAlive)
                return false;
            return true;
        }
    }
    
    public string ValueName { get; private set; }
    public Type ValueType { get; private set; }
    
    /// <summary>
    /// parentInstance must be an instance that declares the member, because it is passed as the
    /// target of reflection calls.
    /// </summary>
    public void InitValue<TParent, TType>(
        object parentInstance,
        Expression<Func<TParent, TType>> propertyExpression) where TType : struct
    {
        _parentInstance = new WeakReference(parentInstance);
        // The lambda body must be a plain member access such as x => x.Speed, otherwise the cast
        // throws InvalidCastException. Only one of the two as-casts ends up non-null.
        _propInfo = ((MemberExpression)propertyExpression.Body).Member as PropertyInfo;
        _fieldInfo = ((MemberExpression)propertyExpression.Body).Member as FieldInfo;
        ValueName = ((MemberExpression)propertyExpression.Body).Member.Name;
        ValueType = typeof(TType);
    }
    
    public object Value
    {
        get
        {
            if (!IsAlive)
                return null;
            // The field is checked first, and the property is the fallback.
            if (_fieldInfo != null)
                return _fieldInfo.GetValue(_parentInstance.Target);
            else
                return _propInfo.GetValue(_parentInstance.Target, null);                
        }
        set
        {
            if (!IsAlive)
                return;
            if (_fieldInfo != null)
                _fieldInfo.SetValue(_parentInstance.Target, value);
            else
                _propInfo.SetValue(_parentInstance.Target, value, null);                
        }
    }
}

public static class DebugTools
{
    public static void AddDebugValue<TParent, TType>(
        object parentInstance,
        Expression<Func<TParent, TType>> propertyExpression,
        float step) where TType : struct
    {
        DebugValuesWatcher.AddDebugValue<TParent, TType>(parentInstance, propertyExpression, step);
    }
    
    public static void AddDebugValue<TParent, TType>(
        object parentInstance,
        Expression<Func<TParent, TType>> propertyExpression) where TType : struct
    {
        // A step of 1.0f is used when the caller gives none.
        AddDebugValue<TParent, TType>(parentInstance, propertyExpression, 1.0f);
    }
}
