/*
 * Holds the player's character models and keeps CharacterEntryContainer in step with them whenever
 * that container has an instance. The add, update and removal methods all route through
 * AddCharacter, UpdateCharacter or RemoveCharacterFromID, which change the list and then the entry
 * container. The Hashtable and ArrayList overloads first parse their data into models and pass
 * them on. ReplaceData removes characters one at a time before adding, so the entry container sees
 * each removal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Models;

public class PlayerCharacterContainer
{
  public List<PlayerCharacterModel> Characters =
    new List<PlayerCharacterModel>();

  public void ReplaceData(ArrayList data)
  {
    RemoveAllCharacters();
    AddCharacters(data);
  }

  public void AddCharacter(PlayerCharacterModel characterModel)
  {
    // Null models and models already in the list, by List.Contains equality, are skipped without
    // notifying the entry container.
    if (characterModel != null && !Characters.Contains(characterModel))
    {
      Characters.Add(characterModel);

      if (CharacterEntryContainer.HasInstance())
      {
        CharacterEntryContainer.GetInstance.AddEntry(characterModel);
      }
    }
  }

  public void AddCharacter(Hashtable data)
  {
    if (data != null)
    {
      PlayerCharacterModel _character = new PlayerCharacterModel();
      _character.LoadData(data);

      AddCharacter(_character);
    }
  }

  public void AddCharacters(ArrayList data)
  {
    if (data != null)
      foreach (Hashtable item in data)
      {
        AddCharacter(item);
      }
  }
  public void AddCharacters(List<PlayerCharacterModel> data)
  {
    if (data != null)
      for (int i = 0; i < data.Count; i++)
      {
        AddCharacter(data[i]);
      }
  }

  public void RemoveAllCharacters()
  {
    if (Characters != null)
    {
      // Each pass removes every character sharing the id of Characters[0], so the list shrinks on
      // every pass and the loop ends.
      while (Characters.Count > 0)
      {
        RemoveCharacterFromID(Characters[0].id);
      }
    }
  }

  public void RemoveCharacters(ArrayList data)
  {
    if (data != null)
    {
      foreach (Hashtable item in data)
      {
        // The model is built only to read its id from the hashtable.
        PlayerCharacterModel character = new PlayerCharacterModel();
        character.LoadData(item);
        RemoveCharacterFromID(character.id);
      }
    }
  }

  public void UpdateCharacter(PlayerCharacterModel characterModel)
  {
    if (characterModel != null)
    {
      var itemIndex = Characters.FindIndex(x => (x.id == characterModel.id));

      if (itemIndex >= 0)
      {
        if (CharacterEntryContainer.HasInstance())
        {
          // The entry container is told before the swap, so it still receives the old model
          // together with the new one. Only the first character with that id is replaced.
          CharacterEntryContainer.GetInstance.UpdateEntry(Characters[itemIndex], characterModel);
        }
        Characters[itemIndex] = characterModel;
      }
    }
  }

  public void UpdateCharacter(Hashtable data)
  {
    if (data != null)
    {
      PlayerCharacterModel _character = new PlayerCharacterModel();
      _character.LoadData(data);

      UpdateCharacter(_character);
    }
  }

  public void RemoveCharacterFromID(int id)
  {
    Characters.RemoveAll(x => (x.id == id));

    if (CharacterEntryContainer.HasInstance())
    {
      CharacterEntryContainer.GetInstance.RemoveEntry(id);
    }
  }

  public void RemoveCharactersFromIDs(List<int> IDs)
  {
    for (int i = 0; i < IDs.Count; i++)
    {
      RemoveCharacterFromID(IDs[i]);
    }
  }

  public void RemoveCharactersFromIDs(ArrayList IDs)
  {
    for (int i = 0; i < IDs.Count; i++)
    {
      // Elements must be boxed longs; each is unboxed to long and then cast to int.
      long longId = (long)IDs[i];
      RemoveCharacterFromID((int)longId);
    }
  }

  public PlayerCharacterModel GetCharacterForID(int id)
  {
    var characterModel = Characters.Find(x => (x.id == id));
    return characterModel;
  }

  public List<PlayerCharacterModel> GetCharactersForCharacterID(string characterID)
  {
    var characterModels = Characters.FindAll(x => (x.character_id == characterID));
    return characterModels;
  }

  public bool ContainsCharacter(PlayerCharacterModel characterModel)
  {
    return Characters.Contains(characterModel);
  }
} // end class
