/*
 * Shows a resting ladybug. SetData sets the head and wing-cover sprites by color index and plays
 * the "idle" state, and Ready switches the animator to "ready".
 */
using UnityEngine;

public class LadybugIdleHandler : MonoBehaviour, IWidget, IHandlerBase
{
    public Animator animator;

    public tk2dSprite head;
    public tk2dSprite leftCover;
    public tk2dSprite rightCover;

    /// <summary>
    /// These tables use the same name order as the flying ladybug's, so one color index, from 0 for
    /// gray to 6 for orange, gives the same look in both.
    /// </summary>
    private string[] headSpriteName = { "ladybugGray01", "ladybugBlue01", "ladybugRed01", "ladybugPurple01", "ladybugYellow01", "ladybugGreen01", "ladybugOrange01" };
    private string[] leftCoverSpriteName = { "ladybugGray02", "ladybugBlue02", "ladybugRed02", "ladybugPurple02", "ladybugYellow02", "ladybugGreen02", "ladybugOrange02" };
    private string[] rightCoverSpriteName = { "ladybugGray03", "ladybugBlue03", "ladybugRed03", "ladybugPurple03", "ladybugYellow03", "ladybugGreen03", "ladybugOrange03" };

    #region IWidget members
    public void SetData(int color)
    {
        head.SetSprite(headSpriteName[color]);
        leftCover.SetSprite(leftCoverSpriteName[color]);
        rightCover.SetSprite(rightCoverSpriteName[color]);
        animator.Play("idle");
        DoDataExchange();
    }

    public void DoDataExchange()
    {
    }
    #endregion

    public void Ready()
    {
        animator.Play("ready");
    }
}
