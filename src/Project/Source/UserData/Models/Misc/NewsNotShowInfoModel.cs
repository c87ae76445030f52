using UnityEngine;

namespace Models
{
	/// <summary>
	/// Remembers the day the news was hidden, using the server date and PlayerPrefs. SetHideNow
	/// stores the first 10 characters of the server time string. CheckIsShow returns false only
	/// while that stored value equals the current server date prefix.
	/// </summary>
	public class NewsNotShowInfoModel
	{
		public NewsNotShowInfoModel()
		{
			// Reading the value in the constructor lets a hide made in an earlier session still
			// apply.
			hide_time = PlayerPrefs.GetString("HIDE_NEWS_KEY", string.Empty);
		}

		public string hide_time { get; set; }

        //本日表示しないをセット
        public void SetHideNow()
        {
            //ゲーム内時間保持
            //yyyy-mm-ddだけに
            hide_time = NetApiManager.GetCurrentServerTimeString().Substring(0, 10);
            PlayerPrefs.SetString("HIDE_NEWS_KEY", hide_time);
        }

        //本日表示しない判定
        public bool CheckIsShow()
        {
            // Empty means the news was never hidden, so it is shown.
            if (string.IsNullOrEmpty(hide_time))
            {
                return true;
            }
            //今のゲーム内日付
            string currentDay = NetApiManager.GetCurrentServerTimeString().Substring(0, 10);

            //同じ日付であれば表示しない
            if (currentDay.Equals(hide_time))
            {
                return false;
            }

            return true;
        }
    }
}
