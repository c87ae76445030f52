/*
 * Holds the server's maintenance state: a flag, a setting source type, start and end times,
 * whether to show the term, a message and an admin flag. Reset puts the fields back to "no
 * setting" values, but only when the maintenance flag is set.
 */
using UnityEngine;
using System;

namespace Models
{
    public class CurrentMaintenanceInfoModel
    {
        //type
        public const int TYPE_NO_SETTING      = 0;    // 設定無し
        public const int TYPE_CONFIG_SETTING  = 1;    // コンフィグ設定
        public const int TYPE_DB_SETTING      = 2;    // DB設定

        //term_disp_flg
        public const int TERM_DISP_FLG_HIDE   = 0;    // メンテ期間非表示
        public const int TERM_DISP_FLG_VIEW   = 1;    // メンテ期間表示
        
        public CurrentMaintenanceInfoModel()
        {
            Reset();

        }

        public bool IsMaintenance { get; set; }
        public int type { get; set; }
        public DateTime maintenanceStartTime { get; set; }
        public DateTime maintenanceEndTime { get; set; }
        public int term_disp_flg { get; set; }
        public string message { get; set; }
        public bool is_admin { get; set; }

        public void Reset()
        {
            // The constructor runs Reset while IsMaintenance is still false, so a new instance
            // keeps C# defaults, and message starts as null rather than empty.
            if ( IsMaintenance == false )
            {
                return;
            }
            IsMaintenance = false;
            type = TYPE_NO_SETTING;
            maintenanceStartTime = DateTime.MinValue;
            maintenanceEndTime = DateTime.MinValue;
            term_disp_flg = TERM_DISP_FLG_HIDE;
            message = String.Empty;
            is_admin = false;
        }
    }
}
