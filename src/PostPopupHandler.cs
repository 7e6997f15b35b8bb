/*
 * Lists the player's stored posts as scrollable widgets. DoDataExchange and each claim click
 * rebuild the list from the saved postSystem records. Each rebuild destroys the old widgets first,
 * then stacks new ones downward from the top mask and sizes the scroll area to their combined
 * bounds. A missing or empty list shows the message object instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class PostPopupHandler : MonoBehaviour, IPopupWnd
{
	/**
	*	@brief	카메라
	*/
	[SerializeField]
	private tk2dCamera cam = null;

	[SerializeField]
	private GameObject curtain = null;

	public tk2dUIScrollableArea pageArea = null;
	public GameObject pageContents = null;
	public GameObject topMask = null;
	public GameObject bottomMask = null;
	public GameObject message;

	List<PostHandler> postWidgets = new List<PostHandler>();

	/// <summary>
	/// Vertical gap between widgets; the first sits 1.3 below the top mask, so widget i is at top -
	/// 1.3 - 2.3 * i.
	/// </summary>
	float widgetInterval = 2.3f;

	public void	DoDataExchange()
	{
		SetPostList();
	}

	public void	OnEnterPopup(object param)
	{
		curtain.SetActive(true);
		BMSoundHelper.Play("popup");
	}

	public void	OnLeavePopup()
	{
	}

	public void OnWillLeavePopup()
	{
		BMSoundHelper.Play("popdown");
	}

	void SetPostList()
	{
		foreach (PostHandler item in postWidgets)
		{
			Destroy(item.gameObject);
		}
		// Widgets are destroyed and recreated rather than reused, so each rebuild reflects the
		// current records.
		postWidgets.Clear();

		CreatePoseList();
	}

	void CreatePoseList()
	{
		Vector3 itemPos = Vector3.zero;
		itemPos.y = topMask.transform.localPosition.y;
		itemPos.z = -3;
		itemPos.y -= 1.3f;

		if (DataContainer<Data.Root>.Data.gamedata.record.postSystem == null || DataContainer<Data.Root>.Data.gamedata.record.postSystem.Count <= 0)
		{
			message.SetActive(true);
			return;
		}

		message.SetActive(false);

		for (int i = 0; i < DataContainer<Data.Root>.Data.gamedata.record.postSystem.Count; i++)
		{
			var widget = Widget.Create<PostHandler>();

			widget.transform.parent = pageContents.transform;
			widget.transform.localPosition = itemPos;
			itemPos.y -= widgetInterval;

			widget.transform.localScale = Vector3.one;

			// A zero-padded index prefix, such as 007, keeps widget names in list order.
			widget.name = string.Format("{0:D3}.{1}", i, widget.name);
			widget.SetData(DataContainer<Data.Root>.Data.gamedata.record.postSystem[i], gameObject);

			postWidgets.Add(widget);
		}

		// Bounds start as a zero-size box at the content origin, so the content length also covers
		// the gap from there to the first widget.
		Bounds bounds = new Bounds(pageContents.transform.position, Vector3.zero);

		for (int i = 0; i < postWidgets.Count; ++i)
		{
			bounds.Encapsulate(postWidgets[i].GetComponent<Renderer>().bounds);
		}

		// 아이템 높이 결과로 ContentLength 갱신
		pageArea.ContentLength = bounds.size.y + 1.5f;

		// Visible length is the sum of both masks' distances from the origin.
		pageArea.VisibleAreaLength = Mathf.Abs(topMask.transform.localPosition.y) + Mathf.Abs(bottomMask.transform.localPosition.y);
	}

	/// <summary>
	/// Rebuilds the list from the saved records after a claim click.
	/// </summary>
	public void OnClickGetPost(Data.PostSystem _postSystem)
	{
		BMSoundHelper.Play("button_click");
		SetPostList();
	}

	void OnClickClose()
	{
		BMSoundHelper.Play("button_click");

		Scene.ClosePopup("PostPopup");
	}

	void OnEscape()
	{
		Scene.ClosePopup("PostPopup");
	}
}
