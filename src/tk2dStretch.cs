/*
 * Scales its object uniformly until the combined renderer bounds cover the tk2dCamera's screen
 * extents. The coroutine checks the extents width 10 times, 0.05 s apart, and rescales whenever it
 * changes.
 */
using UnityEngine;
using System.Collections;

public class tk2dStretch : MonoBehaviour
{
    public tk2dCamera cam;
    private float sizeX;

    void Start()
    {
        StartCoroutine(CoStretchScale());
    }

    IEnumerator CoStretchScale()
    {
        for (int i = 0; i < 10; ++i)
        {
            if (sizeX != cam.ScreenExtents.width)
            {
                StretchScale();
                sizeX = cam.ScreenExtents.width;
            }
            yield return new WaitForSeconds(0.05f);
        }
    }

    public void StretchScale()
    {
        // Scale is reset before measuring, so the bounds reflect the unscaled size rather than an
        // earlier stretch.
        gameObject.transform.localScale = Vector3.one;
        Bounds renderBounds = GetRenderBound(gameObject);

        Rect rt = cam.ScreenExtents;

        float renderBoundsScale = renderBounds.size.x / renderBounds.size.y;
        float rectScale = rt.width / rt.height;

        // Covers the screen rather than fitting inside it. Bounds of 4x2 (ratio 2) in a 3x3 rect
        // (ratio 1) scale by 3/2 to 6x3: the height matches and the width overflows.
        if (renderBoundsScale > rectScale)
            transform.localScale *= (rt.height / renderBounds.size.y);
        else
            transform.localScale *= (rt.width / renderBounds.size.x);
    }

    private Bounds GetRenderBound(GameObject go)
    {
        // The bounds start at the object's position with zero size, so that point is always
        // included even if no renderer covers it.
        Bounds bounds = new Bounds(go.transform.position, Vector3.zero);
        Renderer[] rendererObjects = go.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rendererObjects)
        {
            bounds.Encapsulate(r.bounds);
        }
        return bounds;
    }
}
