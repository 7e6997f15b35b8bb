/*
 * Holds invite fields read from the JSON text resource named "invite", which JsonFx deserializes
 * into a temporary instance whose fields are then copied onto this one.
 */
using JsonFx.Json;
using UnityEngine;

public class AppsFlyerInviteInfo
{
    public AppsFlyerInviteInfo()
    {
    }

    public string key;           
    public string name;          
    public string title;         
    public string amount;        
    public string content;       
    public string linkid;

    /// <summary>
    /// Call this first, because LoadFromFile reads the asset's text without checking whether the
    /// resource loaded.
    /// </summary>
    public  bool HaveMetaFile()
    {
        TextAsset texte = Resources.Load("invite") as TextAsset;
        if (texte != null && texte.text != null)
        {
            return true;
        }
        return false;
    }
    public void LoadFromFile()
    {
        TextAsset texte = Resources.Load("invite") as TextAsset;
        AppsFlyerInviteInfo allInfo = JsonReader.Deserialize<AppsFlyerInviteInfo>(texte.text);

        this.key        = allInfo.key;   
        this.name       = allInfo.name;  
        this.title      = allInfo.title; 
        this.amount     = allInfo.amount;
        this.content    = allInfo.content;
        this.linkid     = allInfo.linkid;

    }

}
