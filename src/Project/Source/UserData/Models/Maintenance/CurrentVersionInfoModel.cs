using UnityEngine;

namespace Models
{
    /// <summary>
    /// Tracks only whether a store update is needed; new instances start with false.
    /// </summary>
    public class CurrentVersionInfoModel
    {
        public CurrentVersionInfoModel()
        {
            Reset();

        }

        public bool HasNewVersion { get; set; } //ストア側で更新が必要

        public void Reset()
        {
            HasNewVersion = false;
        }
    }
}
