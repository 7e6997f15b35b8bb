/*
 * Shows life+1 cups with the silver cup sprite for one color and hides the rest. GetLastCup
 * returns the first cup at or past index life, or cup 0 if there is none.
 */
using UnityEngine;

public class ColorSilvercupHandler : MonoBehaviour, IWidget, IHandlerBase {

  public tk2dSprite[] cups;

  int life;
  int color;

  public void SetData(int _life, int _color)
  {
    life = _life;
    color = _color;
    DoDataExchange();
  }

  public void DoDataExchange()
  {
    for (int i = 0; i < cups.Length; i++) {
      // With life 2, cups 0 to 2 are shown.
      if (life >= i) {
        cups[i].spriteName = BlockSpriteName.GetColorSilverCupName(color);
        cups[i].gameObject.SetActive(true);
      } else {
        cups[i].gameObject.SetActive(false);
      }
    }
  }

  public GameObject GetLastCup(int _life)
  {
    for (int i = 0; i < cups.Length; i++) {
      if (life <= i) {
        return cups[i].gameObject;
      }
    }
    return cups[0].gameObject;
  }
}
