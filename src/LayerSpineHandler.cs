/*
 * Keeps a pooled dust object as its child while the layer is DUST. SetData takes one from BMPool
 * under the "DustPool" key, or re-parents and refreshes the one it already holds. Any other layer
 * type detaches the held object and returns it to the pool. Destroy does the same release, and the
 * owning LayerHandler calls it before destroying this object.
 */
using UnityEngine;

public class LayerSpineHandler : MonoBehaviour, IWidget, IHandlerBase 
{
    /// <summary>
    /// Hidden from the inspector because it is filled at runtime from the pool, not set in the
    /// editor.
    /// </summary>
    [HideInInspector]
    public DustPoolHandler dustSpine;

    //--------------------------------------------------------------------------//
    //                                           
    //--------------------------------------------------------------------------//
    //=============================================================
    public void SetData(Data.LayerInfo _info)
    {
        if (_info.layerType == (int)BlockLayer.DUST)
        {
            if (dustSpine == null) 
            {
                DustPoolHandler newDustPoolHandler = BMPool.GetItem<DustPoolHandler>("DustPool");
                newDustPoolHandler.transform.parent = this.transform;
                newDustPoolHandler.transform.localPosition = Vector3.zero;
                newDustPoolHandler.transform.localScale = Vector3.one;
                dustSpine = newDustPoolHandler;
                dustSpine.SetData();
            }
            else 
            {
                // A reused object is re-parented, moved to this node's origin and scaled again
                // before SetData, the same as a fresh one.
                dustSpine.transform.parent = this.transform;
                dustSpine.transform.localPosition = Vector3.zero;
                dustSpine.transform.localScale = Vector3.one;
                dustSpine.SetData();
            }
        }
        else 
        {
            // Detached first so the pooled object no longer follows this node's transform before
            // BMPool.Abandon takes it back.
            dustSpine.transform.parent = null;
            BMPool.Abandon(dustSpine.gameObject);
            dustSpine = null;
        }

        this.DoDataExchange();
    }
    //=============================================================
    public void DoDataExchange()
    {
    }
    //=============================================================
    public void Destroy()
    {
        if (dustSpine != null) { dustSpine.transform.parent = null; BMPool.Abandon(dustSpine.gameObject); dustSpine = null; }
    }
}
