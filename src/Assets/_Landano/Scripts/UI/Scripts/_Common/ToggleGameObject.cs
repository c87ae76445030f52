/*
 * Keeps exactly one of two GameObjects visible to match IsOn: Toggle_ON when true, Toggle_OFF when
 * false. Awake applies the inspector value, so both objects must be assigned.
 */
using UnityEngine;

public class ToggleGameObject : MonoBehaviour
{
    public bool IsOn;
	public GameObject Toggle_ON;
	public GameObject Toggle_OFF;

    private void Awake()
    {
        SetToggle(IsOn);
    }

	public void SetON()
	{
	    IsOn = true;
	    Toggle_ON.SetActive(true);
		Toggle_OFF.SetActive(false);
	}

	public void SetOFF()
	{
	    IsOn = false;
        Toggle_ON.SetActive(false);
		Toggle_OFF.SetActive(true);
	}

    public void SetToggle(bool isOn)
    {
        if (isOn)
        {
            SetON();
        }
        else
        {
            SetOFF();
        }
    }
}
