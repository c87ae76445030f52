/*
 * Writes an integer into a linked Text and shows or hides the whole object.
 */
using UnityEngine;
using UnityEngine.UI;

public class NumberBubbleController : MonoBehaviour
{
    public Text NumberText;
    
    public void SetNumber(int number)
    {
        NumberText.text = number.ToString();
    }

    public void SetVisible(bool visible)
    {
        this.gameObject.SetActive(visible);
    }
}
