/*
 * A rocket blast effect for a block at a board point. Two item particles start off-board and tween
 * 15 cells across the column and row. The branch on type and useItem then decides which animators
 * and particles show and which sound plays. The object destroys itself after 1.2 seconds when an
 * item is used, or after 2.2 seconds otherwise.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using PriveLio.Diagnostics;

public class RocketCrashCHandler : MonoBehaviour, IWidget, IHandlerBase 
{
    public tk2dSprite[] heads;
    public Animator ani_col;
    public Animator ani_row;

    public ParticleSystem particle_item_col;
    public ParticleSystem particle_item_row;

    //--------------------------------------------------------------------------//
    //                                           
    //--------------------------------------------------------------------------//
    //=============================================================
    public void DoDataExchange()
    {
    }
    //=============================================================
    public void Play(Point point, BlockItem type, bool useItem)
    {
        StartCoroutine(StartAnimation(point, type, useItem));
    }
    //=============================================================
    IEnumerator StartAnimation(Point point, BlockItem type, bool useItem)
    {
        Vector3 pos = this.transform.position;
        // The column particle starts point.y + 2 cells below this object and the row particle
        // starts point.x + 2 cells to its left. For point (3, 4) with a cell size of 1, they start
        // 6 cells down and 5 cells left.
        particle_item_col.transform.position = new Vector3(pos.x, pos.y - (point.y + 2) * Coordinate.sizeY, pos.z);
        particle_item_row.transform.position = new Vector3(pos.x - (point.x + 2) * Coordinate.sizeX, pos.y, pos.z);

		// Both particles move 15 cells up or right over 1.5 seconds, whichever branch runs; for
		// point (3, 4) the column particle ends 9 cells above this object.
		HOTween.To(particle_item_col.gameObject.transform, 1.5f, new Holoville.HOTween.TweenParms().Prop("position", new Vector3(pos.x, pos.y - (point.y + 2) * Coordinate.sizeY + Coordinate.sizeY * 15, pos.z)));
		HOTween.To(particle_item_row.gameObject.transform, 1.5f, new Holoville.HOTween.TweenParms().Prop("position", new Vector3(pos.x - (point.x + 2) * Coordinate.sizeX + Coordinate.sizeX * 15, pos.y, pos.z)));
        
        // The useItem checks come first: COL or ROW with an item plays only an item particle.
        // Without an item they fall to the animator branches. COLROW and BIGCOLROW use the
        // animators whether or not an item is used.
        if(type == BlockItem.COL && useItem == true)
		{
            ani_row.gameObject.SetActive(false);
            ani_col.gameObject.SetActive(false);
            particle_item_col.Play();
            BMSoundHelper.Play("item_arrow", isLoop: false, 1f);
        }
		else if(type == BlockItem.ROW && useItem == true)
		{
            ani_row.gameObject.SetActive(false);
            ani_col.gameObject.SetActive(false);
            particle_item_row.Play();
            BMSoundHelper.Play("item_arrow", isLoop: false, 1f);
        }
		else if (type == BlockItem.COL )
		{
			ani_row.gameObject.SetActive(false);
            ani_col.enabled = true;
			BMSoundHelper.Play("firerocket", isLoop: false, 1f);
		}
		else if (type == BlockItem.ROW)
		{
            ani_col.gameObject.SetActive(false);
            ani_row.enabled = true;
			BMSoundHelper.Play("firerocket", isLoop: false, 1f);
		}
		else if (type == BlockItem.COLROW)
		{
            ani_col.enabled = true;
            ani_row.enabled = true;
			BMSoundHelper.Play("firerocket", isLoop: false, 1f);
		}
		else if (type == BlockItem.BIGCOLROW)
		{
            for(int i=0; i<heads.Length; i++)
            {
                // BIGCOLROW doubles every rocket head sprite before both animators start.
                heads[i].scale = Vector3.one * 2f;
            }

            ani_col.enabled = true;
            ani_row.enabled = true;
            BMSoundHelper.Play("firerocket", isLoop: false, 1f);
        }

        // With an item the effect ends after 1.2 seconds; rocket animations get 2.2 seconds.
        if(useItem == true)
        {
            yield return new WaitForSeconds(1.2f);
        }
        else
        {
            yield return new WaitForSeconds(2.2f);
        }
   
        Debugger.Assert(this != null, "RocketCrashHandler == null");
        if (this != null)
        {
            Destroy(this.gameObject);
        }
    }
}
