// Stand-in for the Unity engine: clips, sprites, textures, renderers, the animator, particles and the sound device.
// Nothing is drawn or heard; each part keeps what it was told, which is what the example and tests read.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class ParticleSystem : Component
    {
        // No particles are drawn here, so there are none to stop.
        public void Stop()
        {
        }
    }

    public class Animator : Component
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public void SetBool(string parameterName, bool value)
        {
            _bools[parameterName] = value;
        }

        public bool GetBool(string parameterName)
        {
            bool value;
            _bools.TryGetValue(parameterName, out value);
            return value;
        }

        // Back to the controller's defaults, where every bool is false.
        public void Rebind()
        {
            _bools.Clear();
        }
    }

    public class AudioSource : Component
    {
        // The one-shot clips this source was told to play, in order.
        public readonly List<AudioClip> PlayedOneShots = new List<AudioClip>();

        public AudioClip clip;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            PlayedOneShots.Add(oneShot);
        }
    }
}
