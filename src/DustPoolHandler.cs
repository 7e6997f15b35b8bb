/*
 * Moves a pooled Spine dust ball along an arc. SetData resets the skeleton and loops "dustball_d".
 * Play builds a three-point path and starts a coroutine that plays "dustball_jump" once and tweens
 * the position for 0.833 seconds. The coroutine then hands the object back to BMPool instead of
 * destroying it.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class DustPoolHandler : BMRecycler
{
    public Spine.Unity.SkeletonAnimation dust;

    public void SetData()
    {
        Reset();
        dust.loop = true;
        dust.state.SetAnimation(0, "dustball_d", true);
        DoDataExchange();
    }

    #region IWidget members
    public void DoDataExchange()
    {
    }
    #endregion

    public void Play(Vector3 startPosition, Vector3 endPosition)
    {
        Vector3[] path = new Vector3[3];
        Vector3 s = startPosition + Vector3.back * 10;
        Vector3 e = endPosition + Vector3.back * 10;

        path[0] = startPosition;
        // The middle point is the midpoint of s and e, raised by 1 in y and pushed a further 10
        // toward negative z. For example, start (0,0,0) and end (2,0,0) give (1,1,-20).
        path[1] = new Vector3((s.x + e.x) / 2, (s.y + e.y) / 2 + 1, s.z) + Vector3.back * 10;
        path[2] = endPosition;

        StartCoroutine(StartAnimation(path));
    }

    private IEnumerator StartAnimation(Vector3[] path)
    {
        // Clearing the tracks and restoring the setup pose keeps a recycled object from showing
        // the previous animation's state.
        Reset();
        dust.state.SetAnimation(0, "dustball_jump", false);
        TweenParms parms = new TweenParms().Prop("position", new PlugVector3Path(path, PathType.Linear)).Ease(EaseType.EaseInOutSine).OnComplete(() =>
        {
        });
        Holoville.HOTween.HOTween.To(this.transform, 0.833f, parms);
        yield return new WaitForSeconds(0.833f);

        // NGUI 패치
        PriveLio.Diagnostics.Debugger.Assert(this != null, "DustChangeHandler == null");
        // If Unity already reports the component as destroyed, the object is not handed back to
        // the pool.
        if (this != null)
        {
            // As a BMRecycler, the object is returned to the pool rather than destroyed.
            BMPool.Abandon( gameObject );
        }
    }

    private void Reset()
    {
        dust.state.ClearTracks();
        dust.skeleton.SetToSetupPose();
    }
}
