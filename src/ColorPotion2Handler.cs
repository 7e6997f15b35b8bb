/*
 * Tracks which colors of a potion have been used up. SetData shows the 3- or 4-life set of pieces,
 * and SetColor hides a color's piece the first time that color arrives. IsFullColor reports when
 * all life+1 pieces are cleared, and GetRandomColor picks among colors not yet cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColorPotion2Handler : MonoBehaviour, IWidget, IHandlerBase {
  public static Dictionary<BlockColor, int> colorPotionIndex = new Dictionary<BlockColor, int>
  {
    {BlockColor.RED, 0},
    {BlockColor.YELLOW, 1},
    {BlockColor.GREEN, 2},
    {BlockColor.BLUE, 3},
    {BlockColor.PINK, 4},
    {BlockColor.ORANGE, 5}
  };

  public GameObject[] colorPotion3;
  public GameObject[] colorPotion4;

  public GameObject[] currentColorPotion;

  int life;
  bool[] isClear = new bool[6];

  public void SetData(int _life)
  {
    for (int i = 0; i < colorPotion3.Length; i++) {
      colorPotion3[i].SetActive(false);
    }
    for (int i = 0; i < colorPotion4.Length; i++) {
      colorPotion4[i].SetActive(false);
    }
    life = _life;
    // life+1 pieces are used; life 3 covers indices 0 to 3 (RED to BLUE), and life 4 adds PINK.
    currentColorPotion = new GameObject[life+1];
    for (int i = 0; i <= life; i++) {
      if (life == 3) {
        currentColorPotion[i] = colorPotion3[i];
        colorPotion3[i].SetActive(true);
      }
      else if (life == 4) {
        currentColorPotion[i] = colorPotion4[i];
        colorPotion4[i].SetActive(true);
      }
      isClear[i] = false;
    }
    DoDataExchange();
  }

  public void DoDataExchange() { }

  public BlockColor GetRandomColor()
  {
    List<BlockColor> list = new List<BlockColor>();
    int i = 0;
    foreach (KeyValuePair<BlockColor, int> entry in colorPotionIndex)
    {
      // The i-th enumerated entry is paired with isClear[i], stopping after
      // currentColorPotion.Length entries.
      if (currentColorPotion.Length <= i)
        break;
      if (isClear[i] == false)
        list.Add(entry.Key);
      i++;
    }
    if (list.Count > 0)
      return list[Random.Range(0, list.Count)];
    
    // When every piece is cleared, RED is returned.
    return BlockColor.RED;
  }

  public bool SetColor(BlockColor color)
  {
    // A color past life has no piece and returns false, e.g. ORANGE (5) with life 4.
    if (colorPotionIndex[color] > life) {
      return false;
    }

    // A color already cleared returns false, so a duplicate is not counted twice.
    if (isClear[colorPotionIndex[color]] == false) {
      currentColorPotion[colorPotionIndex[color]].SetActive(false);
      isClear[colorPotionIndex[color]] = true;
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
  /// Hides every piece but leaves isClear unchanged.
  /// </summary>
  public void SetFullColor()
  {
    for (int i = 0; i < currentColorPotion.Length; i++) {
      currentColorPotion[i].SetActive(false);
    }
  }

  public GameObject GetCrushObject(BlockColor color)
  {
    return currentColorPotion[colorPotionIndex[color]].gameObject;
  }
}
