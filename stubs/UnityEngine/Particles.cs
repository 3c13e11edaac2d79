// Stand-in for Unity's ParticleSystem, SpriteRenderer and Collider: nothing is drawn or simulated. A
// played particle system runs for its duration on the engine's frames, then stops; a sprite
// renderer keeps its sprite and colour; a collider can be switched off.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        static readonly List<ParticleSystem> sPlaying = new List<ParticleSystem>();
        static ParticleSystem() { Engine.AddFrameHook(UpdateAll); }

        public float duration = 1f;
        float mTime;

        public bool isPlaying { get; private set; }
        public bool isStopped { get { return !isPlaying; } }

        public void Play()
        {
            mTime = 0;
            isPlaying = true;
            if (!sPlaying.Contains(this)) sPlaying.Add(this);
        }

        static void UpdateAll()
        {
            foreach (var ps in sPlaying.ToArray())
            {
                ps.mTime += Time.deltaTime;
                if (ps == null || ps.mTime >= ps.duration)
                {
                    if (ps != null) ps.isPlaying = false;
                    sPlaying.Remove(ps);
                }
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
}
