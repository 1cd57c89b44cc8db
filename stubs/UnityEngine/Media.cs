// Stand-in for the engine's sound, particles, sprites, materials and textures: plain state that
// the game sets and reads, with no sound card or renderer behind it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
        public bool isPlaying;

        public void Play()
        {
            // In this stub isPlaying stays true until Stop, as there is no clip to finish. In
            // Unity it turns false when the clip ends.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        private MinMaxGradient startColor;

        public MainModule main => new MainModule(this);

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>Writes through to its particle system, like the engine's module.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxGradient startColor
            {
                get => system.startColor;
                set => system.startColor = value;
            }
        }

        /// <summary>Particles take a colour between the two.</summary>
        public struct MinMaxGradient
        {
            public Color colorMin;
            public Color colorMax;

            public MinMaxGradient(Color min, Color max)
            {
                colorMin = min;
                colorMax = max;
            }
        }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Unity's Sprite has no public constructor; sprites there come from assets or
        /// Sprite.Create.
        /// </summary>
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>A material holds named colours such as "_Color2".</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(string name)
        {
            this.name = name;
        }

        public Color GetColor(string propertyName)
        {
            return colors.TryGetValue(propertyName, out Color c) ? c : Color.white;
        }

        public void SetColor(string propertyName, Color value)
        {
            colors[propertyName] = value;
        }
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }
        public int height { get; }
    }
}
