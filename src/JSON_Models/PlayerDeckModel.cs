/*
 * Holds one deck as an id and a list of character ids. LoadData refills the list from a raw array,
 * and slot lookups resolve each id through the shared user data's character collection.
 */
using System.Collections.Generic;
using System.Collections;
using Models;

public class PlayerDeckModel : WebModelBase
{
    #region API properties

    /// <summary>
    /// 0-4
    /// </summary>
    public int id { get; set; }

    public List<int> character { get; set; }

    #endregion

    #region API functions

    public void LoadData(ArrayList data)
    {
        character.Clear();
        for (int i = 0; i < data.Count; i++)
        {
            // Elements arrive boxed as long, so they are unboxed as long before being narrowed to
            // int; unboxing one straight to int would throw.
            long myLong = (long)data[i];
            character.Add((int)myLong);
        }
    }

    #endregion

    #region Accessors

    public PlayerCharacterModel GetCharacterAtIndex(int index)
    {
        if (index < 0 || index >= character.Count)
        {
            return null;
        }
        PlayerCharacterModel retval = MonoSingleton<UserDataModel>.GetInstance.userCharacters.GetCharacterForID(character[index]);
        return retval;
    }

    public bool IsValid()
    {
        return character.Exists(x => x > 0);
    }

    #endregion
}
