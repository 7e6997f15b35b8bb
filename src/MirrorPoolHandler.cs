/*
 * A pooled Spine effect for a mirror blocker. SetData resets the skeleton and shows a static
 * default pose chosen by the blocker's detail type. Play hides the given mirror object, plays the
 * on or off animation, shows the mirror again after 0.333 seconds, and then returns itself to
 * BMPool.
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;
using PriveLio.Diagnostics;

public class MirrorPoolHandler : BMRecycler
{
    public SkeletonAnimation mouse;

    //--------------------------------------------------------------------------//
    //                                           
    //--------------------------------------------------------------------------//
    //=============================================================
    public void SetData(BlockBlocker detailType)
    {
        Reset();

        // MIRROROFF selects "mirror_default_on" and every other detail type selects
        // "mirror_default_off"; Update applies the pose right away instead of waiting for the next
        // frame.
        mouse.state.SetAnimation(0, (detailType == BlockBlocker.MIRROROFF) ? "mirror_default_on" : "mirror_default_off", false);
        mouse.Update();

        this.DoDataExchange();
    }
    //=============================================================
    public void DoDataExchange()
    {
    }
    //=============================================================
    public void Play(GameObject mirror, bool isShowMouse)
    {
        StartCoroutine(StartAnimation(mirror, isShowMouse));
    }
    //=============================================================
    IEnumerator StartAnimation(GameObject mirror, bool isShowMouse)
    {
        Reset();

        // The mirror stays hidden while the animation plays in its place, and is shown again after
        // the wait.
        mirror.SetActive(false);
        mouse.state.SetAnimation(0, (isShowMouse == true) ? "mirror_on" : "mirror_off", false);
        mouse.Update();

        yield return new WaitForSeconds(0.333f);

        mirror.SetActive(true);

        Debugger.Assert(this != null, "MirrorHandler == null");
        if (this != null)
        {
            BMPool.Abandon(this.gameObject);
        }
    }

    /// <summary>
    /// Clears every track and returns the skeleton to its setup pose, so a reused pooled instance
    /// starts without the previous animation.
    /// </summary>
    private void Reset()
    {
        mouse.state.ClearTracks();
        mouse.skeleton.SetToSetupPose();
    }
}
