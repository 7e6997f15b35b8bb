/*
 * Plays a rocket blast effect for a board cell and then destroys its own game object. Play starts
 * a coroutine that places and tweens the column and row particle systems. It then picks animators,
 * particles and sound from the block type and from whether an item was used, and waits 1.2 seconds
 * with an item or 2.2 without before destroying itself.
 */
using System.Collections;
using PriveLio.Diagnostics;
using Holoville.HOTween;
using UnityEngine;

public class RocketCrashHandler : MonoBehaviour, IWidget, IHandlerBase
{
    public tk2dSprite[] heads;
    public Animator ani_col;
    public Animator ani_row;
    public ParticleSystem particle_item_col;
    public ParticleSystem particle_item_row;

    public void DoDataExchange()
    {
        
    }

    public void Play(Point point, BlockItem type, bool useItem)
    {
        StartCoroutine(StartAnimation(point,type,useItem));
    }

    IEnumerator StartAnimation(Point point,BlockItem type,bool useItem)
    {
        Vector3 pos = transform.position;

        // The column particle starts point.y + 2 cells below the handler and the row particle
        // point.x + 2 cells to its left. Both then move 15 cells the other way over one second,
        // e.g. point.y = 3 starts 5 cells below and ends 10 cells above.
        particle_item_col.transform.position = new Vector3(pos.x, pos.y - (point.y + 2) * Coordinate.sizeY, pos.z);
        particle_item_row.transform.position = new Vector3(pos.x - (point.x + 2) * Coordinate.sizeX, pos.y, pos.z);

        HOTween.To(particle_item_col.gameObject.transform, 1.0f, new TweenParms()
             .Prop("position", new Vector3(pos.x, pos.y - (point.y + 2) * Coordinate.sizeY + Coordinate.sizeY * 15f, pos.z)));

        HOTween.To(particle_item_row.gameObject.transform, 1.0f, new TweenParms()
             .Prop("position", new Vector3(pos.x - (point.x + 2) * Coordinate.sizeX + Coordinate.sizeX * 15f, pos.y, pos.z)));

        // With an item, only the matching particle plays and both animators are hidden. COLROW and
        // BIGCOLROW have no item branch and fall through to their rocket branches even when
        // useItem is true.
        if (type == BlockItem.COL && useItem)
        {
            ani_row.gameObject.SetActive(false);
            ani_col.gameObject.SetActive(false);
            particle_item_col.Play();

            BMSoundHelper.Play("item_arrow", false);
        }
        else if (type == BlockItem.ROW && useItem)
        {
            ani_row.gameObject.SetActive(false);
            ani_col.gameObject.SetActive(false);
            particle_item_row.Play();

            BMSoundHelper.Play("item_arrow", false);
        }

        else if (type == BlockItem.COL)
        {
            ani_row.gameObject.SetActive(false);
            ani_col.enabled = true;

            BMSoundHelper.Play("firerocket", false);
        }

        else if (type == BlockItem.ROW)
        {
            ani_col.gameObject.SetActive(false);
            ani_row.enabled = true;

            BMSoundHelper.Play("firerocket", false);
        }

        else if (type == BlockItem.COLROW)
        {
            ani_col.enabled = true;
            ani_row.enabled = true;

            BMSoundHelper.Play("firerocket", false);
        }

        else if (type == BlockItem.BIGCOLROW)
        {
            // BIGCOLROW behaves like COLROW, except that every head sprite is drawn at double
            // scale.
            for (int i = 0; i < heads.Length; i++)
            {
                heads[i].scale = Vector3.one * 2;
            }
            ani_col.enabled = true;
            ani_row.enabled = true;

            BMSoundHelper.Play("firerocket", false);
        }

        if (useItem == true)
            yield return new WaitForSeconds(1.2f);
        else
            yield return new WaitForSeconds(2.2f);

        Debugger.Assert(this != null, "RocketCrashHandler == null");

        // Unity's overloaded null check is false once the component has been destroyed, so Destroy
        // only runs on a live object.
        if (this != null)
           Destroy(gameObject);
    }

}
