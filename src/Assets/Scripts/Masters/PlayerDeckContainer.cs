/*
 * Keeps the player's decks, loaded from a list and updated one deck at a time by id.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class PlayerDeckContainer
{
  public List<PlayerDeckModel> Decks =
    new List<PlayerDeckModel>();

  public void LoadData(ArrayList data)
  {
    Decks.Clear();

    for (int i = 0; i < data.Count; i++)
    {
      PlayerDeckModel model = new PlayerDeckModel();
      model.LoadData((Hashtable)data[i]);
      Decks.Add(model);
    }
  }

  public void ReplaceDeckData(Hashtable deckData)
  {
    PlayerDeckModel newDeckModel = new PlayerDeckModel();
    newDeckModel.LoadData(deckData);

    var deckModel = Decks.Find(x => x.id == newDeckModel.id);

    if (deckModel != null)
    {
      // An existing deck is reloaded in place, so references to it elsewhere keep pointing at the
      // same object. The parsed copy is used only for its id.
      deckModel.LoadData(deckData);
    }
    else
    {
      Decks.Add(newDeckModel);
    }
  }

  public PlayerDeckModel GetDeckAtIndex(int index)
  {
    if (index < 0 || index >= Decks.Count)
    {
      return null;
    }

    return Decks[index];
  }
} // end class
