/*
 * Shows one tutorial step over the board. OnEnterPopup unpacks the step from its param array and
 * places the message and buttons. It then builds touch masks over board cells, an item or the
 * mission panel, outlines them with the dashed bound and may start a pulsing finger. Masks call
 * back into OnClickTouch. Every exit calls Scene.ClosePopup with a board point and a flag, where
 * (-100,-100) means no cell was picked. Masks and arrows are destroyed on enter and on leave, so
 * each step starts with none.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Game;
using TMPro;
using PriveLio;
using PriveLio.Data;
using PriveLio.Diagnostics;
using PriveLio.Component;

public class TutorialPopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField] tk2dCamera cam;
	[SerializeField] GameObject curtain;

	public Camera sceneCamera;

	public DashBound bound;
	public TextMeshPro message;
	public TextMeshPro btnText;
	public GameObject maskRoot;
	public GameObject finger;
	public GameObject fingerImg;
	public GameObject bgRoot;
	public GameObject btnRoot;

	public GameObject nextBtn;
	public GameObject skipBtn;

	/// <summary>
	/// Step currently shown, set on enter and read by the touch handlers.
	/// </summary>
	TutorialInfo.Tutorial tutorial;
	int index;

	/// <summary>
	/// Masks over board cells, parented to maskRoot so they follow its offset.
	/// </summary>
	List<TutorialMaskHandler> tutorialMasks = new List<TutorialMaskHandler>();
	/// <summary>
	/// Masks parented to this popup itself, for an item or the mission panel.
	/// </summary>
	List<TutorialMaskHandler> itemMasks = new List<TutorialMaskHandler>();
	List<TutorialArrowHandler> tutorialArrows = new List<TutorialArrowHandler>();

	public GameObject[] itemList;
	public GameObject mission;
	public void DoDataExchange ()
	{
	}

	public void OnEnterPopup (object param)
	{
		curtain.SetActive(true);

		// param must be an object[] with at least four entries. [0] is the step, [1] is a Vector3
		// for maskRoot's local position and [3] is an int index. BLOCKTYPE and LAYERTYPE steps
		// also read a Point[] from [2].
		object[] arr = (object[])param;
		tutorial = (TutorialInfo.Tutorial)arr[0];
		maskRoot.transform.localPosition = (Vector3)arr[1];
		index = (int)arr[3];

		BMSoundHelper.Play("popup", false);

		bound.RemoveMeshMasks();

		ClearMask();
		ClearArrow();

		message.text = tutorial.message;
		finger.gameObject.SetActive(false);


		// Vector3.back*-1 is (0,0,1), so the background sits one unit along z and
		// tutorial.position units up. When that position is negative, the buttons go 2.66 above;
		// otherwise 2.66 below.
		bgRoot.transform.localPosition = (Vector3.back*-1) + (Vector3.up * tutorial.position);
		if(tutorial.position <0){
			btnRoot.transform.localPosition = Vector3.up*2.66f;
		}
		else{
			btnRoot.transform.localPosition = Vector3.down*2.66f;
		}

		// A step with num -1 at index 0 shows both buttons. BUTTON steps show only Next; every
		// other step shows only Skip.
		if(tutorial.num == -1 && index == 0){
			nextBtn.SetActive(true);
			skipBtn.SetActive(true);
		}
		else if(tutorial.touchType == TouchType.BUTTON){
			nextBtn.SetActive(true);
			skipBtn.SetActive(false);
		}
		else{
			nextBtn.SetActive(false);
			skipBtn.SetActive(true);
		}


		// Masks must be built here first; the finger position below reads tutorialMasks[0] or
		// itemMasks[0], which fails if no mask was made from an empty point array. A negative item
		// index makes no item mask and leaves the finger at the origin.
		if(tutorial.tutorialType == TutorialType.BLOCK){
			Point[] points = (Point[])tutorial.obj;
			SetMask(points);
		}
		else if(tutorial.tutorialType == TutorialType.ITEM){
			int itemIndex = (int)tutorial.obj;
			SetItemMask(itemIndex);
		}
		else if(tutorial.tutorialType == TutorialType.BLOCKTYPE){
			Point[] points = (Point[])arr[2];
			SetMask(points);
		}
		else if(tutorial.tutorialType == TutorialType.MISSION){
			SetGameObjectMask(mission);
		}
		else if(tutorial.tutorialType == TutorialType.LAYERTYPE){
			Point[] points = (Point[])arr[2];
			SetMask(points);
		}
		var tutorialPosition = Vector3.zero;
		if(tutorial.tutorialType == TutorialType.BLOCK){
			tutorialPosition = cam.ScreenCamera.transform.InverseTransformPoint(tutorialMasks[0].transform.position);
			SetBoundBlocks((Point[])tutorial.obj);
		}
		else if(tutorial.tutorialType == TutorialType.ITEM && itemMasks.Count > 0){
			tutorialPosition = cam.ScreenCamera.transform.InverseTransformPoint(itemMasks[0].transform.position);
			SetBoundGameObject(itemMasks[0].gameObject);
		}
		else if(tutorial.tutorialType == TutorialType.BLOCKTYPE){
			// Step num 3, turn 1 points at the second mask when at least two exist; otherwise the
			// first mask is used.
			if(tutorial.num == 3 && tutorial.turn == 1 && tutorialMasks.Count >= 2)
				tutorialPosition = cam.ScreenCamera.transform.InverseTransformPoint(tutorialMasks[1].transform.position);
			else
				tutorialPosition = cam.ScreenCamera.transform.InverseTransformPoint(tutorialMasks[0].transform.position);
			SetBoundBlocks((Point[])arr[2]);
			// For BLOCKTYPE steps, obj holds a BlockInfo[]. Only the first entry's type is
			// checked, and sinker blocks also get arrows.
			Data.BlockInfo bi = ((Data.BlockInfo[])tutorial.obj)[0];
			if(bi.blockType==(int)BlockType.SINKER)
				SetArrows((Point[])arr[2]);

		}
		else if(tutorial.tutorialType == TutorialType.MISSION){
			// Reads the mask SetGameObjectMask built for the mission panel.
			tutorialPosition = cam.ScreenCamera.transform.InverseTransformPoint(itemMasks[0].transform.position);
			SetBoundGameObject(itemMasks[0].gameObject);
		}
		else if(tutorial.tutorialType == TutorialType.LAYERTYPE){
			tutorialPosition = cam.ScreenCamera.transform.InverseTransformPoint(tutorialMasks[0].transform.position);
			SetBoundBlocks((Point[])arr[2]);
		}

		if(tutorial.isFinger){
			StartFinger(tutorialPosition);
		}
		else{
			StopFinger();
		}

		// Only step num 1 labels the button "Next"; all others read "Done".
		if(tutorial.num == 1)
			btnText.text = string.Format("{0}","Next");
		else
			btnText.text = string.Format("{0}","Done");

	}

	/// <summary>
	/// Each arrow is placed at its point's cell with y lowered by one, turned 180 degrees about z,
	/// at z -2. A point (3,5) gets an arrow at the world position of cell (3,4).
	/// </summary>
	void SetArrows(Point[] points)
	{
		for(int i=0;i<points.Length;i++){
			var gb = Widget.Create<TutorialArrowHandler>();
			gb.transform.parent = maskRoot.transform;
			Point p = points[i];
			p.y--;
			gb.transform.eulerAngles = new Vector3(0, 0, 180);
			gb.transform.localPosition = Coordinate.PuzzleToWorld(p);
			gb.transform.SetLocalPositionZ(-2);
			gb.name = "itemArrow";
			gb.SetData();
			tutorialArrows.Add(gb);
		}
	}

	void SetBoundBlocks(Point[] points)
	{
		// Anchoring the bound at cell (0,0) and scaling it to one cell lets SetBlockPositions take
		// board coordinates directly.
		bound.transform.localPosition = Coordinate.PuzzleToWorld(new Point(0, 0));
		bound.transform.SetLocalPositionZ(-2);
		bound.blockScale = new Vector2(Coordinate.sizeX, Coordinate.sizeY);
		bound.SetBlockPositions(points, false);
		bound.AnimateTex();
	}

	void SetBoundGameObject(GameObject obj)
	{
		bound.transform.localScale = Vector3.one;
		bound.transform.position = obj.transform.position;
		bound.transform.SetLocalPositionZ(-30);

		// The bounds start as a zero-size box at the object's pivot, so the pivot is always
		// included and an object without colliders yields a zero-size box.
		Bounds bounds = new Bounds(obj.transform.position, Vector3.zero);
		Collider[] colliders = obj.GetComponents<Collider>();
		foreach(Collider col in colliders)
		{
			bounds.Encapsulate(col.bounds);
		}
		// Making the centre relative to the object matches the bound, which sits at the object's
		// position.
		bounds.center = bounds.center - obj.transform.position;
		// Expand adds 0.5 to each size, and the rect then insets 0.2 per side, a net 0.05 margin
		// per side. A 2x1 collider gives a 2.1x1.1 rect; no colliders gives 0.1x0.1.
		bounds.Expand(new Vector3(.5f, .5f, .5f));
		bound.SetRect(new Rect(bounds.min.x+.2f,bounds.min.y+.2f,bounds.size.x-(.4f),bounds.size.y-(.4f)));
		bound.AnimateTex();
	}

	public void OnLeavePopup ()
	{
		// StopFinger also plays the click sound.
		StopFinger();
		ClearMask();
		ClearArrow();
	}

	public void OnWillLeavePopup ()
	{
		BMSoundHelper.Play("popdown", false);


	}

	void ClearMask()
	{
		for(int i=0;i<tutorialMasks.Count;i++){
			Destroy(tutorialMasks[i].gameObject);
		}
		tutorialMasks.Clear();
		for(int i=0;i<itemMasks.Count;i++){
			Destroy(itemMasks[i].gameObject);
		}
		itemMasks.Clear();
	}

	void ClearArrow()
	{
		for(int i=0;i<tutorialArrows.Count;i++){
			Destroy(tutorialArrows[i].gameObject);
		}
		tutorialArrows.Clear();
	}

	void SetMask(Point[] points)
	{
		for(int i=0;i<points.Length;i++){
			var gb = Widget.Create<TutorialMaskHandler>();
			gb.transform.parent = maskRoot.transform;
			gb.transform.localPosition = Coordinate.PuzzleToWorld(points[i]);
			gb.name = "mask";
			gb.transform.localScale = new Vector3(Coordinate.sizeX, Coordinate.sizeY,2);
			gb.SetData(this);
			tutorialMasks.Add(gb);
		}
	}

	void SetItemMask(int index)
	{
		// A negative index builds no mask, so itemMasks stays empty.
		if(index < 0)
			return;

		var gb = Widget.Create<TutorialMaskHandler>();
		gb.transform.parent = transform;
		// The item's world position is taken into scene-camera local space and used as a local
		// position under this popup, flattened to z 0.
		var tutorialPosition = sceneCamera.transform.InverseTransformPoint(itemList[index].transform.position);
		gb.transform.localPosition = new Vector3(tutorialPosition.x, tutorialPosition.y, 0);
		gb.name = "itemMask";
		var bound = Scene.GetBound(itemList[index].gameObject);

		gb.transform.localScale = new Vector3(bound.size.x, bound.size.y,1);
		gb.SetData(this);
		itemMasks.Add(gb);
	}

	void SetGameObjectMask(GameObject obj)
	{

		var gb = Widget.Create<TutorialMaskHandler>();
		gb.transform.parent = transform;
		var tutorialPosition = sceneCamera.transform.InverseTransformPoint(obj.transform.position);
		gb.transform.localPosition = new Vector3(tutorialPosition.x, tutorialPosition.y, 0);
		gb.name = "itemMask";

		// Mission masks use a fixed 3 x 2.2 size instead of the object's bounds.
		if(tutorial.tutorialType == TutorialType.MISSION)
			gb.transform.localScale = new Vector3(3, 2.2f,1);
		else{
			var bound = Scene.GetBound(obj);
			gb.transform.localScale = new Vector3(bound.size.x, bound.size.y,1);
		}
		gb.SetData(this);
		itemMasks.Add(gb);
	}

	void StartFinger(Vector3 tutorialPosition)
	{
		finger.gameObject.SetActive(true);
		finger.transform.localPosition = new Vector3(tutorialPosition.x, tutorialPosition.y, -10);
		fingerImg.transform.localScale = Vector3.one;


		// The id lets StopFinger kill the tween by name. The tween shrinks the finger image to 0.8
		// over 0.5 s and yoyos back endlessly.
		Sequence seq = new Sequence(new SequenceParms().Loops(-1).Id("StartFingerAnimation").Loops(-1, LoopType.Yoyo));
		seq.Insert(0f, HOTween.To(fingerImg.transform, 0.5f,  new TweenParms().Prop("localScale", Vector3.one*.8f).Ease(EaseType.Linear)));
		seq.Play();
	}

	void StopFinger()
	{
		BMSoundHelper.Play("button_click");
		finger.gameObject.SetActive(false);
		HOTween.Kill("StartFingerAnimation");
	}

	void Close()
	{
		object[] arr = new object[2];
		arr[0] = new Point(-100,-100);
		arr[1] = true;
		Scene.ClosePopup ("TutorialPopup",arr);
	}

	public void OnClickTouch(TutorialMaskHandler touchMask)
	{

		// Only ALL steps report the touched mask's board cell, with flag false; any other touch
		// type acts like Next.
		if(tutorial.touchType != TouchType.ALL)
			OnClickNext();
		else if(tutorial.touchType == TouchType.ALL){
			object[] arr = new object[2];
			arr[0] = Coordinate.WorldToPuzzle(touchMask.transform.localPosition);
			arr[1] = false;
			Scene.ClosePopup ("TutorialPopup",arr);
		}
			
	}

	public void OnClickNext()
	{
		BMSoundHelper.Play("button_click");
		object[] arr = new object[2];
		// The point (-100,-100) with flag false means a plain advance with no cell picked.
		arr[0] = new Point(-100,-100);
		arr[1] = false;
		Scene.ClosePopup("TutorialPopup",arr);
	}

	void OnEscape()
	{
		// Passes true, like Close, so the receiver can tell an escape from Next.
		object[] arr = new object[2];
		arr[0] = new Point(-100,-100);
		arr[1] = true;
		Scene.ClosePopup ("TutorialPopup", arr);
	}
}
