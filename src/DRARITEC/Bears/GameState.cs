/*
 * Holds saved progress: the last launched version, a tutorial flag, visited attractions, which
 * clay figures are destroyed (all start true), the active hero with its position, and a map entry
 * count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.Bears
{
    public class GameState
    {
        public string LastLaunchedVersion;
        public bool IsHiddenTutorialPassed;
        public List<string> VisitedAttractions = new List<string>();
        public bool IsClayOwlDestroyed = true;
        public bool IsClayHorseDestroyed = true;
        public bool IsClayTotemDestroyed = true;
        public bool IsClayRocketDestroyed = true;

        public bool IsDurty = false;

        public HeroTypes ActiveHero;
        public Vector3 ActiveHeroPosition;

        public int MapEnteringsCounter = 0;
    }
}
