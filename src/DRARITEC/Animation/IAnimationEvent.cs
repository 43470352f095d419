namespace DRARITEC.Animation
{
    /// <summary>
    /// Something a BaseAnimationController runs while its animator is in the state named
    /// AnimationName: Enter on entering it, Play at TimeToPlay, Stop at TimeToStop (-1 = never) and
    /// Leave on leaving it. Times are normalized state times.
    /// </summary>
    public interface IAnimationEvent
    {
        string AnimationName { get; set; }

        float TimeToPlay { get; set; }

        float TimeToStop { get; set; }

        void Enter();

        void Play();

        void Stop();

        void Leave();
    }
}
