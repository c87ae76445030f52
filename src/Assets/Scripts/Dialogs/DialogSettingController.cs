/*
 * Audio settings dialog for BGM, sound effects and voice, each with a volume slider and an on/off
 * button pair. Every handler writes the new value to SoundManager. The matching set method then
 * reads it back into the UI and saves it through PlayerPrefsHelper. OnEnable runs all six set
 * methods so the controls match SoundManager whenever the dialog appears.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogSettingController : ADialog
{
	public Slider BGMSlider;
	public Button BGMOn;
	public Button BGMOff;
	public Slider SESlider;
	public Button SEOn;
	public Button SEOff;
	public Slider VoiceSlider;
	public Button VoiceOn;
	public Button VoiceOff;

	void OnEnable()
	{
		setBGMSlider();
		setBGMButton();
		setSESlider();
		setSEButton();
		setVoiceSlider();
		setVoiceButton();
	}

	public void OnSlider_BGM()
	{
		MonoSingleton<SoundManager>.GetInstance.BGMVolume = BGMSlider.value;
		setBGMSlider();
	}

	public void OnTap_BGMOn()
	{
		// OnTap_BGMOn sets BGMMute to true, after which setBGMButton makes BGMOn non-interactable
		// and BGMOff interactable. Only one button of each pair is clickable at a time, and the SE
		// and voice pairs follow the same rule.
		MonoSingleton<SoundManager>.GetInstance.BGMMute = true;
		setBGMButton();
	}

	public void OnTap_BGMOff()
	{
		MonoSingleton<SoundManager>.GetInstance.BGMMute = false;
		setBGMButton();
	}

	public void OnSlider_SE()
	{
		MonoSingleton<SoundManager>.GetInstance.SEVolume = SESlider.value;
		setSESlider();
	}

	public void OnTap_SEOn()
	{
		MonoSingleton<SoundManager>.GetInstance.SEMute = true;
		setSEButton();
	}

	public void OnTap_SEOff()
	{
		MonoSingleton<SoundManager>.GetInstance.SEMute = false;
		setSEButton();
	}

	public void OnSlider_Voice()
	{
		MonoSingleton<SoundManager>.GetInstance.VoiceVolume = VoiceSlider.value;
		setVoiceSlider();
	}

	public void OnTap_VoiceOn()
	{
		MonoSingleton<SoundManager>.GetInstance.VoiceMute = true;
		setVoiceButton();
	}

	public void OnTap_VoiceOff()
	{
		MonoSingleton<SoundManager>.GetInstance.VoiceMute = false;
		setVoiceButton();
	}

	private void setBGMSlider()
	{
		// The slider is set from SoundManager rather than from its own value, so the value
		// SoundManager holds after the write is what is shown and saved.
		BGMSlider.value = MonoSingleton<SoundManager>.GetInstance.BGMVolume;
		PlayerPrefsHelper.SetBGMVolume(MonoSingleton<SoundManager>.GetInstance.BGMVolume);
	}
	private void setBGMButton()
	{
		BGMOn.interactable = !MonoSingleton<SoundManager>.GetInstance.BGMMute;
		BGMOff.interactable = MonoSingleton<SoundManager>.GetInstance.BGMMute;
		PlayerPrefsHelper.SetBGMMute(MonoSingleton<SoundManager>.GetInstance.BGMMute);
	}

	private void setSESlider()
	{
		SESlider.value = MonoSingleton<SoundManager>.GetInstance.SEVolume;
		PlayerPrefsHelper.SetSEVolume(MonoSingleton<SoundManager>.GetInstance.SEVolume);
	}
	private void setSEButton()
	{
		SEOn.interactable = !MonoSingleton<SoundManager>.GetInstance.SEMute;
		SEOff.interactable = MonoSingleton<SoundManager>.GetInstance.SEMute;
		PlayerPrefsHelper.SetSEMute(MonoSingleton<SoundManager>.GetInstance.SEMute);
	}

	private void setVoiceSlider()
	{
		VoiceSlider.value = MonoSingleton<SoundManager>.GetInstance.VoiceVolume;
		PlayerPrefsHelper.SetVoiceVolume(MonoSingleton<SoundManager>.GetInstance.VoiceVolume);
	}
	private void setVoiceButton()
	{
		VoiceOn.interactable = !MonoSingleton<SoundManager>.GetInstance.VoiceMute;
		VoiceOff.interactable = MonoSingleton<SoundManager>.GetInstance.VoiceMute;
		PlayerPrefsHelper.SetVoiceMute(MonoSingleton<SoundManager>.GetInstance.VoiceMute);
	}

	public void OnTap_Exit()
	{
		// Closing goes through DialogManager instead of calling Close on this dialog directly.
		DialogManager.CloseDialog_Setting();
	}
}
