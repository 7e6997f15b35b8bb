/*
 * Shows a board Point as text on a TextMeshPro label: SetData writes the point's ToString result,
 * then calls an empty DoDataExchange.
 */
using UnityEngine;
using TMPro;

public class LayerPointHandler : MonoBehaviour, IWidget, IHandlerBase 
{
    public TextMeshPro point;
    //--------------------------------------------------------------------------//
    //                                           
    //--------------------------------------------------------------------------//
    //=============================================================
    public void SetData(Point _point)
    {
        point.text = _point.ToString();
        this.DoDataExchange();
    }
    //=============================================================
    public void DoDataExchange()
    {
    }
}
