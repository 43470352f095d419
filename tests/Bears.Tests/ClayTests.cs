/*
 * Plays the clay minigame. The player pushes clay onto a required shape, then drags details into
 * their slots. After the result a photo can be saved, and then the next figure loads. EnterPlastic
 * brings in a paid player through the purchase restore flow and waits for the minigame. Push drags
 * the finger in short steps, and Texture looks up a named UITexture under the minigame.
 */
using System.IO;
using System.Linq;
using DarkTonic.MasterAudio;
using DRARITEC.Bears;
using DRARITEC.UI;
using UnityEngine;
using Xunit;

namespace Bears.Tests
{
    public class ClayTests
    {
        // The clay lies left of the screen's centre, the required shape to the right.
        private static readonly Vector2 Clay = new Vector2(237, 359), Shape = new Vector2(737, 359);

        [Fact]
        public void ClayOverTheShapeThenDetailsEndTheGameAndThePhotoIsSaved()
        {
            var clay = EnterPlastic();
            // The three seconds let the shape appear first, as the second test shows it is hidden
            // until then.
            EngineHost.RunFor(3);
            // The ring's mesh lies in its own space: its first vertex is R right of its centre.
            var ring = clay.GetComponentInChildren<MassMeshNoJoint>().GetComponent<MeshFilter>().mesh;
            Assert.True((ring.vertices[0] - new Vector3(100, 0, 0)).magnitude < 1e-3f);
            Push(Clay, Shape);
            var slots = clay.GetComponentsInChildren<PlaceHolder>();
            Assert.All(slots, s => Assert.True(s.GetComponent<UISprite>().enabled));
            Assert.Contains("PlastDone", MasterAudio.Played);
            // Exactly one of the six textures has depth 0. Its matching shadow must show the same
            // picture as CompleteForm.
            var top = Enumerable.Range(0, 6).Single(i => Texture(clay, "Texture" + i).depth == 0);
            Assert.Same(Texture(clay, "Shadow" + top).mainTexture, Texture(clay, "CompleteForm").mainTexture);
            Assert.False(clay.IsDone);

            foreach (var detail in clay.GetComponentsInChildren<PlacableObject>())
            {
                EngineHost.TouchDown(new Vector2(512, 134));
                EngineHost.Step();
                detail.SendMessage("OnDragStart");
                detail.SendMessage("OnDrag", new Vector2(0, 100));
                EngineHost.Step();
                // The drop target is set by hand to the slot whose Id matches the detail, as NGUI
                // would set it under the finger.
                UICamera.hoveredObject = slots.Single(s => s.Id == detail.Id).gameObject;
                detail.SendMessage("OnDragEnd");
                EngineHost.TouchUp();
                EngineHost.Step(2);
            }
            EngineHost.RunFor(1.2f);
            Assert.True(clay.IsDone);
            // CompleteForm must have faded fully in within 1.2 s after the last detail.
            Assert.Equal(1f, Texture(clay, "CompleteForm").alpha);

            EngineHost.RunFor(2);
            // Analytics label the photo with the prefab name, so " (Clone)" is removed, e.g.
            // "PlasticOwl(Clone)" becomes "PlasticOwl".
            var name = clay.name.Replace("(Clone)", "");
            Game.Click(clay.GetComponentInChildren<MinigameResultWnd>(), "SavePhotoButton");
            Assert.Single(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Gallery"), "*.png"));
            Assert.Contains(Game.Find<GoogleAnalyticsV3>("GAv3_Bears").Hits, h => h.Action == "SavePhoto" && h.Label == "Minigame=" + name);

            EngineHost.RunFor(2);
            // The == operator is overloaded on Unity objects, so a destroyed minigame compares
            // equal to null even though the reference is kept.
            Assert.True(clay == null);
            Assert.NotNull(Game.FindObject<PlasticMinigame>());
        }

        [Fact]
        public void DepthsStayUniqueMassesLockWhileSelectingAndTheShapeWaitsThreeSeconds()
        {
            var clay = EnterPlastic();
            var depths = Enumerable.Range(0, 6).Select(i => Texture(clay, "Texture" + i).depth).ToArray();
            // The six textures get the depths -5 to 0, each once. Every shadow lies 6 above its
            // texture, so the shadows take 1 to 6, above all the textures.
            Assert.Equal(new[] { -5, -4, -3, -2, -1, 0 }, depths.OrderBy(d => d));
            Assert.All(Enumerable.Range(0, 6), i => Assert.Equal(depths[i] + 6, Texture(clay, "Shadow" + i).depth));

            var level = Game.FindObject<PlasticLevelLoader>();
            Game.Click(level, "SelectButton");
            Push(Clay, Shape);
            var mass = clay.GetComponentInChildren<Mass>();
            // While the selection window is open, the push must leave every piece of the mass left
            // of x = 0.
            Assert.All(mass._stuff, e => Assert.True(e.transform.position.x < 0));

            Game.Click(level.SelectShapeWnd, "CloseButton");
            Push(Clay, Shape);
            // Once the window is closed the same push moves every piece past x = 100, but the
            // slots stay hidden until the three seconds are up.
            Assert.All(mass._stuff, e => Assert.True(e.transform.position.x > 100));
            Assert.False(clay.GetComponentInChildren<PlaceHolder>().GetComponent<UISprite>().enabled);
            EngineHost.RunFor(3);
            Assert.True(clay.GetComponentInChildren<PlaceHolder>().GetComponent<UISprite>().enabled);
        }

        [Fact]
        public void AnItemTappedInTheSelectionWindowShowsThatFigure()
        {
            var clay = EnterPlastic();
            var level = Game.FindObject<PlasticLevelLoader>();
            Game.Click(level, "SelectButton");
            EngineHost.RunFor(0.5f);
            // Picks the first of the three figures that is not the one loaded, so the choice
            // always changes the figure.
            var other = new[] { "PlasticOwl", "PlasticHorse", "PlasticRocket" }.First(n => clay.name != n + "(Clone)");
            Game.Click(level.SelectShapeWnd.GetComponentInChildren<UIGrid>().transform.Find(other).gameObject);
            EngineHost.Step();
            Assert.Equal(other + "(Clone)", Game.FindObject<PlasticMinigame>().name);
        }

        private static PlasticMinigame EnterPlastic()
        {
            Game.Start();
            // A parent who has paid restores the purchase, then enters from the map.
            AppStore.MarkPaid("com.fenbemex.bebebearsfree.allminigame");
            var entry = Game.Find<MinigameEnterPoint>("Plastic");
            Game.Click(entry, "Button");
            var purchase = Game.FindObject<PurchasePopup>();
            Game.Click(purchase, "RestoreButton");
            Game.Click(purchase, "CloseButton");
            Game.Click(entry, "Button");
            Game.Click(Game.FindObject<EnterMiniGamePopup>(), "PlayButton");
            // The loop waits up to 500 frames for the minigame to load. One more step then lets it
            // run its first frame.
            for (int i = 0; i < 500 && Game.FindObject<PlasticMinigame>() == null; i++)
            {
                EngineHost.Step();
            }
            EngineHost.Step();
            return Game.FindObject<PlasticMinigame>();
        }

        private static UITexture Texture(PlasticMinigame clay, string name)
        {
            return clay.GetComponentsInChildren<UITexture>().Single(t => t.name == name);
        }

        // A finger drags in steps shorter than a manipulator's reach.
        private static void Push(Vector2 from, Vector2 to)
        {
            EngineHost.TouchDown(from);
            EngineHost.Step();
            // Twenty steps over the 500 px from Clay to Shape move the finger 25 px per frame.
            for (int i = 1; i <= 20; i++)
            {
                EngineHost.TouchMove(Vector2.Lerp(from, to, i / 20f));
                EngineHost.Step();
            }
            EngineHost.TouchUp();
            EngineHost.Step(2);
        }
    }
}
