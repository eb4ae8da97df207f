// Working replacement of the DragonBones Unity runtime (namespace DragonBones), written from the game's
// calls: an armature component holds its exported data (animations with duration, default play times
// and frame events; slot names), handed in by the scene. Playing an animation runs it frame by frame
// for its play times, sends its frame events to the listeners added for them, and slots keep the
// display index the scripts set.
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public delegate void ListenerDelegate<T>(string type, T eventObject);

    public class EventObject
    {
        public string name;
    }

    /// <summary>One exported animation: playTimes 0 repeats forever; events fire at their times in each play.</summary>
    public sealed class AnimationData
    {
        public string name;
        public float duration;
        public int playTimes;
        public (float time, string name)[] events;
    }

    /// <summary>The armature's exported data, as the scene hands it to the component.</summary>
    public sealed class ArmatureData
    {
        public readonly Dictionary<string, AnimationData> animations = new Dictionary<string, AnimationData>();
        public readonly List<string> slots = new List<string>();

        public ArmatureData Add(string name, float duration, int playTimes = 1, params (float time, string name)[] events)
        {
            animations[name] = new AnimationData { name = name, duration = duration, playTimes = playTimes, events = events };
            return this;
        }
    }

    public class AnimationState
    {
        internal AnimationData data;
        public string name;
        public float totalTime;
        internal float currentTime;
        internal int playTimes;
        public bool isPlaying;
    }

    public class Animation
    {
        readonly UnityArmatureComponent _owner;
        public AnimationState lastAnimationState { get; private set; }

        internal Animation(UnityArmatureComponent owner) { _owner = owner; }

        /// <summary>playTimes -1 takes the data's default, 0 plays forever. An unknown name gives no state.</summary>
        public AnimationState Play(string animationName = null, int playTimes = -1)
        {
            if (animationName == null || !_owner.armatureData.animations.TryGetValue(animationName, out AnimationData data)) return null;
            lastAnimationState = new AnimationState
            {
                data = data,
                name = data.name,
                totalTime = data.duration,
                playTimes = playTimes < 0 ? data.playTimes : playTimes,
                isPlaying = true,
                currentTime = -1e-6f
            };
            return lastAnimationState;
        }

        public AnimationState GetState(string animationName) =>
            lastAnimationState != null && lastAnimationState.name == animationName ? lastAnimationState : null;

        public AnimationState GotoAndStopByProgress(string animationName, float progress = 0)
        {
            AnimationState state = Play(animationName);
            if (state == null) return null;
            state.currentTime = progress * state.totalTime;
            state.isPlaying = false;
            return state;
        }

        internal void Advance(float dt)
        {
            AnimationState state = lastAnimationState;
            if (state == null || !state.isPlaying) return;
            float d = state.totalTime, from = state.currentTime;
            float end = state.playTimes > 0 ? state.playTimes * d : float.PositiveInfinity;
            float to = System.Math.Min(from + dt, end);
            var fired = new List<string>();
            int first = d > 0 ? (int)System.Math.Max(0, from / d) : 0, last = d > 0 ? (int)(to / d) : 0;
            for (int loop = first; loop <= last; loop++)
                foreach (var e in state.data.events)
                {
                    float at = loop * d + e.time;
                    if (at > from && at <= to && at <= end) fired.Add(e.name);
                }
            state.currentTime = to;
            if (to >= end) state.isPlaying = false;
            foreach (string name in fired) _owner.Dispatch(name);
        }
    }

    public class Slot
    {
        public int displayIndex { get; set; }
    }

    public class Armature
    {
        readonly Dictionary<string, Slot> _slots = new Dictionary<string, Slot>();

        internal Armature(ArmatureData data)
        {
            foreach (string name in data.slots) _slots[name] = new Slot();
        }

        public Slot GetSlot(string name) => _slots.TryGetValue(name, out Slot slot) ? slot : null;
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        /// <summary>The exported data of this armature.</summary>
        public ArmatureData armatureData = new ArmatureData();

        // The play state belongs to this component: a copy made by Instantiate builds its own.
        UnityArmatureComponent _stateOwner;
        Animation _animation;
        Armature _armature;
        Dictionary<string, List<ListenerDelegate<EventObject>>> _listeners;

        void Own()
        {
            if (_stateOwner == (object)this) return;
            _stateOwner = this;
            _animation = new Animation(this);
            _armature = new Armature(armatureData);
            _listeners = new Dictionary<string, List<ListenerDelegate<EventObject>>>();
        }

        public Animation animation { get { Own(); return _animation; } }
        public Armature armature { get { Own(); return _armature; } }

        public void AddDBEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            Own();
            if (!_listeners.TryGetValue(type, out var list)) _listeners[type] = list = new List<ListenerDelegate<EventObject>>();
            list.Add(listener);
        }

        internal void Dispatch(string type)
        {
            if (!_listeners.TryGetValue(type, out var list)) return;
            foreach (var listener in list.ToArray()) listener(type, new EventObject { name = type });
        }

        void Update() => animation.Advance(Time.deltaTime);
    }
}
