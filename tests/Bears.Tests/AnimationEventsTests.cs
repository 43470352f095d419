/*
 * Checks the character animation events of the hero "Kesha" as the game runs them. A sound event
 * and a composite FX trail should start and stop at set times in the Run clip. The tests also
 * check that settings saved as XML come back on an instantiated copy, with mount points found
 * again by their names. Last, an FXContainer should restart an entry that is already playing
 * rather than spawn a second trail. Each test starts the game with Game.Start and drives time
 * through EngineHost.
 */
using System.IO;
using System.Linq;
using DarkTonic.MasterAudio;
using DRARITEC.Animation;
using DRARITEC.Audio;
using DRARITEC.Unity;
using UnityEngine;
using Xunit;

namespace Bears.Tests
{
    public class AnimationEventsTests
    {
        [Fact]
        public void RunningHeroPlaysItsSoundAndTrailAtTheirTimes()
        {
            Game.Start();
            var hero = GameObject.Find("Kesha");
            var animator = hero.GetComponentInChildren<Animator>();
            animator.Play("Run");
            // At 0.06 s into Run the sound has not begun. By 0.16 s it plays but the trail is not
            // yet spawned, so the two events fire at different times.
            EngineHost.RunFor(0.06f);
            Assert.False(Sound.KeshaRun.IsPlaying());

            EngineHost.RunFor(0.1f);
            Assert.True(Sound.KeshaRun.IsPlaying());
            Assert.Null(Trail(hero));

            EngineHost.RunFor(0.4f);
            var trail = Trail(hero);
            Assert.True(trail.activeSelf);
            Assert.Equal("Hand", trail.transform.parent.name);
            Assert.True(trail.GetComponentInChildren<ParticleSystem>().isPlaying);

            EngineHost.RunFor(0.4f);
            Assert.False(Sound.KeshaRun.IsPlaying());
            // This xUnit overload asserts that "KeshaRun" occurs exactly once in the played list,
            // so the sound never restarts within one run of the clip.
            Assert.Single(MasterAudio.Played, "KeshaRun");

            animator.Play("Idle");
            EngineHost.Step();
            // The trail is checked through the reference kept above, because Trail(hero) finds
            // only active components.
            Assert.False(trail.activeSelf);
        }

        [Fact]
        public void SavedSettingsAreRestoredOnAnotherCharacterByMountPointNames()
        {
            Game.Start();
            var hero = GameObject.Find("Kesha");
            var controller = hero.GetComponent<BaseAnimationController>();
            // Only the start time of the first event is changed, so the copy reading 0.3 proves
            // the settings came from the saved file and not from the prefab.
            controller.AnimationEvents[0].TimeToPlay = 0.3f;
            var dir = Path.Combine(EngineHost.PersistentDataPath, "CharControllers");
            AnimationXMLSerializer.SaveFile(dir, "Kesha", new CharacterAnimationControllerXmlProxy("Kesha", controller));
            // The XML just written is registered as an asset under the path the controller is
            // expected to load its saved settings from.
            EngineHost.RegisterAsset("SavedSettings/CharControllers/Kesha", new TextAsset(File.ReadAllText(Path.Combine(dir, "Kesha.xml"))));

            var copy = Object.Instantiate(hero);
            var events = copy.GetComponent<BaseAnimationController>().AnimationEvents;
            var sound = Assert.IsType<SoundAnimationEvent>(events[0]);
            // The stop time 0.9 is left as saved, and the target must be the copy itself, not the
            // original hero.
            Assert.Equal(new object[] { "Run", 0.3f, 0.9f, Sound.KeshaRun, copy },
                new object[] { sound.AnimationName, sound.TimeToPlay, sound.TimeToStop, sound.Sound, sound.TargetGameObject });
            var fx = Assert.IsType<CompositeFXEvent>(events[1]);
            Assert.Equal("RunTrail", fx.FXName);
            Assert.Same(copy.GetComponentInChildren<FXContainer>(), fx.FXContainer);
            Assert.Same(copy.transform.Find("Hand").gameObject, fx.GetMountPoint(0));
            Assert.Same(copy.transform.Find("Foot").gameObject, fx.GetMountPoint(1));
        }

        [Fact]
        public void ContainerRestartsAPlayingEntryAndTheTrailStretchesBetweenTheLastPlaysMounts()
        {
            Game.Start();
            var hero = GameObject.Find("Kesha");
            var container = hero.GetComponentInChildren<FXContainer>();
            GameObject hand = hero.transform.Find("Hand").gameObject, foot = hero.transform.Find("Foot").gameObject;
            container.Play("RunTrail", new[] { hand, foot });
            // The second call reverses the mounts, and the asserts below expect this last order:
            // foot at local x -0.5 and hand at +0.5.
            container.Play("RunTrail", new[] { foot, hand });
            // Moving the foot 3 units after playing, then stepping two frames, checks that the
            // trail follows its mounts frame by frame, not only at the start.
            foot.transform.position += new Vector3(3, 0, 0);
            EngineHost.Step(2);

            var trail = Trail(hero).transform;
            // Passing true counts inactive objects too, so a second instance could not hide here.
            Assert.Single(hero.GetComponentsInChildren<PrefabFX>(true));
            Assert.True(trail.GetComponentInChildren<ParticleSystem>().isPlaying);
            AssertNear(foot.transform.position, trail.TransformPoint(new Vector3(-0.5f, 0, 0)));
            AssertNear(hand.transform.position, trail.TransformPoint(new Vector3(0.5f, 0, 0)));

            container.Stop("RunTrail");
            Assert.False(trail.gameObject.activeSelf);

            // An entry added without a prefab yet counts one mount point.
            container.AddNewEntry();
            container.ContainerEntries.Last().EntryName = "Dust";
            Assert.Equal(1, container.GetMountPointsCount("Dust"));
        }

        private static GameObject Trail(GameObject hero)
        {
            var fx = hero.GetComponentInChildren<PrefabFX>();
            // GetComponentInChildren without includeInactive skips inactive objects, so a trail
            // that is still hidden gives null.
            return fx == null ? null : fx.gameObject;
        }

        private static void AssertNear(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual);
        }
    }
}
