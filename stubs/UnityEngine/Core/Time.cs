// Stand-in for Unity's engine: Time, virtual time advanced by EngineLoop one fixed step a frame.
namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)EngineLoop.time;
        public static float deltaTime => EngineLoop.delta;
        public static float smoothDeltaTime => EngineLoop.delta;
        public static float unscaledDeltaTime => EngineLoop.unscaled_delta;
        public static float realtimeSinceStartup => (float)EngineLoop.unscaled_time;
        public static int frameCount => EngineLoop.frame_count;
        public static float timeScale
        {
            get => EngineLoop.time_scale;
            set => EngineLoop.time_scale = value < 0f ? 0f : value;
        }
    }
}
