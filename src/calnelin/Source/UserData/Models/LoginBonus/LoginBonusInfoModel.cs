/*
 * Login bonus models: each bonus has a kind, a name, a current day and rewards per day.
 * LoginBonusModel holds the full set of bonuses plus a dialog. It picks "today's" rewards by
 * keeping the reward entries whose day equals the bonus's own day. GetTodayRewards does this for
 * one bonus by index. GetTodayAllRewards does it for each bonus, returning name and item pairs.
 * LoadAPIData fills the singleton's LoginBonusInfo, not necessarily the instance it is called on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Models
{
	/// <summary>
	/// ログインボーナス詳細モデル
	/// </summary>
	public class LoginBonusDetailModel : WebModelBase
	{
		/// <summary>
		/// 週別
		/// </summary>
		public const int KIND_WEEKLY = 1;
		/// <summary>
		/// 月別
		/// </summary>
		public const int KIND_MONTHLY = 2;
		/// <summary>
		/// 連続
		/// </summary>
		public const int KIND_CONTINUOUSLY = 3;
		/// <summary>
		/// 累計
		/// </summary>
		public const int KIND_TOTALLY = 4;
		/// <summary>
		/// 特別
		/// </summary>
		public const int KIND_SPECIALLY = 5;
		
		public LoginBonusDetailModel() {}
		
		/// <summary>
		/// 種別
		/// </summary>
		public int kind { get; set; }
		
		/// <summary>
		/// 名称
		/// </summary>
		public string name { get; set; }
		
		/// <summary>
		/// ログインボーナス表示方向フラグ
		/// </summary>
		public int direction_flg { get; set; }
		
		/// <summary>
		/// 累計ログイン日数
		/// </summary>
		public int day { get; set; }

		/// <summary>
		/// ログインボーナス報酬（１次元配列）
		/// </summary>
		public List<LoginBonusRewardModel> reward_list { get; set; }
	}

	public class LoginBonusDialogModel : WebModelBase
	{
		public LoginBonusDialogModel() {}
		public string title { get; set; }
		public string message { get; set; }
	}
	/// <summary>
	/// Pairs a bonus name with the reward items that match that bonus's current day.
	/// </summary>
	public class BonusListInfo 
	{
		public string bonusName;
		public List<Models.LoginBonusRewardDetailModel> itemlist{get;set;}
	}
	/// <summary>
	/// ログインボーナスモデル
	/// </summary>
	public class LoginBonusModel : WebModelBase
	{
		public LoginBonusModel() {}

		/// <summary>
		/// 累計ログイン日数
		/// </summary>
		public int total_day { get; set; }
		
		/// <summary>
		/// 継続ログイン日数
		/// </summary>
		public int continuous_day { get; set; }

		/// <summary>
		/// ログインボーナス
		/// </summary>
		public List<LoginBonusDetailModel> login_bonus_list { get; set; }

		/// <summary>
		/// ログインボーナス別のダイアログ
		/// </summary>
		public LoginBonusDialogModel dialog { get; set; }

		public bool HasLoginBonus()
		{
			return login_bonus_list != null && login_bonus_list.Count>0;
		}

		/// <summary>
		/// Leaves dialog as it was. After this, HasLoginBonus returns false.
		/// </summary>
		public void Clear()
		{
			total_day = 0;
			continuous_day = 0;
			login_bonus_list = null;
		}

		/// <summary>
		/// GetTodayRewards
		/// </summary>
		/// <returns>今日もらった報酬</returns>
		public List<LoginBonusRewardDetailModel> GetTodayRewards(int index)
		{
			// Returns null for a negative or out-of-range index, or when no reward matches, rather
			// than an empty list.
			if(0>index)
			{
				return null;
			}
			if(login_bonus_list == null || index>=login_bonus_list.Count)
			{
				return null;
			}

			List<LoginBonusRewardDetailModel> wResult = new List<LoginBonusRewardDetailModel>();

			foreach (var reward in login_bonus_list[index].reward_list)
			{
					// Example: a bonus whose day is 3 and whose reward_list has entries for days 1
					// to 7 gives only the day 3 entry's items. Several entries with day 3 would
					// all be added.
					if ( reward.day == login_bonus_list[index].day )
					{
						wResult.AddRange(reward.reward);
					}
			}

			if(0<wResult.Count)
			{
				return wResult;;
			}
			return null;
		}

		/// <summary>
		/// 今日はもらった全ての報酬を取る
		/// </summary>
		/// <returns></returns>
		public List<BonusListInfo> GetTodayAllRewards()
		{
			// Never returns null: with no bonuses it gives an empty list, and bonuses with no
			// matching rewards are left out.
			List<BonusListInfo> wResult = new List<BonusListInfo>();
			if(login_bonus_list == null)
			{
				return wResult;
			}
			foreach( var item in login_bonus_list)
			{
				BonusListInfo C = new BonusListInfo();
				C.bonusName = item.name;
				C.itemlist = new List<LoginBonusRewardDetailModel>();
				foreach( var detail in item.reward_list)
				{
					if(detail.day ==item.day)
					{
						C.itemlist.AddRange( detail.reward );
					}
				}
				if(0<C.itemlist.Count)
				{
					wResult.Add( C );
				}
			}

			return wResult;

		}
		public void LoadAPIData(object data)
		{
			// Acts on the singleton's LoginBonusInfo, so calling this on another instance does not
			// change that instance.
			MonoSingleton<UserDataModel>.GetInstance.LoginBonusInfo.Clear();
			// An empty ArrayList means there is no bonus, and the data stays cleared. Any other
			// value is cast to Hashtable, so a non-empty ArrayList or another type throws
			// InvalidCastException, and null data throws on GetType.
			if ((data.GetType() == typeof(ArrayList)) && ((ArrayList)data).Count < 1)
			{
				MonoSingleton<UserDataModel>.GetInstance.LoginBonusInfo.Clear();
				return;
			}
			
			MonoSingleton<UserDataModel>.GetInstance.LoginBonusInfo.LoadData((Hashtable)data);	
		}
	}

	public class LoginBonusRewardDetailModel : WebModelBase
	{
		public LoginBonusRewardDetailModel() {}

		/// <summary>
		/// オブジェクトidx
		/// </summary>
		public string object_id { get; set; }
		
		/// <summary>
		/// アイテム名称
		/// </summary>
		public string name { get; set; }
		
		/// <summary>
		/// 配布数
		/// </summary>
		public int num { get; set; }

		/// <summary>
		/// 受け取りフラグ
		/// </summary>
		public int receive_flg { get; set; }
	}
	
	/// <summary>
	/// Its day is compared with the parent bonus's day to decide which rewards count as today's.
	/// </summary>
	public class LoginBonusRewardModel : WebModelBase
	{
		public LoginBonusRewardModel() {}
		
		/// <summary>
		/// ログインボーナス報酬の累計ログイン日数
		/// </summary>
		public int day { get; set; }

		/// <summary>
		/// ログインボーナス報酬
		/// </summary>
		public List<LoginBonusRewardDetailModel> reward { get; set; }
	}
}
