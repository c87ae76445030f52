/*
 * Skill cut-in filled per unit before use. LoadCutIn activates the object, loads the character
 * bust into CharacterImage and copies it into a tinted shadow image. It then loads the
 * element-specific title, line and background artwork and the skill name. A WorldLoader loading
 * lock is held during loading and released when it finishes. Playback is inherited from
 * GenericAnimCutInController.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Models;
using UnityEngine.UI;

public class SkillCutInController : GenericAnimCutInController
{
    public Image ElementLine;
    public Image TitleLineUp;
    public Image TitleLineDown;
    public RawImage TitleBG;
    public Image TitleContent;
    public Image SkillNameLine;
    public Text SkillNameText;
    public Image CharacterImage;
    public Image CharacterShadowImage;

    /// <summary>
    /// Each path is formatted with the unit's element_id as two digits, giving every element its
    /// own set of artwork.
    /// </summary>
    private const string path_bgTitle = "Battle/SkillElements/btlui_cut_element_{0:D2}_bg_title";
    private const string path_title = "Battle/SkillElements/btlui_cut_element_{0:D2}_title";
    private const string path_element = "Battle/SkillElements/btlui_cut_element_{0:D2}_i";
    private const string path_line = "Battle/SkillElements/btlui_cut_element_{0:D2}_line";
    private const string path_skillLine = "Battle/SkillElements/btlui_cut_element_{0:D2}_skillline";

    /// <summary>
    /// The object is activated first because Unity cannot start a coroutine on an inactive object.
    /// The returned Coroutine lets CutInManager wait for the load.
    /// </summary>
    public Coroutine LoadCutIn(UnitController unit)
    {
        gameObject.SetActive(true);
        return StartCoroutine(LoadCutIn_IE(unit));
    }

    /// <summary>
    /// Maps each attribute to a plain Unity colour, with white for any other value.
    /// </summary>
    public Color GetColorForAttribut(PlayerCharacterModel.Attributs attribut)
    {
        switch (attribut)
        {
            case global::Models.PlayerCharacterModel.Attributs.Fire:
                return Color.red;
            case global::Models.PlayerCharacterModel.Attributs.Water:
                return Color.blue;
            case global::Models.PlayerCharacterModel.Attributs.Wind:
                return Color.green;
            case global::Models.PlayerCharacterModel.Attributs.Light:
                return Color.yellow;
            case global::Models.PlayerCharacterModel.Attributs.Dark:
                return Color.magenta;
            default:
                return Color.white;
        }
    }

    /// <summary>
    /// Loads the sprite asynchronously. If the asset is missing, the image is disabled instead of
    /// keeping its previous sprite.
    /// </summary>
    protected IEnumerator LoadSpriteInImage(string spritePath, Image imageTarget)
    {
        AsyncOperation asyncOp = AssetLoader.LoadAssetAsync<Sprite>(spritePath);

        yield return asyncOp;

        Sprite characterSprite = AssetLoader.GetAssetFromAsyncOp<Sprite>(asyncOp);

        if (characterSprite != null)
        {
            imageTarget.sprite = characterSprite;
            imageTarget.enabled = true;
        }
        else
        {
            imageTarget.enabled = false;
        }
    }

    /// <summary>
    /// Same pattern as LoadSpriteInImage, but for a Texture on a RawImage.
    /// </summary>
    protected IEnumerator LoadTextureInImage(string spritePath, RawImage imageTarget)
    {
        AsyncOperation asyncOp = AssetLoader.LoadAssetAsync<Texture>(spritePath);

        yield return asyncOp;

        Texture characterSprite = AssetLoader.GetAssetFromAsyncOp<Texture>(asyncOp);

        if (characterSprite != null)
        {
            imageTarget.texture = characterSprite;
            imageTarget.enabled = true;
        }
        else
        {
            imageTarget.enabled = false;
        }
    }

    /// <summary>
    /// Loads one asset after another, each finishing before the next starts; TitleLineUp and
    /// TitleLineDown share the same line artwork.
    /// </summary>
    protected IEnumerator LoadSkillSkin_IE(UnitController unit)
    {
        yield return StartCoroutine(LoadTextureInImage(string.Format(path_bgTitle, unit.UnitData.element_id), TitleBG));
        yield return StartCoroutine(LoadSpriteInImage(string.Format(path_title, unit.UnitData.element_id), TitleContent));
        yield return StartCoroutine(LoadSpriteInImage(string.Format(path_element, unit.UnitData.element_id), ElementLine));
        yield return StartCoroutine(LoadSpriteInImage(string.Format(path_line, unit.UnitData.element_id), TitleLineUp));
        yield return StartCoroutine(LoadSpriteInImage(string.Format(path_line, unit.UnitData.element_id), TitleLineDown));
        yield return StartCoroutine(LoadSpriteInImage(string.Format(path_skillLine, unit.UnitData.element_id), SkillNameLine));
        SkillNameText.text = unit.UnitData.skill_name;
        yield break;
    }

    /// <summary>
    /// The lock is taken first and released at the end. If CharacterImage is unassigned, nothing is
    /// loaded (not even the element skin), but the lock is still released.
    /// </summary>
    private IEnumerator LoadCutIn_IE(UnitController unit)
    {
        MonoSingleton<WorldLoader>.GetInstance.AddLoadingLock(this);
        if (CharacterImage != null)
        {
            string path = Constants.GetCharacterBust_Path(unit.UnitData);

            yield return StartCoroutine(LoadSpriteInImage(path, CharacterImage));
            // The shadow reuses the bust's sprite and visibility, tinted with the unit's attribute
            // colour at 70 % opacity.
            CharacterShadowImage.sprite = CharacterImage.sprite;
            CharacterShadowImage.enabled = CharacterImage.enabled;
            Color color = PlayerCharacterModel.GetColorForAttribut(unit.NaturalAttribut);
            color.a = 0.7f;
            CharacterShadowImage.color = color;
            yield return StartCoroutine(LoadSkillSkin_IE(unit));
        }
        MonoSingleton<WorldLoader>.GetInstance.ReleaseLoadingLock(this);
        yield break;
    }
}
