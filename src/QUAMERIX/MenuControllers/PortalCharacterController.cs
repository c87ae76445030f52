/*
 * Shows the first character of the player's first deck as a bust, a shadow and a name image on the
 * portal screen. Refresh reads the deck from the user data singleton and passes the model to
 * LoadImages. LoadImages skips reloading when the model reference is unchanged; otherwise it loads
 * sprites through LoadCharacter and LoadCharacterName. Refresh runs on Start and whenever the
 * linked team edit menu raises the save-deck event subscribed in Awake. currentModel is the shared
 * state: a tap plays a voice for it, and clearing it forces the next Refresh to reload.
 */
using UnityEngine;
using UnityEngine.UI;

public class PortalCharacterController : MonoBehaviour
{
    public GameObject CharacterContainer;
    public CanvasGroup CanvasGroup;
    public Image CharacterImage;
    public Image ShadowImage;
    public Image CharacterNameImage;
    public TeamEditMenu TeamEditMenu;
    private Models.PlayerCharacterModel currentModel;

	// Use this for initialization
	void Awake ()
    {
        if (this.TeamEditMenu != null)
        {
            // Subscribing here, before Start's first Refresh, makes a deck save in the team edit
            // menu redraw the character; without a menu, only Start and ToMainCharacter refresh.
            this.TeamEditMenu.OnSave_Deck += this.Refresh;
        }
    }

    void Start()
    {
        this.Refresh();
    }

    void OnDestroy()
    {
        this.currentModel = null;
        this.TeamEditMenu.SoftDestroy();
    }

    public bool IsHidden { get; private set; }

    public void OnCharacterTap()
    {
        // After ToShopCharacter or a failed Refresh no model is set, so taps then play nothing.
        if (this.currentModel == null)
            return;
        Helper.VoiceHelper.PlayVoice(Helper.VoiceHelper.VoiceIds.HOME_CHARA_DEFAULT, this.currentModel);
    }

    private void LoadCharacterName(string characterNamePath)
    {
        if (null != this.CharacterNameImage)
        {
            this.CharacterNameImage.sprite = AssetLoader.LoadAsset<Sprite>(characterNamePath);
            // A missing name sprite hides only the name image and leaves the bust visible.
            if (null == this.CharacterNameImage.sprite)
            {
                this.CharacterNameImage.gameObject.SetActive(false);
            }
            else
            {
                this.CharacterNameImage.gameObject.SetActive(true);
            }
        }
    }

    private void LoadCharacter(string characterImagePath)
    {
        this.CharacterImage.sprite = AssetLoader.LoadAsset<Sprite>(characterImagePath);
        // The shadow reuses the bust sprite, so the bust, the shadow and the container always show
        // and hide together.
        this.ShadowImage.sprite = this.CharacterImage.sprite;

        if (null == this.CharacterImage.sprite)
        {
            this.CharacterImage.gameObject.SetActive(false);
            this.ShadowImage.gameObject.SetActive(false);
            this.CharacterContainer.SetActive(false);
        }
        else
        {
            this.CharacterImage.gameObject.SetActive(true);
            this.ShadowImage.gameObject.SetActive(true);
            this.CharacterContainer.SetActive(true);
        }
    }

    private void LoadImages(Models.PlayerCharacterModel characterModel)
    {
        // Reference comparison: the same model object leaves the loaded sprites in place, so
        // repeated Refresh calls load no assets.
        if (characterModel != this.currentModel)
        {
            this.currentModel = characterModel;
            string characterImagePath = Constants.GetCharacterBust_Path(characterModel);
            this.LoadCharacter(characterImagePath);
            string characterNamePath = Constants.GetCharacterName_Path(characterModel);
            this.LoadCharacterName(characterNamePath);
        }
    }

    private void Refresh()
    {
        bool isSuccess = false;
        Models.PlayerCharacterModel model = null;
        if (null != MonoSingleton<UserDataModel>.GetInstance.userDecks)
        {
            var deck = MonoSingleton<UserDataModel>.GetInstance.userDecks.GetDeckAtIndex(0);
            if (deck != null)
            {
                model = MonoSingleton<UserDataModel>.GetInstance.userDecks.Decks[0].GetCharacterAtIndex(0);
                if (null != model)
                {
                    isSuccess = true;
                    this.LoadImages(model);
                }
            }
        }
        // A missing deck list, deck or first character hides the container and clears
        // currentModel, so a later valid model is always reloaded.
        if (!isSuccess)
        {
            this.currentModel = null;
            this.CharacterContainer.SetActive(false);
        }
    }

    public void ToShopCharacter()
    {
        // Clearing currentModel makes the next Refresh reload the deck character, even when it is
        // the same model shown before.
        this.currentModel = null;
        this.LoadCharacter("Models_Characters/C00700/C00700_medium");
    }

    public void ToMainCharacter()
    {
        this.Refresh();
    }

    public void SetVisible(bool visible)
    {
        // Only alpha changes and the object stays active; IsHidden records the state for callers.
        this.IsHidden = !visible;
        this.CanvasGroup.alpha = visible ? 1 : 0;
    }
}
