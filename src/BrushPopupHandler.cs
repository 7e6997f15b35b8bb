using UnityEngine;

/// <summary>
/// Colour picker of the brush item. The param is { Vector3 puzzle position, Point cell, int
/// colour, int[] rate }; the result is the chosen BlockColor, RANDOM when cancelled. Only the
/// level's colours (rate above 0) other than the gem's own are offered.
/// </summary>
public class BrushPopupHandler : MonoBehaviour, IPopupWnd
{
	[SerializeField]
	private GameObject curtain = null;

	public GameObject palette = null;
	/// <summary>
	/// One button per colour, BLUE to ORANGE, at index colour - 1.
	/// </summary>
	public GameObject[] colorButtons = null;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		curtain.SetActive(true);
		BMSoundHelper.Play("popup");

		object[] obj = (object[])param;
		Vector3 puzzlePosition = (Vector3)obj[0];
		Point cell = (Point)obj[1];
		int color = (int)obj[2];
		int[] rate = (int[])obj[3];

		// The palette opens over the gem.
		Vector3 pos = puzzlePosition + Coordinate.PuzzleToWorld(cell);
		palette.transform.localPosition = new Vector3(pos.x, pos.y, palette.transform.localPosition.z);

		for (int i = 0; i < colorButtons.Length; i++)
		{
			colorButtons[i].SetActive(i < rate.Length && rate[i] > 0 && i + 1 != color);
		}
	}

	public void OnLeavePopup()
	{
	}

	public void OnWillLeavePopup()
	{
		BMSoundHelper.Play("popdown");
	}

	void Choose(BlockColor color)
	{
		BMSoundHelper.Play("button_click");
		Scene.ClosePopup("BrushPopup", color);
	}

	void OnClickBlue()
	{
		Choose(BlockColor.BLUE);
	}

	void OnClickRed()
	{
		Choose(BlockColor.RED);
	}

	void OnClickPink()
	{
		Choose(BlockColor.PINK);
	}

	void OnClickYellow()
	{
		Choose(BlockColor.YELLOW);
	}

	void OnClickGreen()
	{
		Choose(BlockColor.GREEN);
	}

	void OnClickOrange()
	{
		Choose(BlockColor.ORANGE);
	}

	void OnClickClose()
	{
		Choose(BlockColor.RANDOM);
	}

	void OnEscape()
	{
		Scene.ClosePopup("BrushPopup", BlockColor.RANDOM);
	}
}
