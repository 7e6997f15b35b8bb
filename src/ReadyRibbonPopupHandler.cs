using System.Collections;
using UnityEngine;
using TMPro;

/// <summary>
/// Level intro ribbon: the level number and its goals. It closes itself after a short time; the
/// puzzle waits for that close before it starts.
/// </summary>
public class ReadyRibbonPopupHandler : MonoBehaviour, IPopupWnd
{
	public TextMeshPro levelText = null;
	public MissionIconHandler[] missionIcons = null;
	public TextMeshPro[] missionCounts = null;

	const float SHOW_TIME = 1.5f;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		Data.LevelData level = (Data.LevelData)param;
		levelText.text = string.Format("Level {0}", level.stage + 1);

		for (int i = 0; i < missionIcons.Length; i++)
		{
			bool isShow = i < level.missionInfo.Length && i < missionCounts.Length;
			missionIcons[i].gameObject.SetActive(isShow);
			if (isShow)
			{
				missionIcons[i].SetData(level.missionInfo[i], level.missionInfo[i].blockLife);
				missionCounts[i].text = level.missionInfo[i].missionCount.ToString();
			}
		}

		StartCoroutine(CoClose());
	}

	public void OnLeavePopup()
	{
	}

	IEnumerator CoClose()
	{
		yield return new WaitForSeconds(SHOW_TIME);
		Scene.ClosePopup("ReadyRibbonPopup");
	}
}
