using System.Collections.Generic;
using DRARITEC.State;
using DRARITEC.UI;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Bears
{
    /// <summary>
    /// The map. Of the heroes under it only the one saved in the GameState is shown and
    /// controlled, at its saved position, and the camera follows it.
    /// </summary>
    public class EndlessLandscape : SceneObject
    {
        [SerializeField]
        private GameObject _aerostat;

        private PlayerControl[] _heroes;

        /// <summary>
        /// Kept after the map is unloaded, so minigame screens can read the last active hero.
        /// </summary>
        public static EndlessLandscape Instance { get; private set; }

        [Dependency]
        public UIController UiController { get; set; }

        [Dependency]
        public IStateSerializer StateSerializer { get; set; }

        [Dependency]
        public FollowObject FollowObject { get; set; }

        public IEnumerable<PlayerControl> Heroes
        {
            get { return _heroes; }
        }

        public PlayerControl ActiveHero { get; private set; }

        public GameObject Aerostat
        {
            get { return _aerostat; }
        }

        public override void Awake()
        {
            Instance = this;
            base.Awake();

            var state = StateSerializer.Load();
            GameMain.CurrentHero = state.ActiveHero;

            _heroes = GetComponentsInChildren<PlayerControl>(true);
            foreach (var hero in _heroes)
            {
                var isActive = hero.HeroType == state.ActiveHero;
                hero.gameObject.SetActive(isActive);
                hero.IsControlled = isActive;
                if (isActive)
                {
                    ActiveHero = hero;
                }
            }

            if (ActiveHero == null)
            {
                return;
            }

            // A fresh state has no saved position: the hero stays where the scene put it.
            if (state.IsDurty)
            {
                ActiveHero.transform.position = state.ActiveHeroPosition;
            }
            FollowObject.FollowObj = ActiveHero.gameObject;
        }
    }
}
