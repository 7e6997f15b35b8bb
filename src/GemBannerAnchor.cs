/*
 * Computes world-space positions for laying out UI above an ad banner, using the main camera.
 * GetBannerPositionY is the core. When the store or wallet check passes, no banner space is kept
 * and it returns minus half the screen height. Otherwise it takes the screen's bottom edge from
 * the tk2dCamera settings and adds the banner's pixel height converted to world units.
 * GetScreenSize measures from that line to the top of the view, GetScreenSize2 measures the whole
 * viewport, and SetBottomPosition moves an object onto the line.
 */
using UnityEngine;

public static class GemBannerAnchor {

    static Vector2 totalpoint = Vector2.zero;
    public static float GetBannerPositionY () {
        // Either condition skips the banner offset entirely; the full screen size is cached in
        // totalpoint as a side effect.
        if (PriveLio.Store.UncleBill.IsRich || PriveLio.Wallet.GetItemCount("adfree") > 0) {
            totalpoint = GetScreenSize2();
            return - Mathf.Abs(totalpoint.y) / 2f;
        }

        Camera cam = Camera.main;

        float halfHeightToWorldPointY = BMCommon.BMTool.ConvertMillimeterToWorldLength(cam, 0.0f);

        float bannerHeight = AdManager.GetBannerHeightInPixel();
        float bannerHeightToWorldPointY = BMCommon.BMTool.ConvertPixelToWorldLength(cam, bannerHeight);

        tk2dCamera cameraConfig = cam.GetComponent<tk2dCamera>();
        // An inherited configuration supplies the screen extents in place of this camera's own.
        if (cameraConfig.InheritConfig != null) {
            cameraConfig = cameraConfig.InheritConfig;
        }
        Rect rect = cameraConfig.ScreenExtents;

        Vector3 pos = cam.transform.position;
        // With a bottom-left origin, rect.y is the bottom edge offset; otherwise the origin is
        // centred, so half the height is subtracted. E.g. camera y 0, extents height 10, banner 1
        // unit: 0 − 5 + 1 = −4.
        if (cameraConfig.CameraSettings.orthographicOrigin == tk2dCameraSettings.OrthographicOrigin.BottomLeft) {
            pos.y = pos.y + rect.y + bannerHeightToWorldPointY + halfHeightToWorldPointY;
        } else {
            pos.y = pos.y - rect.height * 0.5f + bannerHeightToWorldPointY + halfHeightToWorldPointY;
        }

        return pos.y;
    }

    public static Vector2 GetScreenSize() {
        Vector3 bottomleft = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, Camera.main.nearClipPlane));
        Vector3 topright = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, Camera.main.nearClipPlane));
        // Replacing the bottom with the banner line makes the returned height exclude the banner
        // area.
        bottomleft.y = GetBannerPositionY();
        return new Vector2(topright.x - bottomleft.x, topright.y - bottomleft.y);
    }

    public static Vector2 GetScreenSize2() {
        Vector3 bottomleft = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, Camera.main.nearClipPlane));
        Vector3 topright = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, Camera.main.nearClipPlane));
        return new Vector2(topright.x - bottomleft.x, topright.y - bottomleft.y);
    }

    public static float GetWidgetInterval (GameObject topMask, GameObject bottomMask, float originalwidgetInterval) {
        // Example: top mask y 10 and bottom mask y −8 give 8 + 8 = 16. With an original interval
        // of 4, cnt is 4 and the result is 16 / 5 = 3.2. The result is always smaller than the
        // original interval when that is positive.
        float totalInterval = Mathf.Abs (topMask.transform.localPosition.y - 2f) + Mathf.Abs (bottomMask.transform.localPosition.y);
        int cnt = (int)(totalInterval / originalwidgetInterval);
        return totalInterval / (cnt + 1);
    }

    public static void SetBottomPosition(GameObject bottom) {
        var pos = GetBannerPositionY();
        // Only y changes; x and z stay as they were.
        bottom.transform.localPosition = new Vector3(bottom.transform.localPosition.x, pos, bottom.transform.localPosition.z);
    }
}
