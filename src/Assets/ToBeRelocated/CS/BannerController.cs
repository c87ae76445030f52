/*
 * Shows one master banner in a RawImage and Text and opens its link when tapped. Init picks the
 * banner id by display area: the normal quests' banner id, CustomAreaBannerID for the custom area,
 * and otherwise the assigned gacha entry's BannerId when one is set. It then searches the user's
 * banner table for that id. LoadBanner shows any cached texture at once and asks BannerDownloader
 * to fetch the image. The wait coroutine runs on the downloader, and the texture is swapped in
 * when the download ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Models;

public class BannerController : MonoBehaviour 
{
	public RawImage TargetImage;
	public Text TargetText;
	public MasterBannerModel.DISP_AREA Area;
	public int CustomAreaBannerID;
	public GachaEntry target;

	private MasterBannerModel bannerModel = null;
	/// <summary>
	/// This is set only when the image wait coroutine ends. Init calls made before that, such as
	/// from Start and from the downloader's preload list, repeat the lookup.
	/// </summary>
	private bool isLoaded = false;

	void Start () 
	{
		Init ();
	}
	
	void OnEnable () 
	{
	}
	
	public void Init ()
	{
		if (!isLoaded)
		{
			MasterBannerModel banner = null;
			if (Area == MasterBannerModel.DISP_AREA.DISP_AREA_QUEST_NORMAL)
			{
				// The search stops at the first list holding a matching id, so later lists are not
				// searched.
				foreach (KeyValuePair<int, List<MasterBannerModel>> masterBanner in MonoSingleton<UserDataModel>.GetInstance.MasterBanners.BannerList) 
				{
					banner = masterBanner.Value.Find (x => x.banner_id == MonoSingleton<UserDataModel>.GetInstance.questContainer.NormalQuests.banner_id);
					if (banner != null)
					{
						break;
					}
				}
			}
			else if (Area == MasterBannerModel.DISP_AREA.DISP_AREA_CUSTOM_AREA)
			{
				foreach (KeyValuePair<int, List<MasterBannerModel>> masterBanner in MonoSingleton<UserDataModel>.GetInstance.MasterBanners.BannerList) 
				{
					banner = masterBanner.Value.Find (x => x.banner_id == CustomAreaBannerID);
					if (banner != null)
					{
						break;
					}
				}
			}
			else if (target != null)
			{
				foreach (KeyValuePair<int, List<MasterBannerModel>> masterBanner in MonoSingleton<UserDataModel>.GetInstance.MasterBanners.BannerList) 
				{
					banner = masterBanner.Value.Find (x => x.banner_id == target.BannerId);
					if (banner != null)
					{
						break;
					}
				}
			}

			if (banner != null)
			{
				LoadBanner (banner);
			}
		}
	}

	void LoadBanner(MasterBannerModel banner)
	{
		bannerModel = banner;

		if (!string.IsNullOrEmpty (banner.image) && TargetImage != null) 
		{
			Texture cachedBanner = SimpleSingleton<BannerDownloader>.GetInstance.GetCachedBanner (banner.image);
			if (cachedBanner != null) 
			{
				TargetImage.texture = cachedBanner;
			}

			Coroutine coroutine = SimpleSingleton<BannerDownloader>.GetInstance.LoadBanner (banner.image);
			SimpleSingleton<BannerDownloader>.GetInstance.StartCoroutine (LoadBannerTexture_IE (banner, coroutine));
		}

		if (!string.IsNullOrEmpty (banner.text) && TargetText != null)
		{
			TargetText.text = banner.text;
		}
	}

	IEnumerator LoadBannerTexture_IE(MasterBannerModel banner, Coroutine bannerDownload)
	{
		if (!string.IsNullOrEmpty (banner.image) && TargetImage != null)
		{	
			yield return bannerDownload;
			Texture cachedBanner = SimpleSingleton<BannerDownloader>.GetInstance.GetCachedBanner (banner.image);
			if (cachedBanner != null)
			{
				TargetImage.texture = cachedBanner;
			}
			isLoaded = true;
		}
	}

	public void OnTap_Banner()
	{
		// Only banners of type 2 open their url; other types ignore the tap.
		if (bannerModel != null && bannerModel.banner_type == 2)
		{
			Application.OpenURL (bannerModel.url);
		}
	}
}
