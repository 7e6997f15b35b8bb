/*
 * Shows a mission's icon sprite, named by BlockSpriteName.GetMissionName. For piece missions whose
 * item is a brooch or a chameleon, it also adds that item's widget as a child slightly in front of
 * the icon. Every SetData first destroys the children made by earlier calls, so repeated calls do
 * not stack widgets.
 */
using UnityEngine;

public class MissionIconHandler : MonoBehaviour, IWidget, IHandlerBase 
{
    public tk2dSprite sprite;
    private BroochHandler brooch;
    private ChameleonHandler chameleon;
    //--------------------------------------------------------------------------//
    //                                           
    //--------------------------------------------------------------------------//
    //=============================================================
    public void SetData(Data.MissionInfo missionInfo, int life = 0)
    {
        // Old child widgets go first, so each call shows only what the new mission needs.
        if (brooch != null) { Destroy(brooch.gameObject); }
        if (chameleon != null) { Destroy(chameleon.gameObject); }

        sprite.spriteName = BlockSpriteName.GetMissionName(missionInfo);
        // Child widgets are added only for piece missions of item type; other missions show the
        // sprite alone.
        if(missionInfo.missionType == (int)BlockMission.PIECEMISSION)
        {
            if(missionInfo.type == (int)MissionType.ITEM && missionInfo.detailType == (int)BlockItem.BROOCH)
            {
                BroochHandler newBrooch = Widget.Create<BroochHandler>();
                newBrooch.transform.parent = this.transform;
                // -0.1 on z places the widget just in front of the icon sprite.
                newBrooch.transform.localPosition = Vector3.zero + new Vector3(0f, 0f, -0.1f);
                newBrooch.name = "brooch";
                newBrooch.transform.localScale = Vector3.one;
                brooch = newBrooch;
                // The brooch shows the mission's blockLife in full color; the chameleon below gets
                // no data.
                brooch.SetData(missionInfo.blockLife);
                brooch.SetFullColor();
            }
            if (missionInfo.type == (int)MissionType.ITEM && missionInfo.detailType == (int)BlockItem.CHAMELEON)
            {
                ChameleonHandler newChameleon = Widget.Create<ChameleonHandler>();
                newChameleon.transform.parent = this.transform;
                newChameleon.transform.localPosition = Vector3.zero + new Vector3(0f, 0f, -0.1f);
                newChameleon.name = "chameleon";
                newChameleon.transform.localScale = Vector3.one;
                chameleon = newChameleon;
            }
        }
    }
    //=============================================================
    public void DoDataExchange()
    {
    }
}
