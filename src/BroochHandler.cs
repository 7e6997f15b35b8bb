/*
 * Tracks which colors of a brooch have been collected. SetData picks the 3- or 4-life set of
 * pieces and hides every piece. SetColor shows a color's piece the first time that color arrives,
 * and IsFullColor reports when every piece in use has been shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class BroochHandler : MonoBehaviour, IWidget, IHandlerBase {
  public static Dictionary<BlockColor, int> broochIndex = new Dictionary<BlockColor, int>
  {
    {BlockColor.RED, 0},
    {BlockColor.YELLOW, 1},
    {BlockColor.GREEN, 2},
    {BlockColor.BLUE, 3},
    {BlockColor.PINK, 4},
    {BlockColor.ORANGE, 5}
  };

  public GameObject[] brooch3;
  public GameObject[] brooch4;

  public GameObject[] currentBrooch;

  int life;
  bool[] isClear = new bool[6];

  public void SetData(int _life)
  {
    life = _life;
    // life+1 pieces are used, at indices 0 through life; a life other than 3 or 4 leaves the slots
    // null. isClear has six entries, so life must stay below 6.
    currentBrooch = new GameObject[life+1];
    for (int i = 0; i <= life; i++) {
      if (life == 3)
        currentBrooch[i] = brooch3[i];
      else if (life == 4)
        currentBrooch[i] = brooch4[i];
      isClear[i] = false;
    }
    
    for (int i = 0; i < brooch3.Length; i++) {
      brooch3[i].SetActive(false);
    }
    for (int i = 0; i < brooch4.Length; i++) {
      brooch4[i].SetActive(false);
    }
    DoDataExchange();
  }

  public void DoDataExchange() { }

  public bool SetColor(BlockColor color)
  {
    // A color whose index is past life has no piece; with life 3, PINK (4) and ORANGE (5) return
    // false.
    if (broochIndex[color] > life) {
      return false;
    }

    // A piece that is already shown returns false, so a duplicate color counts once.
    if (currentBrooch[broochIndex[color]].activeSelf == false) {
      currentBrooch[broochIndex[color]].SetActive(true);
      isClear[broochIndex[color]] = true;
      return true;
    } else {
      return false;
    }
  }

  public bool IsFullColor()
  {
    for (int i = 0; i <= life; i++) {
      if (isClear[i] == false)
        return false;
    }
    return true;
  }

  /// <summary>
  /// Shows the pieces only; isClear is left unchanged.
  /// </summary>
  public void SetFullColor()
  {
    for (int i = 0; i < currentBrooch.Length; i++) {
      currentBrooch[i].SetActive(true);
    }
  }
}
