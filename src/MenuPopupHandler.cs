/*
 * Runs the in-game menu popup. On entry it refreshes the BGM and SFX toggle icons, stacks the
 * buttons behind the menu button, and tweens each listed item upward to fan them out. Closing
 * reverses the tween and closes the popup only after the 0.2 second animation, and the curtain is
 * shown during each animation. The toggles flip the stored sound options, save them and reapply
 * them through the director.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using PriveLio;

public class MenuPopupHandler : MonoBehaviour, IPopupWnd
{
	/**
	*	@brief	카메라
	*/
	[SerializeField]
	private Camera cam = null;

	[SerializeField]
	private GameObject curtain = null;
	public GameObject	bg;
	public tk2dSprite	menu;
	public tk2dSprite	bgm;
	public tk2dSprite	sfx;
	public tk2dSprite	exit;

	public tk2dSprite	bgmIcon;
	public tk2dSprite	sfxIcon;

	public BannerAnchor bannerAnchor;

	public List<GameObject> items;

	string	sceneName = string.Empty;

	public void	DoDataExchange()
	{
	}

	public void	OnEnterPopup(object param)
	{
		bg.SetActive(true);

		SetBtn();

		InitBtnPosition();

		StartCoroutine(CoBtnOpenAnimation());
	}

	public void OnDidEnterPopup()
	{
		bannerAnchor.UpdatePosition();
	}

	public void	OnLeavePopup()
	{
	}

	void InitBtnPosition()
	{
		// Buttons start at the menu button's position, pushed back 1 to 3 units in depth so they
		// sit behind it before fanning out.
		bgm.transform.localPosition = menu.transform.localPosition + Vector3.forward * 1;
		sfx.transform.localPosition = menu.transform.localPosition + Vector3.forward * 2;
		exit.transform.localPosition = menu.transform.localPosition + Vector3.forward * 3;
	}

	IEnumerator CoBtnOpenAnimation()
	{
		curtain.SetActive(true);

		for (int i = 0; i < items.Count; i++)
		{
			var item = items[i];

			// Item i rises by (i + 1) * 1.5 units; for example, the third item moves up 4.5.
			HOTween.To(item.transform, 0.2f, new TweenParms().Prop("localPosition", item.transform.localPosition + Vector3.up * (i + 1) * 1.5f));
		}

		// The wait matches the 0.2 second tween, so the curtain covers the whole animation.
		yield return new WaitForSeconds(0.2f);
		curtain.SetActive(false);
	}

	IEnumerator CoBtnCloseAnimation(System.Action end)
	{
		curtain.SetActive(true);

		for (int i = 0; i < items.Count; i++)
		{
			var item = items[i];

			// Returns item i to the menu position plus i + 1 depth units, the same stack
			// InitBtnPosition builds when items holds bgm, sfx and exit in that order.
			HOTween.To(item.transform, 0.2f, new TweenParms().Prop("localPosition", menu.transform.localPosition + Vector3.forward * (i + 1)));
		}

		yield return new WaitForSeconds(0.2f);

		if (end != null)
			end();

		curtain.SetActive(false);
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

	void OnClickExit()
	{
		bg.SetActive(false);
		BMSoundHelper.Play("button_click");

		// Exit hides the background and closes at once, without the closing animation, passing
		// false where close passes true.
		Scene.ClosePopup("MenuPopup", false);
	}

	void OnClickClose()
	{
		BMSoundHelper.Play("button_click");

		StartCoroutine(CoBtnCloseAnimation(() =>
		{
			Scene.ClosePopup("MenuPopup", true);
		}));
	}

	void SetBtn()
	{
		bgmIcon.spriteName = DataContainer<Data.Root>.Data.options.record.bgm ? "icon_bgm_on" : "icon_bgm_off";
		sfxIcon.spriteName = DataContainer<Data.Root>.Data.options.record.sfx ? "icon_sfx_on" : "icon_sfx_off";
	}

	void OnEscape()
	{
		OnClickClose();
	}
}
