// Plain stand-in for the Spine skeleton renderer: keeps the animations and flips that are set; draws nothing and raises no events of its own.
using System.Collections.Generic;

namespace Spine
{
    public class EventData
    {
        public EventData(string name) { Name = name; }
        public string Name { get; }
    }

    public class Event
    {
        public Event(float time, EventData data) { Time = time; Data = data; }
        public float Time { get; }
        public EventData Data { get; }
    }

    public class TrackEntry
    {
        internal TrackEntry(string name, bool loop, float delay) { AnimationName = name; Loop = loop; Delay = delay; }
        public string AnimationName { get; }
        public bool Loop;
        public float Delay, TimeScale = 1;
        public TrackEntry Next { get; internal set; }
    }

    public class AnimationState
    {
        public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
        public event EventDelegate Event;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out var t) ? t : null;
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) => tracks[trackIndex] = new TrackEntry(animationName, loop, 0);

        /// <summary>Queued after the last entry (current at once on an empty track); nothing plays it on.</summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var last = GetCurrent(trackIndex);
            if (last == null) return SetAnimation(trackIndex, animationName, loop);
            while (last.Next != null) last = last.Next;
            return last.Next = new TrackEntry(animationName, loop, delay);
        }

        public void ClearTracks() => tracks.Clear();

        /// <summary>Test hook: raises the Event an animation key would, e.g. FireEvent(0, "Step").</summary>
        public void FireEvent(int trackIndex, string eventName) => Event?.Invoke(this, trackIndex, new Event(0, new EventData(eventName)));
    }

    public class Skeleton
    {
        public bool FlipX, FlipY;
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        public bool loop;
        public float timeScale = 1;
        // Made on first use, never copied to clones (as in Unity).
        [System.NonSerialized] AnimationState animationState;
        [System.NonSerialized] Skeleton skel;
        public AnimationState state => animationState ??= new AnimationState();
        public Skeleton skeleton => skel ??= new Skeleton();

        /// <summary>The animation on track 0; setting a new one starts it with `loop`.</summary>
        public string AnimationName
        {
            get => state.GetCurrent(0)?.AnimationName;
            set { if (string.IsNullOrEmpty(value)) state.ClearTracks(); else if (value != AnimationName) state.SetAnimation(0, value, loop); }
        }
    }
}
