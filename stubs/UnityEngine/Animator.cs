// Stand-in for the Unity engine: Animator and AnimatorStateInfo. No controller or clips: parameters are stored and the last played state is remembered per layer.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        private Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        private Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        private Dictionary<int, string> m_States = new Dictionary<int, string>();
        private float m_Speed = 1f;

        public float speed
        {
            get => m_Speed;
            set => m_Speed = value;
        }

        public void SetInteger(string name, int value)
        {
            m_Ints[name] = value;
        }

        // 0 for a parameter never set.
        public int GetInteger(string name)
        {
            return m_Ints.TryGetValue(name, out int v) ? v : 0;
        }

        public void SetBool(string name, bool value)
        {
            m_Bools[name] = value;
        }


        // layer -1 means the first layer.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            m_States[layer < 0 ? 0 : layer] = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            m_States.TryGetValue(layerIndex, out string state);
            return new AnimatorStateInfo(state, layerIndex);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string m_Name;
        private readonly int m_Layer;

        internal AnimatorStateInfo(string name, int layer)
        {
            m_Name = name;
            m_Layer = layer;
        }

        // The short state name, or the full "Layer.State" path (the first layer is "Base Layer").
        public bool IsName(string name)
        {
            if (m_Name == null || name == null)
            {
                return false;
            }
            return name == m_Name || (m_Layer == 0 && name == "Base Layer." + m_Name);
        }

        public override string ToString() => "AnimatorStateInfo(" + (m_Name ?? "none") + ")";
    }
}
