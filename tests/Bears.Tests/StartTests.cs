/*
 * Boots the game once and checks the first-run flag, the Map scene, the Map screenview hit, store
 * initialisation and touch input. It then restarts to see that FirstRun turns false.
 */
using System.Linq;
using DRARITEC.Bears;
using DRARITEC.IAP;
using DRARITEC.UserInput;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Bears.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartLoadsTheMapAndWiresInputStatisticsAndStore()
        {
            Game.Start();

            Assert.True(GameMain.FirstRun);
            Assert.Equal("Map", SceneManager.GetActiveScene().name);
            var hits = Game.Find<GoogleAnalyticsV3>("GAv3_Bears").Hits;
            Assert.Contains(hits, h => h.Type == "screenview" && h.Label == "Map");
            Assert.True(IAPManager.Instance.Inited);

            var input = Game.Resolve<IInputController>();
            // A touch is flagged as first-frame only on the step right after it goes down. After
            // release, two steps pass before the touch list is empty.
            EngineHost.TouchDown(new Vector2(100, 200));
            EngineHost.Step();
            var touch = input.Touches.Single();
            Assert.True(touch.TouchFirstFrame);
            Assert.Equal(new Vector2(100, 200), touch.Position);
            EngineHost.Step();
            Assert.False(input.Touches.Single().TouchFirstFrame);
            EngineHost.TouchUp();
            EngineHost.Step(2);
            Assert.Empty(input.Touches);

            Game.Restart();
            Assert.False(GameMain.FirstRun);
        }
    }
}
