using System.Linq;
using DRARITEC.UI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Bears.Tests
{
    /// <summary>Starts the game through the example's host part and plays it as a player would.</summary>
    public static class Game
    {
        public static void Start()
        {
            EngineHost.Reset();
            Scenes.Register();
            Launch();
        }

        /// <summary>Quits and launches again: what the device keeps stays.</summary>
        public static void Restart()
        {
            EngineHost.Restart();
            Launch();
        }

        private static void Launch()
        {
            EngineHost.LoadScene("Start");
            EngineHost.RunFor(1f);
        }

        public static T Resolve<T>()
        {
            return SceneObjectBuilder.Current.Resolve<T>();
        }

        public static T Find<T>(string name) where T : Component
        {
            return GameObject.Find(name).GetComponent<T>();
        }

        public static T FindObject<T>() where T : Object
        {
            return Object.FindObjectOfType<T>();
        }

        public static void Click(GameObject button)
        {
            button.SendMessage("OnClick");
            EngineHost.Step();
        }

        public static void Click(Component owner, string button)
        {
            Click(owner.GetComponentsInChildren<Transform>(true).First(t => t.name == button).gameObject);
        }

        /// <summary>The adult reads "a × b = ?" and clicks the button showing the product (or another one).</summary>
        public static void AnswerGate(bool right)
        {
            var gate = FindObject<ParentControlPopup>();
            var q = gate.GetComponentsInChildren<UILabel>().First(l => l.name == "Question").text.Split(' ');
            var product = (int.Parse(q[0]) * int.Parse(q[2])).ToString();
            Click(gate.GetComponentsInChildren<UIButton>()
                .First(b => b.name.StartsWith("Answer") && (b.GetComponentInChildren<UILabel>().text == product) == right).gameObject);
        }

        /// <summary>A finger put down at a screen point for a frame, then lifted.</summary>
        public static void Tap(Vector2 screen)
        {
            EngineHost.TouchDown(screen);
            EngineHost.Step();
            EngineHost.TouchUp();
            EngineHost.Step(2);
        }
    }
}
