using System;
using System.Collections.Generic;
using Models;

namespace Models
{
    /// <summary>
    /// The character master list, loaded through WebModelBaseCached. The overrides provide that
    /// base with a cache file name, a version type and a download URL. OnLoadDataFromCache copies a
    /// cached object's characters into this instance's own list. GetCharacterModelFromID searches
    /// that list by id. It never returns null: when the list is missing or has no match, it falls
    /// back to a default model.
    /// </summary>
    [Serializable]
	public class MasterCharacterListModel : WebModelBaseCached<MasterCharacterListModel>
	{
        /// <summary>
        /// An instance with all fields at their defaults, returned for every lookup that misses.
        /// Changes made to it by one caller show in later misses.
        /// </summary>
        MasterCharacterModel defaultCharacterModel = new MasterCharacterModel();

		public MasterCharacterListModel() {}

		public List<MasterCharacterModel> character { get; set; }

        protected override string FileName
        {
            get { return "chr_cache.mst"; }
        }

        protected override MasterVersionContainer.VersionTypes VersionType
        {
            get { return MasterVersionContainer.VersionTypes.MasterCharacter; }
        }

        protected override string FileURL
        {
            get { return GameURL.GameURL_CharacterMaster; }
        }

        protected override void OnLoadDataFromCache(MasterCharacterListModel cachedObj)
        {
            if (this.character == null)
            {
                this.character = new List<MasterCharacterModel>();
            }

            // The same list object is kept and its contents replaced. A cached object with no
            // characters leaves it empty, not null.
            this.character.Clear();
            if ( cachedObj.character != null )
            {
                this.character.AddRange(cachedObj.character);
            }
        }

        public MasterCharacterModel GetCharacterModelFromID(string characterID)
        {
            MasterCharacterModel cmodel = null;
            if ( this.character != null )
            {
                // A linear search returning the first entry whose character_id equals the argument
                // exactly.
                cmodel = this.character.Find(x => x.character_id == characterID);
            }

            if (cmodel == null)
            {
                cmodel = defaultCharacterModel;
            }

            return cmodel;
        }
	}

	[Serializable]
	public class MasterCharacterModel : WebModelBase
	{
		public MasterCharacterModel() {}

		public string character_id { get; set; }
		public int group_id { get; set; }
		public string name { get; set; }
		public string name_tex_id { get; set; }
		public string ruby { get; set; }
		public string alias { get; set; }
		public string description { get; set; }
		public string formation_name { get; set; }
		public string formation_description { get; set; }
		public string skill_name { get; set; }
		public string skill_desc { get; set; }
		public int has_voice { get; set; }
		public string voice_actor { get; set; }
		public string startup_effect_id { get; set; }
		public string startup_effect_se { get; set; }
		public string active_effect_id { get; set; }
		public string active_effect_se { get; set; }
	}
}
