using DRARITEC.State;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Bears
{
    /// <summary>
    /// State of one clay sculpture, read from the saved GameState flag of the sculpture it names
    /// ("Owl", "Horse", "Totem" or "Rocket").
    /// </summary>
    public class OwlState : SceneObject
    {
        [SerializeField]
        private string _clayName = "Owl";

        [Dependency]
        public IStateSerializer StateSerializer { get; set; }

        public bool IsDestroyed
        {
            get
            {
                var state = StateSerializer.Load();
                switch (_clayName)
                {
                    case "Horse":
                        return state.IsClayHorseDestroyed;
                    case "Totem":
                        return state.IsClayTotemDestroyed;
                    case "Rocket":
                        return state.IsClayRocketDestroyed;
                    default:
                        return state.IsClayOwlDestroyed;
                }
            }
        }
    }
}
