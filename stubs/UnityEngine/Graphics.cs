// Plain stand-in for the Unity engine: sprites, renderers, particles, lights, the camera and text assets (nothing is drawn).
namespace UnityEngine
{
    // A named placeholder; nothing is drawn.
    public sealed class Sprite : Object
    {
        public Rect rect = new Rect(0f, 0f, 64f, 64f);

        public static Sprite Create(string name) => new Sprite { name = name };
    }

    public sealed class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;

        public string text { get; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
    }

    /// <summary>
    /// Alive while playing: for duration seconds of scaled time after Play (always when looping),
    /// or as far as Simulate advances it. Child systems are not followed.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float time;
        bool playing;

        public void Play(bool withChildren = true) => (playing, time) = (true, 0f);

        public void Stop(bool withChildren = true) => playing = false;

        public bool IsAlive(bool withChildren = true) => playing;

        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
            if (restart)
                Play();
            Advance(t);
        }

        internal void Advance(float dt)
        {
            if (playing && (time += dt) >= duration)
                (playing, time) = (loop, loop ? time % duration : time);
        }

        internal override void OnActivated()
        {
            if (playOnAwake)
                Play();
        }
    }

    public sealed class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public sealed class Camera : Behaviour
    {
    }
}
