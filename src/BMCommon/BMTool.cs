using UnityEngine;

namespace BMCommon
{
    public static class BMTool
    {
        const string UniqueIndexKey = "BMTool_UniqueIndex";

        public static float ConvertMillimeterToWorldLength(Camera camera, float millimeter)
        {
            return ConvertPixelToWorldLength(camera, millimeter / 25.4f * Screen.dpi);
        }

        /// <summary>
        /// Screen pixels to world units of the orthographic camera, whose view is
        /// 2 * orthographicSize high over Screen.height pixels.
        /// </summary>
        public static float ConvertPixelToWorldLength(Camera camera, float pixel)
        {
            return pixel * camera.orthographicSize * 2f / Screen.height;
        }

        /// <summary>
        /// A value in [0, n) fixed for this install: a random number drawn once and kept in
        /// PlayerPrefs, taken modulo n.
        /// </summary>
        public static int GetUniqueIndex(int n)
        {
            if (!PlayerPrefs.HasKey(UniqueIndexKey))
            {
                PlayerPrefs.SetInt(UniqueIndexKey, new System.Random().Next(0, int.MaxValue));
                PlayerPrefs.Save();
            }
            return PlayerPrefs.GetInt(UniqueIndexKey) % n;
        }
    }
}
