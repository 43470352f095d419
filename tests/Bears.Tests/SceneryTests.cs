/*
 * Checks map scenery components by building them in a running game and stepping frames.
 * EngineHost.Build creates objects inside the engine, and SetField fills their private fields
 * before they start. WalkTo moves the hero by tapping the screen. The tests cover the repeating
 * background, a bush that swaps to a transparent material near the camera, UV animation with
 * render queue, particle clean-up timing, and a tween set from a panel's anchors.
 */
using System.Linq;
using System.Reflection;
using DRARITEC.Bears;
using DRARITEC.Crafties;
using DRARITEC.Crafties.ArtTools;
using DRARITEC.Particles;
using DRARITEC.UI;
using UnityEngine;
using WELDAZO.FX;
using Xunit;

namespace Bears.Tests
{
    public class SceneryTests
    {
        [Fact]
        public void BackgroundStaysUnderTheHeroWalkingThreeTilesRight()
        {
            Game.Start();
            var hero = EndlessLandscape.Instance.ActiveHero;
            var background = Game.FindObject<MapBackground>();
            // After walking to x = 30, the two tiles must cover 25 to 35 once five units are
            // allowed at each outer edge, so the background followed the hero.
            WalkTo(hero, 30);

            var tiles = background.GetComponentsInChildren<BackgroundTile>().Select(t => t.transform).ToList();
            Assert.Equal(2, tiles.Count);
            Assert.True(tiles.Min(t => t.position.x) - 5 <= 25 && tiles.Max(t => t.position.x) + 5 >= 35);

            // The sky colour is expected to reach the tiles' material; the second tile is checked.
            background.SetSkyColor(Color.red);
            Assert.Equal(Color.red, tiles[1].Find("Sky").GetComponent<MeshRenderer>().sharedMaterial.color);
        }

        [Fact]
        public void BushFadesOutWhileTheCameraIsNearAndBackWhenItLeaves()
        {
            Game.Start();
            var hero = EndlessLandscape.Instance.ActiveHero;
            var bush = Game.Find<MeshRenderer>("Bush");
            var opaque = bush.sharedMaterial;
            WalkTo(hero, 4);
            // Near the camera, the bush swaps to its transparent material and fades _Alpha to
            // about zero.
            Assert.Equal("BushTransparent", bush.sharedMaterial.name);
            Assert.True(bush.sharedMaterial.GetFloat("_Alpha") <= 0.001f);

            // A second bush with the same transparent material fades back in on its own.
            GameObject other = null;
            // The second bush gets the first one's transparent material. After it moves 20 units
            // away, the first bush's alpha is checked and must still be near zero.
            EngineHost.Build(() => other = Scenes.Bush("OtherBush", bush.transform.position,
                EngineHost.GetField<Material>(bush.GetComponent<FadableObject>(), "_transparentMaterial")));
            EngineHost.RunFor(0.5f);
            other.transform.position += new Vector3(20, 0, 0);
            EngineHost.RunFor(0.5f);
            Assert.True(bush.sharedMaterial.GetFloat("_Alpha") <= 0.001f);

            WalkTo(hero, 0);
            // Back at x = 0, the bush must get back the very same opaque material object, not a
            // copy.
            Assert.Same(opaque, bush.sharedMaterial);
        }

        [Fact]
        public void UvAnimationPicksTheCellOfItsNodeAndRenderOrderShiftsTheQueue()
        {
            Game.Start();
            Transform node = null;
            MeshRenderer renderer = null;
            EngineHost.Build(() =>
            {
                var go = new GameObject("Water");
                renderer = go.AddComponent<MeshRenderer>();
                renderer.sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
                node = Scenes.Child(go, "Node").transform;
                // After the first step, the node is moved slightly left. It is expected to select
                // the cell at offset (0.25, 0.25) with scale 0.25, so one cell is a quarter of the
                // texture each way.
                EngineHost.SetField(go.AddComponent<UVAnimation>(), "_animatedNode", node);
                // IndexShift 5 on top of the shader's default Geometry queue of 2000 gives the
                // expected 2005.
                go.AddComponent<RenderOrder>().IndexShift = 5;
            });
            EngineHost.Step();
            node.localPosition = new Vector3(-0.05f, 0, 0);
            EngineHost.Step();

            Assert.Equal(new Vector2(0.25f, 0.25f), renderer.material.mainTextureOffset);
            Assert.Equal(new Vector2(0.25f, 0.25f), renderer.material.GetTextureScale("_MainTex"));
            Assert.Equal(2005, renderer.material.renderQueue);
        }

        [Fact]
        public void ParticleObjectsAreDestroyedInTime()
        {
            Game.Start();
            ParticleSystem soft = null, auto = null;
            EngineHost.Build(() =>
            {
                soft = new GameObject("Snow").AddComponent<ParticleSystem>();
                soft.maxParticles = 100;
                EngineHost.SetField(soft.gameObject.AddComponent<SoftHideParticles>(), "_timeLife", 1f);
                auto = new GameObject("Splash").AddComponent<ParticleSystem>();
                auto.startDelay = 0.5f;
                auto.duration = 1f;
                auto.gameObject.AddComponent<AutoDestroyParticles>();
            });
            // At 1.1 s the soft-hide system, with a one-second life, has begun cutting its
            // particle cap below 100 but still exists; by 1.4 s it is gone. The splash lives for
            // its 0.5 s delay plus 1 s duration, so it goes between 1.4 and 1.6 s.
            EngineHost.RunFor(1.1f);
            Assert.True(soft != null && soft.maxParticles < 100 && auto != null);
            EngineHost.RunFor(0.3f);
            Assert.True(soft == null && auto != null);
            EngineHost.RunFor(0.2f);
            Assert.True(auto == null);
        }

        [Fact]
        public void LeftPanelTweensInFromOutsideItsAnchor()
        {
            Game.Start();
            UIWidget panel = null;
            EngineHost.Build(() =>
            {
                var screen = new GameObject("Screen").AddComponent<UIWidget>();
                screen.width = 1024;
                screen.height = 768;
                panel = Scenes.Child(screen.gameObject, "Panel").AddComponent<UIWidget>();
                panel.width = 200;
                panel.leftAnchor.target = panel.rightAnchor.target = screen.transform;
                // Both anchors target the 1024 by 768 screen widget, and the right anchor is set
                // relative 0.
                panel.rightAnchor.relative = 0;
                panel.gameObject.AddComponent<TweenPosition>().enabled = false;
                var auto = panel.gameObject.AddComponent<AutoSetTweenPosition>();
                var side = typeof(AutoSetTweenPosition).GetNestedType("LocationState", BindingFlags.NonPublic);
                // The private nested enum is set by reflection, so the panel is treated as placed
                // on the Left side.
                EngineHost.SetField(auto, "_locationState", System.Enum.Parse(side, "Left"));
            });
            EngineHost.Step();

            var tween = panel.GetComponent<TweenPosition>();
            // from lies exactly one panel width, 200, to the left of to, and the panel is moved to
            // from before tweening.
            Assert.Equal(new Vector3(-612, 0, 0), tween.from);
            Assert.Equal(new Vector3(-412, 0, 0), tween.to);
            Assert.Equal(tween.from, panel.transform.localPosition);
        }

        private static void WalkTo(PlayerControl hero, float x)
        {
            while (Mathf.Abs(hero.transform.position.x - x) > 0.01f)
            {
                // Each tap targets at most six units away, and 1.3 s of frames lets the hero walk
                // there. The loop ends once the hero is within 0.01 units of x.
                var target = hero.transform.position + Vector3.right * Mathf.Clamp(x - hero.transform.position.x, -6, 6);
                Game.Tap(Camera.main.WorldToScreenPoint(target));
                EngineHost.RunFor(1.3f);
            }
        }
    }
}
