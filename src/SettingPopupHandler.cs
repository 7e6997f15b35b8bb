using UnityEngine;

/// <summary>
/// Music, sound and notice switches, saved to the options and applied at once. The param is true
/// when opened from the level scene, which also shows Back; the result is true for Back.
/// </summary>
public class SettingPopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField]
	private GameObject curtain = null;

	public tk2dSprite bgmIcon = null;
	public tk2dSprite sfxIcon = null;
	public tk2dSprite noticeIcon = null;
	public GameObject btnBack = null;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		curtain.SetActive(true);
		BMSoundHelper.Play("popup");

		btnBack.SetActive((bool)param);
		SetBtn();
	}

	public void OnLeavePopup()
	{
	}

	public void OnWillLeavePopup()
	{
		BMSoundHelper.Play("popdown");
	}

	void SetBtn()
	{
		var options = DataContainer<Data.Root>.Data.options.record;
		bgmIcon.spriteName = options.bgm ? "icon_bgm_on" : "icon_bgm_off";
		sfxIcon.spriteName = options.sfx ? "icon_sfx_on" : "icon_sfx_off";
		noticeIcon.spriteName = options.notice ? "icon_notice_on" : "icon_notice_off";
	}

	void OnClickSettingBgm()
	{
		DataContainer<Data.Root>.Data.options.record.bgm = !DataContainer<Data.Root>.Data.options.record.bgm;
		DataContainer<Data.Root>.Data.options.SaveContext();
		Director.Instance.BGMSetting();

		BMSoundHelper.Play("button_click");
		SetBtn();
	}

	void OnClickSettingSfx()
	{
		DataContainer<Data.Root>.Data.options.record.sfx = !DataContainer<Data.Root>.Data.options.record.sfx;
		DataContainer<Data.Root>.Data.options.SaveContext();
		Director.Instance.SFXSetting();

		BMSoundHelper.Play("button_click");
		SetBtn();
	}

	/// <summary>
	/// The reminders read this switch when the app goes to the background.
	/// </summary>
	void OnClickSettingNotice()
	{
		DataContainer<Data.Root>.Data.options.record.notice = !DataContainer<Data.Root>.Data.options.record.notice;
		DataContainer<Data.Root>.Data.options.SaveContext();

		BMSoundHelper.Play("button_click");
		SetBtn();
	}

	void OnClickBack()
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("SettingPopup", true);
	}

	void OnClickClose()
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("SettingPopup", false);
	}

	void OnEscape()
	{
		Scene.ClosePopup("SettingPopup", false);
	}
}
