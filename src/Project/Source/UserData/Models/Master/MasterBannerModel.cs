/*
 * Describes one banner entry from server data: id, type, linked parameter, image, text, display
 * area and url. The BANNER_TYPE and DISP_AREA enums give names to the banner_type and disp_area
 * integers. Display areas use 0 and 11 to 14.
 */
using UnityEngine;
using System.Collections.Generic;
using Models;

namespace Models
{
    public class MasterBannerModel : WebModelBase
    {
        public enum BANNER_TYPE
        {
            BANNER_TYPE_OTHER        = 0,         // その他
            BANNER_TYPE_WEB_VIEW     = 1,         // WEBView
            BANNER_TYPE_WEB_BROWSER  = 2,         // 外部WEB（標準ブラウザ）
        }
        
        public enum DISP_AREA
        {
            DISP_AREA_OTHER          = 0,         // その他
            DISP_AREA_QUEST_NORMAL   = 11,        // クエスト画面（通常）
            DISP_AREA_QUEST_EVENT    = 12,        // クエスト画面（イベント）
            DISP_AREA_QUEST_WEEKLY   = 13,        // クエスト画面（曜日）
            DISP_AREA_CUSTOM_AREA    = 14,        // クエスト画面（イベント）
        }

		public MasterBannerModel() {}

        /// <summary>
        /// A static dictionary, so one texture map keyed by string is shared by every instance for
        /// the life of the app domain.
        /// </summary>
        public static Dictionary<string, Texture> CachedBanners = new Dictionary<string, Texture>();

		public int banner_id { get; set; }
		public int banner_type { get; set; }
		public int parameter_id { get; set; }
		public string image { get; set; }
		public string text { get; set; }
		public int disp_area { get; set; }
		public string url { get; set; }
	}
}
