using System;
using System.Collections.Generic;
using Models;

namespace Models
{
	/// <summary>
	/// The gacha rate master list: it is cached like the character master, with its own file name,
	/// URL and version type. Cached entries are copied into the existing infos list. Each entry
	/// pairs a gacha id with rarity and rate elements. GetRateForGachaID returns the first entry
	/// with the given id.
	/// </summary>
	[Serializable]
	public class MasterGachaRateListModel : WebModelBaseCached<MasterGachaRateListModel>
	{

		public MasterGachaRateListModel() {}

		public List<MasterGachaRateModel> infos { get; set; }

		protected override string FileName
		{
			get { return "gar_cache.mst"; }
		}
		
		protected override string FileURL
		{
			get { return GameURL.GameURL_GachaMaster; }
		}
		
		protected override MasterVersionContainer.VersionTypes VersionType
		{
			get { return MasterVersionContainer.VersionTypes.MasterGachaRate; }
		}

		protected override void OnLoadDataFromCache(MasterGachaRateListModel cachedObj)
		{
			if (this.infos == null)
			{
				this.infos = new List<MasterGachaRateModel>();
			}
			
			// The existing list is reused. A cached object without infos leaves the list empty.
			this.infos.Clear();
			if ( cachedObj.infos != null )
			{
				this.infos.AddRange(cachedObj.infos);
			}
		}

		public MasterGachaRateModel GetRateForGachaID(int gachaID)
		{
			MasterGachaRateModel cmodel = null;
			if ( this.infos != null )
			{
				cmodel = this.infos.Find(x => x.gacha_id == gachaID);
			}            

			// Unlike the character lookup, this returns null when nothing matches or infos was
			// never loaded.
			return cmodel;
		}
	}

	[Serializable]
	public class MasterGachaRateElementModel : WebModelBase
	{
		public MasterGachaRateElementModel() {}
		
		public int rarity_id { get; set; }
		public int rate { get; set; } 

	}
	
	[Serializable]
	public class MasterGachaRateModel : WebModelBase
	{
		public MasterGachaRateModel() {}

		public int gacha_id { get; set; }
		public List<MasterGachaRateElementModel> rates { get; set; }
	}
}
