/*
 * Keeps a gem hunt button sprite and its timer label in step with GemHuntSystem: it refreshes on
 * enable and on each time or count event, and unsubscribes on disable. While the hunt is valid,
 * the button shows the inactive sprite with the timer when fewer than 10 clears are recorded or
 * the clear flag is set. Otherwise it shows the active sprite, with the timer only if
 * isShowFinishAfterTime is set. An invalid hunt hides the button.
 */
using PriveLio.Store;
using Data;
using UnityEngine;

public class GemHuntInfo : MonoBehaviour
{
    public tk2dSprite gemHuntBtn;
    public TMPro.TextMeshPro time;
    public bool isShowFinishAfterTime = false;

    bool isClearHunt = false;
    /// <summary>
    /// Write-only: setting it redraws at once.
    /// </summary>
    public bool IsClearHunt
    {
        set
        {
            isClearHunt = value;
            OnChangeTime();
        }
    }

    void OnEnable()
    {
        OnChangeTime();
        GemHuntSystem.onChangeTime += OnChangeTime;
        GemHuntSystem.onChangeCount += OnChangeTime;

        // Reset after the first refresh, so that refresh still uses the previous value.
        isClearHunt = false;
    }

    void OnDisable()
    {
        GemHuntSystem.onChangeTime -= OnChangeTime;
        GemHuntSystem.onChangeCount -= OnChangeTime;
    }

    void OnChangeTime()
    {
        if(GemHuntSystem.IsVaildGemHunt())
        {
            if (gemHuntBtn != null)
                gemHuntBtn.gameObject.SetActive(true);

            // Example: clearCount 3 gives the inactive sprite with the timer; clearCount 10 with
            // the flag false gives the active sprite.
            if (DataContainer<Root>.Data.gamedata.record.gemHunt.clearCount < 10 || isClearHunt)
            {
                if (gemHuntBtn != null)
                    gemHuntBtn.SetSprite("treasure_inactive");

                if (time != null)
                {
                    time.gameObject.SetActive(true);
                    time.text = GemHuntSystem.GetGemHuntTime();
                }
            }
            else
            {
                if (gemHuntBtn != null)
                    gemHuntBtn.SetSprite("treasure_active");

                if (time != null && !isShowFinishAfterTime)
				{
                    time.gameObject.SetActive(false);
				}
                else if (time != null)
				{
                    time.gameObject.SetActive(true);
                    time.text = GemHuntSystem.GetGemHuntTime();
                }
            }
        }
        else
        {
            if (gemHuntBtn != null)
                gemHuntBtn.gameObject.SetActive(false);
        }
    }

    void OnClickGemHunt()
    {
        BMSoundHelper.Play("button_click");

        // Redraws when the popup closes, since the hunt state may have changed inside it.
        Scene.QueuePopup("GemHuntPopup", null, obj =>
        {
            OnChangeTime();
        });
    }
}
