/*
 * Bobs a downward arrow sprite up and down forever when the direction is DOWN; other directions
 * change nothing.
 */
using Holoville.HOTween;
using UnityEngine;

public class SinkerArrowIconHandler : MonoBehaviour, IWidget, IHandlerBase
{
    public tk2dSprite down;

    public SinkerArrowIconHandler()
    {
    }

    public void SetData(BlockSinkerDirection sinkerDirection)
    {
        if (sinkerDirection == BlockSinkerDirection.DOWN)
        {
            down.gameObject.SetActive(true);
            Stop();

            // Stop has just reset the sprite to y = -0.693, so the yoyo runs between -0.693 and
            // -0.769 and repeated calls do not drift.
            Play(down, down.transform.localPosition.y - 0.076f);
        }
    }

    public void DoDataExchange()
    {
    }

    void Play(tk2dSprite obj, float positionY)
    {
        HOTween.To(obj.transform, 1.0f, new TweenParms()
                .Prop("localPosition", new Vector3(0, positionY, 0))
                .Loops(-1, LoopType.Yoyo)
                .Id(obj.GetInstanceID().ToString()));
    }

    void Stop()
    {
        // Uses the same instance-ID tween id as Play, so only this sprite's tween is killed.
        HOTween.Kill(down.GetInstanceID().ToString());
        down.transform.localPosition = new Vector3(0, -0.693f, 0);
    }
}
