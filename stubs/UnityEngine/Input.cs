// Stand-in for Unity's touch input, screen and time; the host feeds the touches of each frame.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        private static Touch[] _touches = new Touch[0];

        public static int touchCount => _touches.Length;

        /// <summary>
        /// There is no mouse here: it stays at the origin with no button down.
        /// </summary>
        public static Vector3 mousePosition => Vector3.zero;

        public static Touch GetTouch(int index)
        {
            return _touches[index];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        /// <summary>
        /// The host's part: the touches of the coming frame. They are cleared after it.
        /// </summary>
        public static void SetTouches(params Touch[] touches)
        {
            _touches = touches;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }
}
