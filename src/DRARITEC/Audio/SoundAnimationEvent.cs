/*
 * Adapts a Sound to the IAnimationEvent calls Enter, Play, Stop and Leave, playing or stopping it
 * on a target GameObject's transform. Play and Stop check IsPlaying first, so repeated calls
 * neither restart nor double-stop the sound, while Leave stops without checking. Enter does
 * nothing.
 */
using System;
using UnityEngine;
using DRARITEC.Animation;

namespace DRARITEC.Audio
{
    public class SoundAnimationEvent : IAnimationEvent
    {
        [SerializeField]
        private GameObject _targetGameObject;
        [SerializeField]
        private Sound _sound = Sound.None;
        [SerializeField]
        private float _timeToPlay = 1.0f;
        /// <summary>
        /// Defaults to -1; this class only stores TimeToPlay, TimeToStop and AnimationName and
        /// exposes them through properties, never reading them itself.
        /// </summary>
        [SerializeField]
        private float _timeToStop = -1.0f;        
        [SerializeField]
        private string _animationName = String.Empty;
 
        public Sound Sound
        {
            get
            {
                return _sound;
            }
            set
            {
                _sound = value;
            }
        }

        public float TimeToPlay
        {
            get
            {
                return _timeToPlay;
            }
            set
            {
                _timeToPlay = value;
            }
        }
        
        public float TimeToStop
        {
            get
            {
                return _timeToStop;
            }
            set
            {
                _timeToStop = value;
            }
        }

        public string AnimationName
        {
            get
            {
                return _animationName;
            }
            set
            {
                _animationName = value;
            }
        }

        public GameObject TargetGameObject
        {
            get
            {
                return _targetGameObject;
            }
            set
            {
                _targetGameObject = value;
            }
        }

        public void Enter()
        {
        }
        
        /// <summary>
        /// TargetGameObject must be assigned before Play, Stop or Leave, since each passes its
        /// transform to the Sound.
        /// </summary>
        public void Play()
        {
            if (!_sound.IsPlaying())
            {
                _sound.Play(TargetGameObject.transform);
            }
        }
        
        public void Stop()
        {
            if (_sound.IsPlaying())
            {
                _sound.Stop(TargetGameObject.transform);
            }
        }

        public void Leave()
        {
            _sound.Stop(TargetGameObject.transform);
        }
    }
}
