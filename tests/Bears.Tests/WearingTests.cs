/*
 * Plays the Wearing minigame through its clothing pieces and fastening windows. EnterWearing
 * starts the game, collects every logged error or exception, loads the scene and lets it settle.
 * Both tests end by requiring that list to be empty. Drag simulates a finger dropping a piece onto
 * a named place, Piece finds a spawned piece by name, and Complete reads the active state of its
 * Complete child.
 */
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using DRARITEC.Bears;
using UnityEngine;
using Xunit;

namespace Bears.Tests
{
    public class WearingTests
    {
        [Fact]
        public void ZippedJeansAndSandalsDressTheHero()
        {
            var errors = EnterWearing();
            var game = Game.FindObject<WearingMinigame>();
            var jeans = Piece("Jeans");
            Drag(jeans, "Legs");
            Assert.True(jeans.IsPlaced);
            Assert.Contains("ClothesBarHid", MasterAudio.Played);

            var zipper = Game.FindObject<ZipperWnd>();
            // The zipper window's sprite is expected to take this exact colour.
            Assert.Equal(new Color(0.2f, 0.3f, 0.8f), zipper.GetComponentInChildren<UISprite>().color);
            EngineHost.RunFor(1.2f);
            var slider = zipper.GetComponentInChildren<UISlider>();
            slider.value = 1f;
            EngineHost.Step();
            // Once the slider has reached 1, it cannot be pulled back below 0.9, so setting 0.5
            // reads back as 0.9.
            slider.value = 0.5f;
            Assert.Equal(0.9f, slider.value);
            Assert.Contains("ZipperFasten", MasterAudio.Played);
            // Once zipped, the hint hand must be gone.
            Assert.Null(zipper.transform.Find("Hand"));
            Assert.True(Complete(jeans));
            // Two seconds let the zipper window close. The minigame is still not done until the
            // sandals are placed too.
            EngineHost.RunFor(2f);
            Assert.Null(Game.FindObject<ZipperWnd>());
            Assert.False(game.IsDone);

            Drag(Piece("Sandals"), "Feet");
            Assert.True(game.IsDone);
            Assert.Contains("EndFasten", MasterAudio.Played);
            Assert.Empty(errors);
        }

        [Fact]
        public void BootsLacersComeInOrderAndTheStrapAndWindowCompleteOnlyWhenAllIsDone()
        {
            var errors = EnterWearing();
            Drag(Piece("Jeans"), "Legs");
            EngineHost.RunFor(0.6f);
            var boots = Piece("Boots");
            Drag(boots, "Feet");
            var combo = Game.FindObject<ComboWnd>();
            EngineHost.RunFor(1.2f);

            var lacing = combo.GetComponentInChildren<LacingWnd>();
            var lacers = lacing.GetComponentsInChildren<UISlider>(true);
            // Half-pulling the first lacer must not reveal the next one.
            lacers[0].value = 0.5f;
            Assert.False(lacers[1].gameObject.activeSelf);
            // Each lacer, pulled fully, hides its thumb and reveals only the next one, in order up
            // to the third. After that the lace end appears.
            for (int i = 0; i < 3; i++)
            {
                Assert.True(lacers[i].gameObject.activeSelf);
                Assert.False(i < 2 && lacers[i + 1].gameObject.activeSelf);
                lacers[i].value = 1f;
                Assert.False(lacers[i].thumb.gameObject.activeSelf);
            }
            Assert.True(lacing.transform.Find("LaceEnd").gameObject.activeSelf);
            Assert.Contains("LaceFasten", MasterAudio.Played);

            var hooks = combo.GetComponentInChildren<ButtonsWnd>().GetComponentsInChildren<UISlider>();
            // The two hooks are linked: pulling the first to 0.6 moves the second to 0.3, while
            // the second's collider stays off.
            hooks[0].value = 0.6f;
            Assert.Equal(0.3f, hooks[1].value);
            Assert.False(hooks[1].GetComponentInChildren<BoxCollider>().enabled);
            // Once the first hook reaches 1, it locks there and loses its collider, and the second
            // becomes draggable. The boots are not complete until the second is fastened too.
            hooks[0].value = 1f;
            hooks[0].value = 0.3f;
            EngineHost.Step();
            Assert.Equal(1f, hooks[0].value);
            Assert.False(hooks[0].GetComponentInChildren<BoxCollider>().enabled);
            Assert.True(hooks[1].GetComponentInChildren<BoxCollider>().enabled);
            Assert.Contains("VelcroFasten", MasterAudio.Played);
            Assert.False(Complete(boots));

            hooks[1].value = 1f;
            EngineHost.Step();
            Assert.True(Complete(boots));
            Assert.Empty(errors);
        }

        private static List<string> EnterWearing()
        {
            Game.Start();
            var errors = new List<string>();
            // The listener is added before the scene loads, so errors raised during loading are
            // caught as well.
            Application.logMessageReceived += (m, st, t) => { if (t == LogType.Exception || t == LogType.Error) errors.Add(m); };
            EngineHost.LoadScene("Wearing");
            EngineHost.RunFor(0.6f);
            return errors;
        }

        private static PlacableObject Piece(string name)
        {
            return Object.FindObjectsOfType<PlacableObject>().Single(p => p.name == name + "(Clone)");
        }

        private static bool Complete(PlacableObject piece)
        {
            return piece.transform.Find("Complete").gameObject.activeSelf;
        }

        /// <summary>A finger drags the piece onto the named place.</summary>
        private static void Drag(PlacableObject piece, string place)
        {
            EngineHost.TouchDown(new Vector2(100, 100));
            EngineHost.Step();
            // The touch is put down before the drag starts. hoveredObject is set to the named
            // place so that OnDragEnd sees it under the finger.
            piece.SendMessage("OnDragStart");
            UICamera.hoveredObject = GameObject.Find(place);
            piece.SendMessage("OnDrag", new Vector2(10, 0));
            piece.SendMessage("OnDragEnd");
            EngineHost.TouchUp();
            EngineHost.Step(2);
        }
    }
}
