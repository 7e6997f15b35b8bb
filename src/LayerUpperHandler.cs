/*
 * Draws a non-dust layer as a tk2d sprite whose name BlockSpriteName.GetLayerName looks up from
 * the layer info; DoDataExchange has no body.
 */
using UnityEngine;

public class LayerUpperHandler : MonoBehaviour, IWidget, IHandlerBase 
{
    public tk2dSprite sprite;
    //--------------------------------------------------------------------------//
    //                                           
    //--------------------------------------------------------------------------//
    //=============================================================
    public void SetData(Data.LayerInfo _info)
    {
        sprite.spriteName = BlockSpriteName.GetLayerName(_info);
        this.DoDataExchange();
    }
    //=============================================================
    public void DoDataExchange()
    {
    }
}
