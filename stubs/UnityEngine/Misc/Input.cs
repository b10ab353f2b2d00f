// Stand-in for Unity's engine: Input and KeyCode. There is no keyboard or pointer here; the start
// presses a key through simulate_key_up, and NGUI's clicks reach the game as messages instead.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public static class Input
    {
        static KeyCode key_up = KeyCode.None;
        static int key_up_last_frame = -1;

        // Kept minimal: one key at a time. The key reads as released (GetKeyUp true) from now until
        // the end of the next frame, so the next frame's Update sees it once.
        public static void simulate_key_up(KeyCode key)
        {
            key_up = key;
            key_up_last_frame = Time.frameCount + 1;
        }

        internal static void reset() => key_up = KeyCode.None;

        public static bool GetKeyUp(KeyCode key) => key != KeyCode.None && key == key_up && Time.frameCount <= key_up_last_frame;

        public static bool GetMouseButtonDown(int button) => false;
    }
}
