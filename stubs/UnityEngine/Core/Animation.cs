// Stand-in for Unity's engine: Animation. Nothing is drawn; a named clip plays for 1 s of virtual time
// (divided by its state's speed) and queued clips follow it. A clip added with AddClip carries its
// animation events: each frame, the events the playing clip has passed are sent to the object as
// messages, as Unity's animation events are.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationState
    {
        public string name { get; internal set; }
        public float speed { get; set; } = 1f;
    }

    public sealed class AnimationEvent
    {
        public string functionName;
        public float floatParameter;
        public float time;
    }

    public sealed class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent evt) => events.Add(evt);
    }

    public class Animation : Behaviour
    {
        [System.NonSerialized] Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        [System.NonSerialized] List<string> queue = new List<string>();
        [System.NonSerialized] string current;
        [System.NonSerialized] double started;
        [System.NonSerialized] double sampled = -1;     // the clip time up to which events were sent
        List<AnimationClip> clips = new List<AnimationClip>();

        public void AddClip(AnimationClip clip, string newName)
        {
            clip.name = newName;
            clips.Add(clip);
        }

        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { name = name };
                return s;
            }
        }

        double length(string clip) => 1.0 / System.Math.Max(System.Math.Abs(this[clip].speed), 1e-3f);

        void advance()
        {
            while (current != null && EngineLoop.time >= started + length(current))
            {
                send_events(length(current));
                sampled = -1;
                started += length(current);
                current = queue.Count > 0 ? queue[0] : null;
                if (queue.Count > 0) queue.RemoveAt(0);
            }
        }

        public bool Play() => Play("");
        // A clip that is already playing goes on from where it is.
        public bool Play(string animation)
        {
            advance();
            queue.Clear();
            if (current != animation) { started = EngineLoop.time; sampled = -1; }
            current = animation;
            return true;
        }

        public AnimationState PlayQueued(string animation) => PlayQueued(animation, QueueMode.CompleteOthers);
        public AnimationState PlayQueued(string animation, QueueMode queue_mode)
        {
            advance();
            if (queue_mode == QueueMode.PlayNow || current == null) Play(animation);
            else queue.Add(animation);
            return this[animation];
        }

        // Sends the events of the playing clip between the last sample and its time now (in clip
        // seconds, the clip being 1 s at speed 1).
        void send_events(double until)
        {
            if (current == null || !enabled || !EngineLoop.is_live(gameObject)) return;
            AnimationClip clip = clips.Find(c => c.name == current);
            if (clip != null)
                foreach (AnimationEvent e in clip.events.ToArray())
                    if (sampled < e.time && e.time <= until * System.Math.Abs(this[current].speed))
                        gameObject.SendMessage(e.functionName, e.floatParameter, SendMessageOptions.DontRequireReceiver);
            sampled = until * System.Math.Abs(this[current].speed);
        }

        internal void sample()
        {
            advance();
            if (current != null) send_events(EngineLoop.time - started);
        }

        public bool IsPlaying(string animation)
        {
            advance();
            return current == animation;
        }
    }
}
