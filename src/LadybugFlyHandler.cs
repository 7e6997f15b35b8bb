/*
 * Animates a colored ladybug flying off and fading out. Play sets the head and wing-cover sprites
 * by color and picks a flight direction from the x position. A coroutine then plays the "ladybug"
 * sound and the "ready" state, and switches to a fly state 0.1 seconds later. After a further 0.5
 * seconds it fades all six sprites to transparent and destroys the GameObject, 1.3 seconds after
 * Play in all.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Holoville.HOTween;

public class LadybugFlyHandler : MonoBehaviour, IWidget, IHandlerBase
{
    public Animator animator;

    public tk2dSprite head;
    public tk2dSprite leftCover;
    public tk2dSprite rightCover;
    public tk2dSprite body;
    public tk2dSprite leftWing;
    public tk2dSprite ringWing;

    /// <summary>
    /// The three tables share one order, so a color index picks matching parts. Index 0 is gray and
    /// 6 is orange, so only colors 0 to 6 are valid.
    /// </summary>
    private string[] headSpriteName = { "ladybugGray01", "ladybugBlue01", "ladybugRed01", "ladybugPurple01", "ladybugYellow01", "ladybugGreen01", "ladybugOrange01" };
    private string[] leftCoverSpriteName = { "ladybugGray02", "ladybugBlue02", "ladybugRed02", "ladybugPurple02", "ladybugYellow02", "ladybugGreen02", "ladybugOrange02" };
    private string[] rightCoverSpriteName = { "ladybugGray03", "ladybugBlue03", "ladybugRed03", "ladybugPurple03", "ladybugYellow03", "ladybugGreen03", "ladybugOrange03" };

    public GameObject center;

    #region IWidget members
    public void DoDataExchange()
    {
    }
    #endregion

    //--------------------------------------------------------------
    public void Play(int color)
    {
        head.SetSprite(headSpriteName[color]);
        leftCover.SetSprite(leftCoverSpriteName[color]);
        rightCover.SetSprite(rightCoverSpriteName[color]);

        // isDestLeft is true when x is zero or positive. For example, x 1.5 gives true and plays
        // "fly01", while x -1.5 plays "fly02".
        bool isDestLeft = transform.position.x < 0f ? false : true;
        StartCoroutine(StartAnimation(isDestLeft));
    }

    //--------------------------------------------------------------
    private IEnumerator StartAnimation(bool isDestLeft)
    {
        BMSoundHelper.Play("ladybug");

        animator.Play("ready");
        yield return new WaitForSeconds(0.1f);

        // NGUI 패치
        animator.Play("fly0" + ((isDestLeft) ? 1 : 2));

        yield return new WaitForSeconds(0.5f);

        // Each sprite goes from its current color to transparent white over 0.7 seconds. The wait
        // below has the same length, so the destroy comes as the fade ends.
        float time = 0.7f;
        HOTween.To(head, time, new TweenParms().Prop("color", new Color(1, 1, 1, 0)));
        HOTween.To(leftCover, time, new TweenParms().Prop("color", new Color(1, 1, 1, 0)));
        HOTween.To(rightCover, time, new TweenParms().Prop("color", new Color(1, 1, 1, 0)));
        HOTween.To(body, time, new TweenParms().Prop("color", new Color(1, 1, 1, 0)));
        HOTween.To(leftWing, time, new TweenParms().Prop("color", new Color(1, 1, 1, 0)));
        HOTween.To(ringWing, time, new TweenParms().Prop("color", new Color(1, 1, 1, 0)));

        yield return new WaitForSeconds(0.7f);

        // NGUI 패치
        PriveLio.Diagnostics.Debugger.Assert(this != null, "LadybugFlyHandler == null");
        // Skips Destroy if Unity already reports the component as destroyed.
        if (this != null)
        {
            GameObject.Destroy(gameObject);
        }
    }
}
