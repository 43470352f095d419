/*
 * Checks the hero's behaviour on the map. Standing in a gag zone such as the swing takes control
 * away, moves the hero and the camera through the zone's points as animator states play, and then
 * gives control back. A tap walks the hero, and the hedgehog answers only when he is near. Only
 * one gag runs at a time, and the static IsAnimationEventStarted flag must be clear at the end so
 * the next test starts without a gag running. WalkTo is the same 6-unit tap walk used on the map.
 */
using DarkTonic.MasterAudio;
using DRARITEC.Animation;
using DRARITEC.Bears;
using UnityEngine;
using Xunit;
using AnimationEvent = DRARITEC.Bears.AnimationEvent;

namespace Bears.Tests
{
    public class MapHeroTests
    {
        [Fact]
        public void HeroStandingInZonePlaysGagAndGetsControlBack()
        {
            Game.Start();
            var hero = EndlessLandscape.Instance.ActiveHero;
            var follow = Game.Find<FollowObject>("FollowObject");
            var swing = GameObject.Find("Swing").transform;
            WalkTo(hero, -19);
            // 0.6 s in the zone starts the gag, and 0.5 s later the hero stands at the swing's
            // EnterPoint with the camera at CameraPoint.
            EngineHost.RunFor(0.6f);
            Assert.False(hero.IsControlled);
            EngineHost.RunFor(0.5f);
            Assert.Equal(swing.Find("EnterPoint").position, hero.transform.position);
            Assert.True(hero.Animator.GetBool("Swing"));
            Assert.Equal(swing.Find("CameraPoint"), follow.transform.parent);
            // Starting the gag sends an analytics hit whose label names the swing.
            Assert.Contains(Game.Find<GoogleAnalyticsV3>("GAv3_Bears").Hits, h => h.Action == "CharacterGagActivated" && h.Label.Contains("Swing"));

            // Entering the Swing state seats the hero on the swing.
            hero.Animator.Play("Swing");
            Assert.Equal(swing.Find("Seat"), hero.transform.parent);
            EngineHost.RunFor(0.6f);
            // The toy in the hero's hand moves to the swing's ToySlot when Idle plays, and the
            // hero moves to ExitPoint.
            var toy = hero.transform.Find("Hand").GetChild(0);
            hero.Animator.Play("Idle");
            Assert.Equal(swing.Find("ToySlot"), toy.parent);
            Assert.Equal(swing.Find("ExitPoint").position, hero.transform.position);
            Assert.Equal(hero.transform, follow.transform.parent);
            // Control comes back between 0.45 s and 0.55 s after the exit.
            EngineHost.RunFor(0.45f);
            Assert.False(hero.IsControlled);
            EngineHost.RunFor(0.1f);
            Assert.True(hero.IsControlled);
        }

        [Fact]
        public void TapWalksHeroAndHedgehogAnswersOnlyWhenHeroIsNear()
        {
            Game.Start();
            var hero = EndlessLandscape.Instance.ActiveHero;
            var hedgehog = Game.Find<AnimationOnClick>("Hedgehog");
            int touched = 0, clicked = 0;
            hero.Touched += () => touched++;
            hedgehog.Clicked += () => clicked++;

            // The first tap only walks the hero: Touched fires once, he starts moving, and the
            // hedgehog is not clicked.
            TapAt(hedgehog.transform.position);
            Assert.Equal(1, touched);
            Assert.True(hero.CurrentSpeed > 0);
            Assert.Equal(0, clicked);
            EngineHost.RunFor(1.5f);
            Assert.Equal(0, hero.CurrentSpeed);
            // After 1.5 s the hero has stopped at x -6.
            Assert.Equal(-6f, hero.transform.position.x, 3);

            // The same tap, now that the hero is near, clicks the hedgehog, sets its Clicked
            // parameter and plays "MarkerTap".
            TapAt(hedgehog.transform.position);
            Assert.Equal(1, clicked);
            Assert.True(hedgehog.GetComponent<Animator>().GetBool("Clicked"));
            Assert.Contains("MarkerTap", MasterAudio.Played);
        }

        [Fact]
        public void NestedZoneTakesOverAndOneGagRunsAtATime()
        {
            Game.Start();
            var hero = EndlessLandscape.Instance.ActiveHero;
            var swing = Game.Find<AnimationEvent>("Swing");
            WalkTo(hero, -23);
            EngineHost.RunFor(0.6f);
            // At x -23 the slide gag runs, and starting the swing while it runs leaves it running
            // and the swing without a hero.
            Assert.Equal("Slide", hero.CurrentAnimationEvent.AnimationName);
            swing.StartAnimationEvent();
            Assert.Equal("Slide", hero.CurrentAnimationEvent.AnimationName);
            Assert.Null(swing.AnimatedHero);

            // The slide left early ends the gag too, so the next test starts clean.
            EngineHost.RunFor(0.5f);
            hero.Animator.Play("Slide");
            hero.Animator.Play("Idle");
            // Playing Slide and then Idle ends the gag and clears the static flag.
            Assert.False(AnimationEvent.IsAnimationEventStarted);
        }

        [Fact]
        public void ACancelledGagStartsAgainAndGivesTheCameraBackAfterTwoCameraPoints()
        {
            Game.Start();
            var hero = EndlessLandscape.Instance.ActiveHero;
            var follow = Game.Find<FollowObject>("FollowObject");
            var swing = Game.Find<AnimationEvent>("Swing");
            swing.StartAnimationEvent();
            swing.CancelAnimationEvent();
            // Two frames after the cancel, no gag is marked as started, so it can start again.
            EngineHost.Step(2);
            Assert.False(AnimationEvent.IsAnimationEventStarted);

            // With two camera points the last is followed, and the hero again after the exit.
            var top = Scenes.Child(swing.gameObject, "TopCameraPoint", new Vector3(0, 3, 0)).transform;
            // The private animation list is read and replaced so the swing gets a second entry
            // whose camera point, TopCameraPoint, is 3 units up.
            var spared = EngineHost.GetField<SparedAnimation[]>(swing, "_sparedAnimations");
            EngineHost.SetField(swing, "_sparedAnimations", new[] { spared[0], new SparedAnimation { AnimationCameraPosition = top } });
            swing.StartAnimationEvent();
            EngineHost.RunFor(5f);
            Assert.True(hero.Animator.GetBool("Swing"));
            // With two camera points, the camera follows the last one.
            Assert.Equal(top, follow.transform.parent);
            hero.Animator.Play("Swing");
            EngineHost.RunFor(0.6f);
            hero.Animator.Play("Idle");
            // After the exit the camera follows the hero again, and 0.6 s later control is back.
            Assert.Equal(hero.transform, follow.transform.parent);
            EngineHost.RunFor(0.6f);
            Assert.True(hero.IsControlled);
        }

        private static void TapAt(Vector3 world)
        {
            Game.Tap(Camera.main.WorldToScreenPoint(world));
        }

        private static void WalkTo(PlayerControl hero, float x)
        {
            // Up to 15 taps, each at most 6 units from the hero, with 1.3 s of walking after each,
            // until he is within 0.01 of x.
            for (int i = 0; i < 15 && Mathf.Abs(hero.transform.position.x - x) > 0.01f; i++)
            {
                TapAt(hero.transform.position + Vector3.right * Mathf.Clamp(x - hero.transform.position.x, -6, 6));
                EngineHost.RunFor(1.3f);
            }
        }
    }
}
