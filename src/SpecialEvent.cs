/*
 * Decides whether the starter pack offer is showing, using level progress and PlayerPrefs.
 */
using System;
using System.Text;
using UnityEngine;
using PriveLio.Context;


public static class SpecialEvent
{
    #region Properties
    public static bool IsActiveStarterPack
    {
        get
        {
            int levelId = 10;
            // The offer stays hidden while the level at index 10 is locked, and no timer starts
            // until then.
            if( DataContainer<Data.Root>.Data.levelData[levelId].record.locked )
                return false;

            string isSale = PlayerPrefs.GetString("STARTERPACK_PURCHASED", "FALSE");
                            
            string regTime = PlayerPrefs.GetString("STARTERPACK_TIME", "NONE");
                            
            if (regTime.Equals("NONE"))
            {
                // The first read past that check stores the current time. That opens a 48-hour
                // window, and the offer is active in it only while the purchase flag still reads
                // FALSE.
                PlayerPrefs.SetString("STARTERPACK_TIME", DateTime.Now.ToString());
                PlayerPrefs.Save();
                regTime = PlayerPrefs.GetString("STARTERPACK_TIME", "NONE");
            }
                            
            DateTime regDate = DateTime.Parse(regTime).AddDays(2); //2일(48시간)
            
            TimeSpan span = regDate - DateTime.Now;
                            
            if (isSale.Equals("FALSE") && span.TotalHours > 0)
            {
                return true;
            }
            return false;
        }
    }

    public static bool isVaildShowPopup = true;
    #endregion
}
