/*
 * Fetches banner images from the banner image URL and keeps them in the static cache on
 * MasterBannerModel, keyed by the full URL. LoadBanner starts the download as a coroutine on this
 * singleton and returns it, so callers can yield on it and then read the result through
 * GetCachedBanner. Start also initialises the preset banner controllers.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Models;

public class BannerDownloader : SimpleSingleton<BannerDownloader>
{
	public List<BannerController> PreloadBanners = new List<BannerController>();

	Dictionary<string, Coroutine> CurrentDLList = new Dictionary<string, Coroutine>();

	void Start ()
	{
		for (int i = 0; i < PreloadBanners.Count; ++i)
		{
			if (PreloadBanners[i] != null)
			{
				PreloadBanners [i].Init ();
			}
		}
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();

		// Clear Download List
		PreloadBanners.Clear ();
		// This also stops the wait coroutines that BannerController started on this object.
		StopAllCoroutines();
		CurrentDLList.Clear ();
		CurrentDLList = null;
	}

	public string GetBannerURL(string imageName)
	{
		string imgURL = string.Format("{0}{1}", GameURL.GameURL_BANNER_IMG, imageName);
		return imgURL;
	}

	public Texture GetCachedBanner(string imageName)
	{
		Texture cachedBitmap = null;
		string imgURL = GetBannerURL (imageName);
		Models.MasterBannerModel.CachedBanners.TryGetValue(imgURL, out cachedBitmap);
		return cachedBitmap;
	}

	public Coroutine LoadBanner(string imageName)
	{
		Coroutine imgDownload = StartCoroutine (LoadBanner_IE (imageName));
		return imgDownload;
	}

	IEnumerator LoadBanner_IE(string imageName)
	{
		string imgURL = GetBannerURL (imageName);
		WWW imgWWW = new WWW (imgURL);
		yield return imgWWW;

		// A failed or texture-less download leaves the cache as it was, so GetCachedBanner keeps
		// returning the previous texture or null.
		if (string.IsNullOrEmpty(imgWWW.error))
		{
			if (imgWWW.texture != null)
			{
				if (Models.MasterBannerModel.CachedBanners.ContainsKey (imgURL))
				{
					Models.MasterBannerModel.CachedBanners [imgURL] = imgWWW.texture;
				}
				else
				{
					Models.MasterBannerModel.CachedBanners.Add (imgURL, imgWWW.texture);
				}
			}
		}

		CurrentDLList.Remove (imageName);
	}
}
