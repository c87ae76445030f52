using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Controller for the sound when pressing a button.
/// 
/// The sound is skipped if the attached Button is non-interactible or disabled.
/// 
/// </summary>
public class ButtonSoundController : MonoBehaviour, IPointerClickHandler
{
    public enum ButtonSoundTypes
    {
        None = 0,

        Validate = 1,

        Cancel = 2,

        Beep = 3,
    };

    /// <summary>
    /// Optional. When no Button is attached, every click plays the sound.
    /// </summary>
    private Button Button;
    public ButtonSoundTypes SoundType = ButtonSoundTypes.Beep;

    private void Awake()
    {
        Button = GetComponent<Button>();
    }

    /// <summary>
    /// Validate and Beep share the same clip. None and any unlisted value return an empty path, and
    /// the click then plays nothing.
    /// </summary>
    private string GetSEPath()
    {
        switch (SoundType)
        {
            case ButtonSoundTypes.Validate:
                return "Sounds/SE/1";
            case ButtonSoundTypes.Beep:
                return "Sounds/SE/1";
            case ButtonSoundTypes.Cancel:
                return "Sounds/SE/2";
        }
        return string.Empty;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (Button != null)
        {
            // Only works if there is a button, and it is enabled and interactible
            if (!Button.IsInteractable() || !Button.enabled)
            {
                return; 
            }
        }

        var sePath = GetSEPath();
        if (!string.IsNullOrEmpty(sePath))
        {
            SoundManager.PlaySE(sePath);
        }
    }
}
