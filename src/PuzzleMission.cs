using UnityEngine;
using Holoville.HOTween;
using TMPro;

/// <summary>
/// One goal widget of the play scene. It counts down the pieces that match its mission, the way the
/// editor writes missions: missionType 1 matches a block by type and detailType (and by colour when
/// the mission has one; brooches also by life), missionType 2 matches a layer by type.
/// </summary>
public class PuzzleMission : MonoBehaviour
{
    public MissionIconHandler icon;
    public TextMeshPro count;
    public GameObject check;

    public Data.MissionInfo missionInfo;

    int remainCount;
    /// <summary>
    /// Set on a bubble mission when baths are on the board: baths add bubbles, so the bubble goal
    /// is met only once the bath goal is met too.
    /// </summary>
    PuzzleMission bathMission;

    public int RemainCount { get { return remainCount; } }

    public void Init(Data.MissionInfo info)
    {
        missionInfo = info;
        remainCount = info.missionCount;
        bathMission = null;
        icon.SetData(info, info.blockLife);
        SetCount();
    }

    public bool IsSuccess()
    {
        return remainCount <= 0 && (bathMission == null || bathMission.IsSuccess());
    }

    public bool IsButterflyMission()
    {
        return missionInfo.missionType == (int)MissionType.BLOCK && missionInfo.type == (int)BlockType.BLOCKER
            && missionInfo.detailType == (int)BlockBlocker.BUTTERFLY;
    }

    public bool IsCheckMission(Data.BlockInfo info)
    {
        if (missionInfo.missionType != (int)MissionType.BLOCK || remainCount <= 0)
            return false;
        if (info.blockType != missionInfo.type || info.detailType != missionInfo.detailType)
            return false;
        if (missionInfo.blockColor != (int)BlockColor.NONE && info.blockColor != missionInfo.blockColor)
            return false;
        // Brooches of life 3 and 4 are separate missions.
        return !(info.blockType == (int)BlockType.BLOCKER && info.detailType == (int)BlockBlocker.BROOCH)
            || info.blockLife == missionInfo.blockLife;
    }

    public bool IsCheckMission(Data.LayerInfo info)
    {
        return missionInfo.missionType == (int)MissionType.LAYER && remainCount > 0 && info.layerType == missionInfo.type;
    }

    /// <summary>
    /// A bath spreads bubbles that are not in the level's count: the bubble goal grows to the
    /// bubbles now on the board.
    /// </summary>
    public void IncreaseBubbleMission(int bubbleCount)
    {
        if (missionInfo.type == (int)LayerType.BUBBLE && bubbleCount > remainCount)
        {
            remainCount = bubbleCount;
            SetCount();
        }
    }

    /// <summary>
    /// Spreading ice adds one more ice to collect.
    /// </summary>
    public void IncreaseIceMission()
    {
        if (missionInfo.type == (int)BlockType.BLOCKER && missionInfo.detailType == (int)BlockBlocker.ICE)
        {
            remainCount++;
            SetCount();
        }
    }

    public void SetBathMission(PuzzleMission mission)
    {
        bathMission = mission;
        SetCount();
    }

    public void UpdateMission(Data.BlockInfo info, Vector3 position)
    {
        UpdateMission(info, position, Vector3.zero);
    }

    public void UpdateMission(Data.BlockInfo info, Vector3 position, Vector3 offset, float delay = 0)
    {
        if (IsCheckMission(info))
            Collect(position + offset, delay);
    }

    public void UpdateMission(Data.LayerInfo info, Vector3 position, Vector3 offset)
    {
        if (IsCheckMission(info))
            Collect(position + offset, 0);
    }

    /// <summary>
    /// Counts one piece at once and flies a copy of the goal icon from the piece to this widget.
    /// </summary>
    void Collect(Vector3 from, float delay)
    {
        remainCount--;
        SetCount();

        MissionIconHandler fly = Widget.Create<MissionIconHandler>();
        fly.transform.parent = transform.parent;
        fly.transform.position = from + Vector3.back * 10;
        fly.name = "missionFly";
        fly.SetData(missionInfo, missionInfo.blockLife);
        HOTween.To(fly.transform, 0.5f, new TweenParms().Prop("position", icon.transform.position + Vector3.back * 10)
            .Delay(delay).Ease(EaseType.EaseInQuad).OnComplete(() => Destroy(fly.gameObject)));
    }

    void SetCount()
    {
        count.text = remainCount > 0 ? remainCount.ToString() : string.Empty;
        check.SetActive(IsSuccess());
    }
}
