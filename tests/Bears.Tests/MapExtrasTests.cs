/*
 * Checks map features reached by walking the hero. The balloon carries him to its landing, a
 * finished minigame's marker appears once he is far enough away and stays after a restart, the
 * ducks hide only when their animation reaches Hidden, and the attraction pointer turns when the
 * clay owl is restored. WalkTo moves the hero in taps of at most 6 units.
 */
using DarkTonic.MasterAudio;
using DRARITEC.Bears;
using DRARITEC.Bears.Config;
using DRARITEC.Crafties.Banner;
using DRARITEC.Dev.EndlessLandscape.Core;
using UnityEngine;
using Xunit;

namespace Bears.Tests
{
    public class MapExtrasTests
    {
        [Fact]
        public void BalloonCarriesHeroAlongItsPathToTheLanding()
        {
            Game.Start();
            var hero = EndlessLandscape.Instance.ActiveHero;
            var balloon = EndlessLandscape.Instance.Aerostat.transform;
            WalkTo(hero, 60);
            // At x 60 the hero has reached the balloon, which stands at (60, 0, 0).
            Assert.Equal(new Vector3(60, 0, 0), balloon.position);
            EngineHost.RunFor(0.6f);
            // Shortly after boarding, the hero loses control and the door and flight sounds have
            // played.
            Assert.False(hero.IsControlled);
            Assert.Contains("BallonDoor", MasterAudio.Played);
            Assert.Contains("BallonFlight", MasterAudio.Played);

            EngineHost.RunFor(2f);
            Assert.Equal(balloon.position, hero.transform.position);
            // In flight the hero rides at the balloon's position, above y 5 and between x 0 and
            // 60.
            Assert.True(hero.transform.position.y > 5 && hero.transform.position.x < 60 && hero.transform.position.x > 0);

            EngineHost.RunFor(3f);
            Assert.Equal(GameObject.Find("BalloonLanding").transform.position, hero.transform.position);
            Assert.True(hero.IsControlled);
        }

        [Fact]
        public void FinishedMinigameMarkerUnlocksOnceHeroWalksFarAndStaysUnlocked()
        {
            Game.Start();
            // Marking EraserAutumn inactive and restarting makes it a finished minigame on the
            // map.
            BearsConfig.ActivedMiniGame(MiniGame.EraserAutumn, false);
            Game.Restart();
            Game.Click(Game.FindObject<NGUIBannerView>(), "CloseButton"); // the promo banner of a later run
            // The marker starts hidden while the hero is near it.
            var marker = GameObject.Find("MinigameMarkers").transform.Find("EraserAutumn").gameObject;
            var hero = EndlessLandscape.Instance.ActiveHero;
            Assert.False(marker.activeSelf);

            // The landscape lies away from the origin: the hero's distance is taken in the world.
            EndlessLandscape.Instance.transform.position = new Vector3(6, 0, 0);
            WalkTo(hero, -6);  // reported 6, then 12 from the marker: too near
            Assert.False(marker.activeSelf);
            WalkTo(hero, -12); // reported 18: beyond 15
            Assert.True(marker.activeSelf);
            // An unlocked marker also brings its collider and mesh objects.
            Assert.NotNull(GameObject.Find("EraserAutumnCollider"));
            Assert.NotNull(GameObject.Find("EraserAutumnMesh"));

            Game.Restart();
            // The unlock survives a restart.
            Assert.True(GameObject.Find("MinigameMarkers").transform.Find("EraserAutumn").gameObject.activeSelf);
        }

        [Fact]
        public void DucksHideOnlyAfterTheirHideStateEnds()
        {
            Game.Start();
            var hero = EndlessLandscape.Instance.ActiveHero;
            var ducks = GameObject.Find("Pond").transform.Find("Ducks").gameObject;
            var animator = ducks.GetComponentInChildren<Animator>(true);
            Assert.False(ducks.activeSelf);
            WalkTo(hero, -12);
            // The ducks appear when the hero is at x -12 and report IsVisible.
            Assert.True(ducks.activeSelf);
            Assert.True(animator.GetBool("IsVisible"));

            WalkTo(hero, -6);
            // Back at x -6 the ducks are told to hide, but they stay active through the Hide state
            // and turn off only when Hidden plays.
            Assert.False(animator.GetBool("IsVisible"));
            animator.Play("Hide");
            EngineHost.Step();
            Assert.True(ducks.activeSelf);
            animator.Play("Hidden");
            Assert.False(ducks.activeSelf);
        }

        [Fact]
        public void PointerLeavesTheClayOwlOnceItsSculptureIsRestored()
        {
            Game.Start();
            var pointer = Game.FindObject<AttractionPointer>().transform;
            EngineHost.Step();
            Assert.True(pointer.forward.x < -0.9f); // the destroyed clay owl is the nearest attraction

            var states = Game.Find<SceneController>("SceneController");
            var state = states.Load();
            // Clearing the destroyed flag and saving the state turns the pointer toward +x within
            // one frame.
            state.IsClayOwlDestroyed = false;
            states.Save(state);
            EngineHost.Step();
            Assert.True(pointer.forward.x > 0.9f);
        }

        private static void WalkTo(PlayerControl hero, float x)
        {
            // Gives up after 15 taps or stops within 0.01 of the target; from 0 to -12 it taps at
            // -6 and then at -12.
            for (int i = 0; i < 15 && Mathf.Abs(hero.transform.position.x - x) > 0.01f; i++)
            {
                var step = Mathf.Clamp(x - hero.transform.position.x, -6, 6);
                Game.Tap(Camera.main.WorldToScreenPoint(hero.transform.position + Vector3.right * step));
                // 1.3 s covers one walk of up to 6 units.
                EngineHost.RunFor(1.3f);
            }
        }
    }
}
