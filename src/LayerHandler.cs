/*
 * Manages the overlay drawn on top of one board block: a marker sprite whose alpha depends on edit
 * mode, one layer child (a dust child for the DUST layer type, a plain sprite child for any other
 * type except NONE), and an optional sinker-direction arrow. SetData stores the layer info, edit
 * flag and direction, then DoDataExchange rebuilds the children: it creates each one on demand,
 * reuses it on later calls, and destroys the child of the other kind. PlayBath and
 * PlayBubblePotion send a bubble effect flying to this block. While the bubble is in flight
 * layerAction is BUBBLE. When it lands, the layer becomes DEFAULT and is redrawn through SetData.
 */
using UnityEngine;
using System.Collections;

public class LayerHandler : MonoBehaviour, IWidget, IHandlerBase 
{
    /// <summary>
    /// Sprite child used for every layer type except NONE and DUST; null whenever no such child
    /// exists.
    /// </summary>
    LayerUpperHandler upper;
    /// <summary>
    /// Child used only for the DUST layer; it holds pooled content, so every removal calls its own
    /// Destroy before destroying its GameObject.
    /// </summary>
    LayerSpineHandler upperSpine;
    /// <summary>
    /// Exists only while sinkerDirection is not NONE.
    /// </summary>
    SinkerArrowIconHandler arrowIcon;

    /// <summary>
    /// Set to BUBBLE when a bubble animation starts and back to NONE in the bubble's landing
    /// callback.
    /// </summary>
    public LayerAction layerAction;
    public Data.LayerInfo info;
    public BlockSinkerDirection sinkerDirection;

    public tk2dSprite sprite;

    /// <summary>
    /// Controls the marker sprite's alpha in DoDataExchange: 0.5 in edit mode, 0 otherwise.
    /// </summary>
    bool isEdit;
    //--------------------------------------------------------------------------//
    //                                           
    //--------------------------------------------------------------------------//
    //=============================================================
    public void SetData(Data.LayerInfo _info, BlockSinkerDirection _sinkerDirection = BlockSinkerDirection.NONE, bool _isEdit = false)
    {
        this.info = _info;
        this.isEdit = _isEdit;
        this.sinkerDirection = _sinkerDirection;

        // DoDataExchange reads the fields assigned just above, so the assignments have to come
        // first.
        this.DoDataExchange();
    }
    //=============================================================
    public void DoDataExchange()
    {
        // Only alpha changes; red, green and blue are kept from the sprite's current color.
        Color c = sprite.color;
        if (isEdit)
        {
            sprite.color = new Color(c.r, c.g, c.b, 0.5f);
        }
        else 
        {
            sprite.color = new Color(c.r, c.g, c.b, 0f);
        }

        // layerType is stored as an int, so each branch compares it against a BlockLayer value
        // cast to int.
        if (info.layerType == (int)BlockLayer.NONE)
        {
            if (upper != null) { Destroy(upper.gameObject); upper = null; }
            // The dust child first returns its pooled dust object through its own Destroy, then
            // its GameObject is destroyed.
            if (upperSpine != null) { upperSpine.Destroy(); Destroy(upperSpine.gameObject); upperSpine = null; }
        }
        else if (info.layerType == (int)BlockLayer.DUST)
        {
            if (upper != null) { Destroy(upper.gameObject); upper = null; }
            if (upperSpine == null) 
            {
                LayerSpineHandler newUpperSpine = Widget.Create<LayerSpineHandler>();
                newUpperSpine.transform.parent = this.transform;
                // The layer child sits 5 units toward negative z from this block; the arrow below
                // uses -6, one unit further in the same direction.
                newUpperSpine.transform.localPosition = Vector3.zero + new Vector3(0f, 0f, -5f);
                newUpperSpine.name = "upperSpine";
                newUpperSpine.transform.localScale = Vector3.one;
                upperSpine = newUpperSpine;
                // Data is applied only after the child is parented, positioned and scaled.
                upperSpine.SetData(info);
            }
            else 
            {
                upperSpine.SetData(info);
            }
        }
        else 
        {
            if (upperSpine != null) { upperSpine.Destroy(); Destroy(upperSpine.gameObject); upperSpine = null; }
            if (upper == null) 
            {
                LayerUpperHandler newUpper = Widget.Create<LayerUpperHandler>();
                newUpper.transform.parent = this.transform;
                newUpper.transform.localPosition = Vector3.zero + new Vector3(0f, 0f, -5f);
                newUpper.name = "upper";
                newUpper.transform.localScale = Vector3.one;
                upper = newUpper;
                upper.SetData(info);
            }
            else 
            {
                upper.SetData(info);
            }
        }

        // The arrow follows the direction passed to SetData: NONE removes it, any other value
        // creates or updates it.
        if (sinkerDirection == BlockSinkerDirection.NONE)
        {
            if (arrowIcon != null) { Destroy(arrowIcon.gameObject); arrowIcon = null; }
        }
        else 
        {
            if (arrowIcon == null) 
            {
                SinkerArrowIconHandler newArrowIcon = Widget.Create<SinkerArrowIconHandler>();
                newArrowIcon.transform.parent = this.transform;
                newArrowIcon.transform.localPosition = Vector3.zero + new Vector3(0f, 0f, -6f);
                newArrowIcon.name = "sinkerDirection";
                newArrowIcon.transform.localScale = Vector3.one;
                arrowIcon = newArrowIcon;
                arrowIcon.SetData(sinkerDirection);
            }
            else 
            {
                arrowIcon.SetData(sinkerDirection);
            }
        }
    }
    //=============================================================
    public void PlayBath(Vector3 startPosition, float time)
    {
        // The bubble is not parented to this block; it is placed in world space 10 units toward
        // negative z from the start and scaled to one cell width.
        MoveBubbleHandler moveBubble = Widget.Create<MoveBubbleHandler>();
        moveBubble.transform.position = startPosition + new Vector3(0f, 0f, -10f);
        moveBubble.transform.localScale = Vector3.one * Coordinate.sizeX;
        moveBubble.name = "moveBubble";

        StartCoroutine(StartBathAnimation(moveBubble, startPosition, time, info));
    }
    //=============================================================
    IEnumerator StartBathAnimation(MoveBubbleHandler moveBubble, Vector3 startPosition, float time, Data.LayerInfo bubbleinfo)
    {
        layerAction = LayerAction.BUBBLE;

        // Control stays here until the bubble's own coroutine ends. The delegate runs when the
        // bubble reaches this block's position, before its burst particles play.
        yield return(StartCoroutine(moveBubble.BathStartAnimation(this.transform.position, time, delegate (){
            layerAction = LayerAction.NONE;
            info.layerType = (int)BlockLayer.DEFAULT;
            // Redraws with no arrow and edit mode off, so an arrow shown before is removed.
            SetData(info, BlockSinkerDirection.NONE, false); 
        })));        
    }
    //=============================================================
    public void PlayBubblePotion(Vector3 startPosition)
    {
        MoveBubbleHandler moveBubble = Widget.Create<MoveBubbleHandler>();
        // The start is nudged half a unit up and half a unit toward x = 0. For example, (2, 1, 0)
        // becomes (1.5, 1.5, -10), and (-2, 1, 0) becomes (-1.5, 1.5, -10).
        if(startPosition.x > 0)
        {
            startPosition = startPosition + Vector3.up * 0.5f + Vector3.left * 0.5f + Vector3.back * 10f;
        }
        else
        {
            startPosition = startPosition + Vector3.up * 0.5f + Vector3.right * 0.5f + Vector3.back * 10f;
        }

        moveBubble.transform.position = startPosition;
        // The bubble starts at 0.6 of the cell size; PotionStartAnimation grows it to full cell
        // size during the flight.
        moveBubble.transform.localScale = Vector3.one * Coordinate.sizeX * 0.6f;
        moveBubble.name = "moveBubble";

        // Vector2.Distance ignores z. A distance of 5 gives 0.5 + 5 / 10 = 1.0 second of flight.
        float moveTime = 0.5f + Vector2.Distance(startPosition, this.transform.position) / 10f;
        StartCoroutine(StartBubblePotionAnimation(moveBubble, startPosition, moveTime, info));
    }
    //=============================================================
    IEnumerator StartBubblePotionAnimation(MoveBubbleHandler moveBubble, Vector3 startPosition, float time, Data.LayerInfo bubbleinfo)
    {
        layerAction = LayerAction.BUBBLE;

        // The path's first point is shifted half a unit up and right from the already adjusted
        // start.
        yield return (StartCoroutine(moveBubble.PotionStartAnimation(startPosition + Vector3.up * 0.5f + Vector3.right * 0.5f, this.transform.position, time, delegate ()
        {
            layerAction = LayerAction.NONE;
            info.layerType = (int)BlockLayer.DEFAULT;
            SetData(info, BlockSinkerDirection.NONE, false);
        })));
    }
    //=============================================================
    public void SetSpineActive(bool isActive)
    {
        upperSpine.gameObject.SetActive(isActive);
    }
    //=============================================================
    public void Destroy()
    {
        // Releases only the dust child and its pooled content; the sprite child and the arrow are
        // left as they are.
        if (upperSpine != null) { upperSpine.Destroy(); Destroy(upperSpine.gameObject); upperSpine = null; }
    }
}
