/*
 * Persists per-mini-game active flags and completion counts in PlayerPrefs, under keys built from
 * a prefix plus the MiniGame value's string form, and saves after each write.
 */
using UnityEngine;

namespace DRARITEC.Bears.Config
{
    public static class BearsConfig
    {
        private const string Actived = "Actived_";
        private const string Counter = "Counter_";
        
        public static bool FreeVersion
        {
            get { return true; }
        }

        public static void ActivedMiniGame(MiniGame key, bool state)
        {
            // Inactive is stored as -1; any stored value other than 1 reads as inactive, and a
            // missing key defaults to active.
            PlayerPrefs.SetInt(Actived + key, state ? 1 : -1);
            PlayerPrefs.Save();
        }

        public static bool IsActivedMiniGame(MiniGame key)
        {
            return PlayerPrefs.GetInt(Actived + key, 1) == 1;
        }

        public static void AddToCompleteMinigame(MiniGame key)
        {
            var counter = PlayerPrefs.GetInt(Counter + key, 0);
            // The prefix increment stores the new count, so 2 becomes 3.
            PlayerPrefs.SetInt(Counter + key, ++counter);
            PlayerPrefs.Save();
        }

        public static int GetCompleteMinigame(MiniGame key)
        {
            return PlayerPrefs.GetInt(Counter + key, 0);
        }

        public static void ResetCompleteMinigame(MiniGame key)
        {
            PlayerPrefs.SetInt(Counter + key, 0);
            PlayerPrefs.Save();
        }
    }
}
