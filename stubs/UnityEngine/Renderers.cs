// Stand-in for the Unity engine: Renderer, SpriteRenderer, ParticleSystem, ReflectionProbe, CombineInstance. Nothing is drawn or simulated.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private int m_SortingOrder;

        public int sortingOrder
        {
            get => m_SortingOrder;
            set => m_SortingOrder = value;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        private Sprite m_Sprite;
        private Color m_Color = Color.white;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }
    }

    public sealed class ParticleSystem : Component
    {
        private bool m_Playing;

        // True from Play until Stop.
        public bool isPlaying => m_Playing;

        public void Play()
        {
            // Only the flag changes here; Unity's Play also plays child particle systems by
            // default, which this stub does not.
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }

    public sealed class ReflectionProbe : Behaviour
    {
    }

    public struct CombineInstance
    {
    }
}
