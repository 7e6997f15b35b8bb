/*
 * Sizes a sliced sprite as a thin line: SetData(true) makes it 5 wide by 58 tall, and false makes
 * it 58 wide by 5 tall.
 */
using UnityEngine;
using PriveLio.EventSystem;

public class EditLineHandler : MonoBehaviour, IWidget, IHandlerBase
{
    public tk2dSlicedSprite sprite;

    public void SetData(bool isY)
    {
        if (isY)
        {
            sprite.dimensions = new Vector2(5, 58);
        }
        else
        {
            sprite.dimensions = new Vector2(58, 5);
        }

        DoDataExchange();
    }
    #region IWidget members
    public void DoDataExchange()
    {
    }
    #endregion
}
