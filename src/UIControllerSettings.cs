/*
 * Settings panel that toggles music and sound-effect mute. OnEnable copies both flags from
 * GlobalData. Each toggle flips its local flag, writes it back through GlobalData and redraws only
 * its own row, which shows exactly one of the On and Off objects plus a state label. Credits and
 * Return swap or close the panel and play a matching sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIControllerSettings : MonoBehaviour {
	private bool _isMusicMute;
	private bool _isSfxMute;

	private Transform _musicOn;
	private Transform _musicOff;
	private Text _musicState;

	private Transform _sfxOn;
	private Transform _sfxOff;
	private Text _sfxState;

	public static UIControllerSettings Instance { get; private set; }


	void Awake () {
		Instance = this;

		_musicOn = this.transform.Find("MusicOn");
		_musicOff = this.transform.Find("MusicOff");
		_musicState = this.transform.Find("MusicState").GetComponent<Text>();

		_sfxOn = this.transform.Find("SfxOn");
		_sfxOff = this.transform.Find("SfxOff");
		_sfxState = this.transform.Find("SfxState").GetComponent<Text>();
	}

	private void OnEnable () {
		// Reloaded on every enable so the panel matches GlobalData even if the flags changed while
		// it was hidden.
		_isMusicMute = GlobalData.Instance.IsMusicMute;
		_isSfxMute = GlobalData.Instance.IsSfxMute;
		RefreshButtons();
	}


	///////////////////////////////  methods   ///////////////////////////////
	private void RefreshButtons () {
		RefreshMusicButton();
		RefreshSfxButton();
	}

	private void RefreshMusicButton () {
		_musicOn.gameObject.SetActive(!_isMusicMute);
		_musicOff.gameObject.SetActive(_isMusicMute);

		_musicState.text = string.Format("music {0}", _isMusicMute ? "off" : "on");
	}

	private void RefreshSfxButton () {
		_sfxOn.gameObject.SetActive(!_isSfxMute);
		_sfxOff.gameObject.SetActive(_isSfxMute);

		_sfxState.text = string.Format("sfx {0}", _isSfxMute ? "off" : "on");
	}


	///////////////////////////////  events   ///////////////////////////////
	public void OnMusicButtonClick () {
		// The local flag is flipped first so that both the stored value and the redraw use the new
		// state; for example, muted becomes unmuted and the label reads "music on".
		_isMusicMute = !_isMusicMute;
		GlobalData.Instance.SetMusicMute(_isMusicMute);
		RefreshMusicButton();
	}

	public void OnSfxButtonClick () {
		_isSfxMute = !_isSfxMute;
		GlobalData.Instance.SetSfxMute(_isSfxMute);
		RefreshSfxButton();		
	}

	public void OnCreditsButtonClick () {
		UIController.Instance.CloseAndOpenPanel("Settings", "Credits");
		UISoundController.Instance.PlaySFX(GlobalEnum.UISFX.UIOpen);
	}

	public void OnReturnButtonClick () {
		UIController.Instance.ClosePanel("Settings", false);
		UISoundController.Instance.PlaySFX(GlobalEnum.UISFX.UIClose);
	}



}
