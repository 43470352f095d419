/*
 * Spawns one copy of the assigned sound controller prefab in Awake, after the base scene-object
 * Awake; Start does nothing.
 */
using DarkTonic.MasterAudio;
using DRARITEC.UI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Audio
{
    public class SoundController : SceneObject
    {
        [SerializeField] private GameObject _soundControllerPrefab;

        public override void Awake()
        {
            base.Awake();
            Instantiate(_soundControllerPrefab);
        }

        public void Start()
        {
            
        }
    }
}
