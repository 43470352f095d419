/*
 * Drives the Constructor puzzle the way a player would: each test starts the game again, enters
 * the puzzle through Enter, moves pieces with Drag and advances simulated time with
 * EngineHost.RunFor before checking pieces, outlines, the result window and the sound names in
 * MasterAudio.Played. Drag works only if its steps stay in order: touch down, one frame, the drag
 * messages, one frame, set the hovered object, OnDragEnd, then touch up. Most checks follow a
 * short RunFor so the animations that snap or return a piece have time to finish.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using DRARITEC.Bears;
using DRARITEC.UI;
using UnityEngine;
using Xunit;

namespace Bears.Tests
{
    public class ConstructorTests
    {
        [Fact]
        public void EachPieceDraggedOntoItsOutlineFinishesThePuzzle()
        {
            Game.Start();
            var puzzle = Enter();
            // Pieces that start already placed are left out, so this level must offer exactly two
            // pieces to drag.
            var pieces = puzzle.PlacableObjects.Where(p => !p.IsPlaced).ToArray();
            Assert.Equal(2, pieces.Length);
            foreach (var piece in pieces)
            {
                var outline = puzzle.GetPlaceHolder(piece.Id);
                Drag(piece, outline);
                // Half a second lets the snap onto the outline finish before the positions are
                // compared.
                EngineHost.RunFor(0.5f);
                Assert.True(piece.IsPlaced);
                // A placed piece hides the UISprite of its own outline.
                Assert.False(outline.GetComponent<UISprite>().enabled);
                Assert.Equal(outline.transform.position, piece.transform.position);
            }
            Assert.True(puzzle.IsDone);
            // One "PieceIncert" sound plays for each of the two placed pieces.
            Assert.Equal(2, MasterAudio.Played.Count(s => s == "PieceIncert"));

            EngineHost.RunFor(2f);
            var result = puzzle.GetComponentInChildren<ConstructorResultWnd>();
            Assert.Equal(LayerMask.NameToLayer("UI"), result.gameObject.layer);
            var loader = puzzle.GetComponentInParent<LevelLoader>();
            var device = loader.MinigameItems[loader.CurrentMinigameIndex].SpriteName;
            // The Device sprite is the current item's sprite name plus "_Complete", so a
            // "Constructor_Ship" item gives "Constructor_Ship_Complete".
            Assert.Equal(device + "_Complete", result.transform.Find("Device").GetComponent<UISprite>().spriteName);
            Assert.Contains("Victory", MasterAudio.Played);

            // The next puzzle, swapped in within the frame, takes the player's pieces too.
            Game.Click(result, "NextButton");
            // The search includes inactive objects, because the next Constructor is looked up
            // right after the click.
            var next = loader.GetComponentInChildren<Constructor>(true).PlacableObjects.First(p => !p.IsPlaced);
            Drag(next, next.CorrespondingPlaceHolders[0]);
            Assert.True(next.IsPlaced);
            // Three drags so far, two on the first puzzle and one here, give three "PieceGet"
            // sounds.
            Assert.Equal(3, MasterAudio.Played.Count(s => s == "PieceGet"));
        }

        [Fact]
        public void WrongDropsReturnThePieceAndTheThirdHighlightsItsOutline()
        {
            Game.Start();
            var puzzle = Enter();
            var piece = puzzle.PlacableObjects.First(p => !p.IsPlaced);
            var home = piece.transform.localPosition;
            var outline = puzzle.GetPlaceHolder(piece.Id).GetComponent<UISprite>();
            // The wrong target is the first outline whose Id differs from the piece's.
            var wrong = puzzle.PlaceHolders.First(h => h.Id != piece.Id);
            for (int i = 0; i < 3; i++)
            {
                // The right outline stays at depth 0 through the first two wrong drops and reaches
                // depth 10 only after the third.
                Assert.Equal(0, outline.depth);
                Drag(piece, wrong);
                EngineHost.RunFor(0.5f);
                Assert.False(piece.IsPlaced);
                // Each wrong drop returns the piece to the local position it started from.
                Assert.Equal(home, piece.transform.localPosition);
            }
            Assert.Equal(10, outline.depth);
            Assert.Equal(3, MasterAudio.Played.Count(s => s == "PieceLose"));

            // A drag whose touch ends with no release drops the piece on nothing.
            var sprite = piece.GetComponentInChildren<UISprite>();
            // The sprite's depth is saved here so the test can check it is the same once the piece
            // has returned.
            var depth = sprite.depth;
            EngineHost.TouchDown(Vector2.zero);
            EngineHost.Step();
            piece.gameObject.SendMessage("OnDragStart");
            // There is no OnDragEnd and no hovered object here, so the touch ending alone has to
            // end the drag.
            piece.gameObject.SendMessage("OnDrag", new Vector2(100, 0));
            EngineHost.Step();
            EngineHost.TouchUp();
            EngineHost.RunFor(0.5f);
            Assert.Equal(home, piece.transform.localPosition);
            Assert.Equal(depth, sprite.depth);
        }

        [Fact]
        public void ADragCancelsTheTutorialsDemo()
        {
            Game.Start();
            var puzzle = Enter();
            var free = puzzle.PlacableObjects.Where(p => !p.IsPlaced).ToArray();
            // After 8 s without input the tutorial demo places one of the two free pieces, and
            // Single requires that exactly one is placed.
            EngineHost.RunFor(8f);
            var demo = free.Single(p => p.IsPlaced);
            var other = free.Single(p => !p.IsPlaced);

            // Dragging the other piece cancels the demo: its piece is taken off again and its
            // outline shows.
            Drag(other, puzzle.GetPlaceHolder(other.Id));
            Assert.False(demo.IsPlaced);
            Assert.True(puzzle.GetPlaceHolder(demo.Id).GetComponent<UISprite>().enabled);
            Assert.False(puzzle.IsDone);

            Drag(demo, puzzle.GetPlaceHolder(demo.Id));
            // Only after the player places the demo piece too does the puzzle count as done.
            EngineHost.RunFor(4f);
            Assert.True(demo.IsPlaced);
            Assert.True(puzzle.IsDone);
        }

        /// <summary>
        /// Taps the map's Constructor button, presses Play in the popup and waits 1.5 s for the
        /// puzzle to load.
        /// </summary>
        private static Constructor Enter()
        {
            Game.Click(GameObject.Find("Constructor").transform, "Button");
            Game.Click(Game.FindObject<EnterMiniGamePopup>(), "PlayButton");
            EngineHost.RunFor(1.5f);
            return Game.FindObject<Constructor>();
        }

        /// <summary>The player's finger drags the piece over the outline and lets go.</summary>
        private static void Drag(PlacableObject piece, PlaceHolder onto)
        {
            EngineHost.TouchDown(Vector2.zero);
            EngineHost.Step();
            piece.gameObject.SendMessage("OnDragStart");
            // The drag offset is the outline's position minus the piece's position, and the
            // Vector2 cast drops z.
            piece.gameObject.SendMessage("OnDrag", (Vector2)(onto.transform.position - piece.transform.position));
            EngineHost.Step();
            // The hovered object is set before OnDragEnd so the drop lands on the outline.
            UICamera.hoveredObject = onto.gameObject;
            piece.gameObject.SendMessage("OnDragEnd");
            EngineHost.TouchUp();
            // Two frames after the release let the placement or the return begin.
            EngineHost.Step(2);
        }
    }
}
