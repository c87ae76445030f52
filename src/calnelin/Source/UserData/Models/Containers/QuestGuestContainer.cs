using System.Collections;
using System.Collections.Generic;
using Models;

/// <summary>
/// Holds the guest friends offered for a quest. Each load clears the list and adds one FriendModel
/// per element of the array.
/// </summary>
public class QuestGuestContainer
{
	public List<FriendModel> Guests = new List<FriendModel>();

	public QuestGuestContainer()
	{
	}

	public void ClearGuests()
	{
		Guests.Clear();
	}

    public void LoadAPIData(ArrayList data)
    {
		Guests.Clear();
		for (int i = 0; i < data.Count; i++)
		{
			var model = new FriendModel();
			model.LoadData((Hashtable)data[i]);
			Guests.Add(model);
		}
    }
}
