// Stand-in for the game engine's built-in components, sound and immediate-mode drawing. Nothing
// is drawn or heard; each keeps the state that the game sets and reads.
namespace UnityEngine
{
    public class Animator : Component
    {
        /// <summary>The state last played.</summary>
        public string state { get; private set; }

        public void Play(string stateName)
        {
            state = stateName;
        }
    }

    public class AudioClip : Object
    {
        public readonly float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    /// <summary>A clip plays for its length of game time.</summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        float endTime;

        public bool isPlaying { get { return Time.time < endTime; } }

        public void Play()
        {
            endTime = clip == null ? 0 : Time.time + clip.length;
        }

        public void Stop()
        {
            endTime = 0;
        }
    }

    public class Canvas : Component
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }
    }

    /// <summary>Keeps the colour and depth last set; drawing does nothing.</summary>
    public static class GUI
    {
        public static Color color = new Color(1, 1, 1, 1);
        public static int depth;

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }
}
