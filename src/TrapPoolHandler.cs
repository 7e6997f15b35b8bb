/*
 * Plays a trap open or close Spine animation over a trap object. Afterwards it returns itself to
 * the pool through BMPool.Abandon instead of being destroyed.
 */
using System.Collections;
using PriveLio.Diagnostics;
using Spine.Unity;
using UnityEngine;

public class TrapPoolHandler : BMRecycler
{
    public SkeletonAnimation trapAni;

    public void DoDataExchange()
    {
    }

    public void Play(GameObject trap, bool isOpen)
    {
        StartCoroutine(StartAnimation(trap, isOpen));
    }

    IEnumerator StartAnimation(GameObject trap, bool isOpen)
    {
        //트랩을 UI애니로 덮고
        Reset();

        trap.SetActive(false);

        trapAni.state.SetAnimation(0, isOpen ? "ani_trap_open" : "ani_trap_close", false);
        trapAni.Update();

        //UI 애니 반정도 지나면
        yield return new WaitForSeconds(0.167f);

        // The trap object is shown again before the handler goes back to the pool.
        trap.SetActive(true);

        Debugger.Assert(this != null, "TrapHandler == null");

        if (this != null)
            BMPool.Abandon(gameObject);
    }

    void Reset()
    {
        trapAni.state.ClearTracks();
        trapAni.skeleton.SetToSetupPose();
    }
}
