using System;

namespace PriveLio
{
    public static class Profile
    {
        static bool? enableCheat;

        /// <summary>
        /// Developer cheats (all levels open, no heart spent, level editor). Off unless the
        /// environment variable GAME_CHEAT is "1" when first read.
        /// </summary>
        public static bool IsEnableCheat
        {
            get
            {
                if (enableCheat == null)
                {
                    enableCheat = Environment.GetEnvironmentVariable("GAME_CHEAT") == "1";
                }
                return enableCheat.Value;
            }
        }
    }
}
