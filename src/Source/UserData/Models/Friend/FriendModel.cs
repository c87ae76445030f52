using UnityEngine;

namespace Models
{
    /// <summary>
    /// Describes another player as a friend or helper: profile fields, a support code, a character,
    /// and a raw status code. FriendStatus maps that code to the FriendStatuses enum. The two flags
    /// test for one exact status each.
    /// </summary>
    public class FriendModel : WebModelBase
    {
		public enum FriendStatuses
		{
			NOT_FRIEND = 0,
			ALREADY_FRIEND = 1,
			FRIEND_REQUESTED = 11,  //フレンド申請中
			FRIEND_REQUEST_RECIEVED = 21, //フレンド申請された
		};

		/// <summary>
		/// A constant key string equal to the user_id property name.
		/// </summary>
		public const string USER_ID = "user_id";

		public FriendModel() { }

		public int user_id { get; set; }
		public string nickname { get; set; }
		public string avatar_id { get; set; }
		public int level { get; set; }
		public int exp { get; set; }
		public int status { get; set; }
		public string last_login{ get; set; }
		public string date{ get; set; }
		public string support_code { get; set; }
		public PlayerCharacterModel character { get; set; }  

		public FriendStatuses FriendStatus 
		{
			get
			{
				// An unchecked cast, so a status other than 0, 1, 11 or 21 gives an unnamed enum
				// value.
				return (FriendStatuses)status;
			}
		}
		/// <summary>
		/// A received request (21) makes neither flag true.
		/// </summary>
		public bool IsFriendInviteSent 
		{
			get
			{
				return FriendStatus == FriendStatuses.FRIEND_REQUESTED;
			}
		}

		public bool IsFriend
		{
			get
			{
				return FriendStatus == FriendStatuses.ALREADY_FRIEND;
			}
		}
	}
}
