/*
 * Holds friend records built from API data, each with a status, and answers lookups by user ID and
 * status. Accepted friends, sent requests and received requests share one list, and a record
 * counts as a friend only with status ALREADY_FRIEND.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Models;

public class FriendContainer
{
	public List<FriendModel> FriendList = new List<FriendModel>();

	public int ListCount
	{
		get
		{
			return this.FriendList.Count;
		}
	}

	private void Start()
	{
		this.FriendList.Clear();
	}

	/// <summary>
	/// Appends and does not clear, so callers clear first to replace the list; each item must be a
	/// Hashtable or the cast throws.
	/// </summary>
	public void LoadAPIData(ArrayList data)
	{
		foreach (object current in data)
		{
			FriendModel friendModel = new FriendModel();
			friendModel.LoadData((Hashtable)current);
			this.FriendList.Add(friendModel);
		}
	}

	public bool IsFriend(int userID)
	{
		return this.FriendList.Find((FriendModel x) => x.FriendStatus == FriendModel.FriendStatuses.ALREADY_FRIEND && x.user_id == userID) != null;
	}

	public bool IsRequestSend(int userID)
	{
		return this.FriendList.Find((FriendModel x) => x.FriendStatus == FriendModel.FriendStatuses.FRIEND_REQUESTED && x.user_id == userID) != null;
	}

	public bool IsRequestRecieved(int userID)
	{
		return this.FriendList.Find((FriendModel x) => x.FriendStatus == FriendModel.FriendStatuses.FRIEND_REQUEST_RECIEVED && x.user_id == userID) != null;
	}

	/// <summary>
	/// Returns null for an index outside 0 to Count-1.
	/// </summary>
	public FriendModel GetAt(int index)
	{
		if (0 <= index && index < this.FriendList.Count)
		{
			return this.FriendList[index];
		}
		return null;
	}

	/// <summary>
	/// Removes only the first ALREADY_FRIEND record for that user, so a pending request for the
	/// same user stays; false means no match.
	/// </summary>
	public bool Remove(int userID)
	{
		int num = this.FriendList.FindIndex((FriendModel x) => x.FriendStatus == FriendModel.FriendStatuses.ALREADY_FRIEND && x.user_id == userID);
		if (num < 0)
		{
			return false;
		}
		this.FriendList.RemoveAt(num);
		return true;
	}

	public void Clear()
	{
		this.FriendList.Clear();
	}

	public int CountType(FriendModel.FriendStatuses friendStatus)
	{
		return this.FriendList.FindAll((FriendModel x) => x.FriendStatus == friendStatus).Count;
	}
}
