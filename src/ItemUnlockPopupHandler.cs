/*
 * Announces a newly unlocked item. The UseItem passed as the popup parameter selects the name,
 * icon and description shown, with fanfare sounds on entry; the close button and escape just
 * dismiss it.
 */
using UnityEngine;
using TMPro;

public class ItemUnlockPopupHandler : MonoBehaviour, IPopupWnd
{
	/**
	*	@brief	카메라
	*/
	[SerializeField]
	private tk2dCamera cam = null;

	[SerializeField]
	private GameObject curtain = null;
	public TextMeshPro name = null;
	public TextMeshPro desc = null;
	public tk2dSprite icon = null;

	public void	DoDataExchange()
	{
	}

	public void	OnEnterPopup(object param)
	{
		curtain.SetActive(true);
		BMSoundHelper.Play("popup");
		BMSoundHelper.Play("panpare");

		// Only the five in-game items have texts here; any other value leaves the previous texts
		// and icon in place.
		UseItem item = (UseItem)param;

		BMSoundHelper.Play("panpare");

		if (item == UseItem.DRILL)
		{
			name.text = "Hammer";
			icon.spriteName = "hammer";
			desc.text = "Clear any gem or Item!";
		}
		else if (item == UseItem.COL)
		{
			name.text = "Magic Arrow column";
			icon.spriteName = "magicarrow_col";
			desc.text = "Clear every gems in a col!";
		}
		else if (item == UseItem.ROW)
		{
			name.text = "Magic Arrow row";
			icon.spriteName = "magicarrow_row";
			desc.text = "Clear every gems in a row!";
		}
		else if (item == UseItem.BRUSH)
		{
			name.text = "Magic Brush";
			icon.spriteName = "brush";
			desc.text = "Changes the color of a gem!";
		}
		else if (item == UseItem.POP)
		{
			name.text = "Magic Compass";
			icon.spriteName = "compas";
			desc.text = "Clear all gems of the same color!";
		}
	}

	public void	OnLeavePopup()
	{
	}

	public void OnWillLeavePopup()
	{
		BMSoundHelper.Play("popdown");
	}

	void OnClickClose()
	{
		BMSoundHelper.Play("button_click");

		Scene.ClosePopup("ItemUnlockPopup");
	}

	void OnEscape()
	{
		Scene.ClosePopup("ItemUnlockPopup");
	}
}
