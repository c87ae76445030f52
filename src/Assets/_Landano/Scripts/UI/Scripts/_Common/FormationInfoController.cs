/*
 * Fills a formation panel from a character model. With a usable formation, it builds the icon,
 * name and description into FormationObj. Otherwise it shows the alternate FormationObj2 and hides
 * FormationObj. On destroy it calls SoftDestroy on the icon controller and on FormationObj.
 */
using Models;
using UnityEngine;
using UnityEngine.UI;

public class FormationInfoController : MonoBehaviour
{
    public GameObject FormationObj;
    public FormationIconController FormationIconController;
    public Text FormationName;
    public Text FormationDescription;

    public GameObject FormationObj2;

    private void OnDestroy()
    {
        this.FormationIconController.SoftDestroy();
        FormationObj.SoftDestroy();
    }

    /// <summary>
    /// Skips unassigned Text fields, so the name label may be left empty in the inspector.
    /// </summary>
    private void SetText(Text text, string value)
    {
        if (text != null)
        {
            text.text = value;
        }
    }

    /// <summary>
    /// Initialize the formation info based on character model.
    /// </summary>
    /// <param name="characterModel"></param>
    public void Init(PlayerCharacterModel characterModel)
    {
        // Leader index 0 is shown as unit 1, because FormationIconController formats unitIndex +
        // 1.
        Init(characterModel, 0);
    }

    /// <summary>
    /// Initialize the formation info based on character model.
    /// </summary>
    /// <param name="characterModel"></param>
    public void Init(PlayerCharacterModel characterModel, int formationLeaderIndex)
    {
        // Id 999 takes this branch only when FormationObj2 is assigned. If it is null, 999 falls
        // through to the next branch and is shown as a normal formation, with its target icon
        // hidden by FormationIconController.
        if (characterModel.formation_id == 999 && FormationObj2 != null)
        {
            if (FormationObj2 != null)
            {
                FormationObj2.SetActive(true);
            }
            FormationObj.SetActive(false);
        }
        else if (characterModel.formation_id > 0)
        {
            if (FormationIconController != null)
            {
                FormationIconController.BuildDisplay(characterModel, formationLeaderIndex);
            }
            SetText(FormationName, characterModel.formation_name);
            if (FormationDescription != null)
            {
                // The description is handed to a NoHeadPunctuationMarks component that must sit on
                // the same GameObject as FormationDescription.
                FormationDescription.gameObject.GetComponent<NoHeadPunctuationMarks>().GetText(characterModel.formation_desc);
            }
            FormationObj.SetActive(true);
            if (FormationObj2 != null)
            {
                FormationObj2.SetActive(false);
            }
        }
        else
        {
            if (FormationObj2 != null)
            {
                FormationObj2.SetActive(true);
            }
            FormationObj.SetActive(false);
        }
    }
}
