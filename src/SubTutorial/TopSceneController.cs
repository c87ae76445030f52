/*
 * Sets up the title screen. It closes leftover dialogs and tutorial UI, restarts the BGM, shows
 * the version label and the stored user ID when there is one, and offers a download dialog when a
 * new version exists. Tapping start loads LoadApiScene. OnTap_Menu and ToTopScene are a pair: the
 * first disables the start collider and menu button and opens the support menu, and the second
 * re-enables both and closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopSceneController : ASceneController 
{
	public Text VersionText;
    public GameObject UserIDHolder;
    public Text UserIDText;
    public GameObject Caution;
    public Image StartTapCollider;
    public Button ButtonMenu;

    public AMenu MenuSupport;

    void Start()
    {
        DialogManager.CloseAllDialogs();
        SimpleSingleton<TutorialUIController>.GetInstance.CloseAll();

        SoundManager.StopBGM();
        SoundManager.PlayBGM("1", true);

        if (VersionText != null)
        {
			VersionText.text = "1.4.11";    // なぜがGameConfig.GetVersion()が反映されない
        }

        string userID = PlayerPrefsHelper.GetUserID();

        // The ID holder is hidden for an empty or missing user ID, so a fresh install shows no ID
        // row.
        if(!string.IsNullOrEmpty(userID))
        {
            UserIDText.text = userID;
            UserIDHolder.SetActive(true);
        }
        else
        {
            UserIDHolder.SetActive(false);
        }

        if(MonoSingleton<UserDataModel>.GetInstance.CurrentVersionInfo.HasNewVersion)
        {
            // The OK callback closes the dialog before opening the store URL from GameConfig.
            DialogManager.OpenDialog_OK(Localization.Get("VersionCheck_NewVersionAvailable"), GotoDownload);
        }
    }

    public void OnTap_Caution()
    {
        Caution.SetActive(true);
    }

	public void OnTap_Start()
    {
        WorldLoader.LoadLevel("LoadApiScene");
    }

    private void GotoDownload()
    {
        DialogManager.CloseDialog_OK();
		Application.OpenURL(GameConfig.GetAppURL());
    }

    public void OnTap_Menu()
    {        
        // Disabling the start collider and menu button keeps taps from starting the game or
        // reopening the menu while it is shown; ToTopScene undoes this.
        StartTapCollider.enabled = false;

        ButtonMenu.enabled = false;

        SimpleSingleton<MenuManager>.GetInstance.OpenMenu( MenuSupport, TransitionContainer.Transitions.Alpha );
    }

    public void ToTopScene()
    {
        StartTapCollider.enabled = true;
        ButtonMenu.enabled = true;
        SimpleSingleton<MenuManager>.GetInstance.CloseCurrentMenu(TransitionContainer.Transitions.Alpha);
    }
}
