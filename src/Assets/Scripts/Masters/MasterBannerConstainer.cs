/*
 * Groups banner models by their disp_area, keeps load order within each group, and returns the
 * group for a display area.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Models;

public class MasterBannerConstainer
{
  public Dictionary<int, List<MasterBannerModel>> BannerList =
    new Dictionary<int, List<MasterBannerModel>>();

  public void LoadData(ArrayList data)
  {
    BannerList.Clear();
    foreach (var item in data)
    {
      var _banner = new MasterBannerModel();
      _banner.LoadData((Hashtable)item);

      if (!BannerList.ContainsKey(_banner.disp_area))
      {
        BannerList.Add(_banner.disp_area, new List<MasterBannerModel>());
      }
      BannerList[_banner.disp_area].Add(_banner);
    }
  }

  public List<MasterBannerModel> GetBanner(MasterBannerModel.DISP_AREA disp)
  {
    if (BannerList.ContainsKey((int)disp))
    { return BannerList[(int)disp]; }
    // Returns the stored list itself rather than a copy, or null when the area has no banners.
    return null;
  }
}
