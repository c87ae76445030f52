/*
 * On start, opens the notice web view when the tutorial is finished and the stored news info's
 * CheckIsShow returns true, calling SetHideNow first; OpenNotice can also be called directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoticeController : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        if (TutorialManager.GetInstance.IsFinished && UserDataModel.GetInstance.NewsNotShowInfo.CheckIsShow())
        {
            UserDataModel.GetInstance.NewsNotShowInfo.SetHideNow();
            OpenNotice();
        }
    }

    public void OpenNotice()
    {
        WebViewController.GetInstance.OpenURL(GameURL.GameURL_NOTICE, Localization.Get("Notice_WebviewTitle"), 0.13f, 0.08f, 0.03f);
    }
}
