// Stand-in for Unity's engine: Animation. Nothing is drawn; a named clip plays for 1 s of virtual time
// (divided by its state's speed) and queued clips follow it.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationState
    {
        public string name { get; internal set; }
        public float speed { get; set; } = 1f;
    }

    public class Animation : Behaviour
    {
        [System.NonSerialized] Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        [System.NonSerialized] List<string> queue = new List<string>();
        [System.NonSerialized] string current;
        [System.NonSerialized] double started;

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
            if (current != animation) started = EngineLoop.time;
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

        public bool IsPlaying(string animation)
        {
            advance();
            return current == animation;
        }
    }
}
