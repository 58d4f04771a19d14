// Plain stand-in for the Spine skeleton renderer: its animation state and the event the game listens to; draws nothing and raises no events of its own.

namespace Spine
{
    public class EventData
    {
        public string Name { get; }
    }

    public class Event
    {
        public EventData Data { get; }
    }

    public class AnimationState
    {
        public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
        public event EventDelegate Event;
    }

    public class Skeleton
    {
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        // Made on first use, never copied to clones (as in Unity).
        [System.NonSerialized] AnimationState animationState;
        public AnimationState state => animationState ??= new AnimationState();
    }
}
