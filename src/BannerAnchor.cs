using UnityEngine;

/// <summary>
/// Keeps its object just above the banner ad; the placement itself is GemBannerAnchor's. When the
/// banner comes or goes (BannerActive, set by the Director), the object is placed again.
/// </summary>
public class BannerAnchor : MonoBehaviour
{
    public static bool BannerActive;

    bool placedForBanner;

    void Update()
    {
        if (placedForBanner != BannerActive)
        {
            UpdatePosition();
        }
    }

    public void UpdatePosition()
    {
        placedForBanner = BannerActive;
        GemBannerAnchor.SetBottomPosition(gameObject);
    }
}
