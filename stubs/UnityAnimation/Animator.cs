// Stand-in for UnityEngine.Animator (Unity engine, not rebuilt): a Behaviour that keeps its controller,
// its root-motion flag and float parameters by hash id. Nothing is animated.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [SerializeField] private RuntimeAnimatorController _runtimeAnimatorController;
        [SerializeField] private bool _applyRootMotion;
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => _runtimeAnimatorController;
            set => _runtimeAnimatorController = value;
        }

        public bool applyRootMotion
        {
            get => _applyRootMotion;
            set => _applyRootMotion = value;
        }

        /// <summary>A stable 32-bit hash of the name (FNV-1a over its UTF-8 bytes).</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                var hash = 2166136261u;
                foreach (var b in Encoding.UTF8.GetBytes(name ?? "")) hash = (hash ^ b) * 16777619u;
                return (int) hash;
            }
        }

        public void SetFloat(int id, float value) => _floats[id] = value;

        /// <summary>Read side for the host and tests (src does not call it): 0 if never set.</summary>
        public float GetFloat(int id) => _floats.TryGetValue(id, out var value) ? value : 0f;

        /// <summary>Read side for the host and tests (src does not call it): by name, through StringToHash.</summary>
        public float GetFloat(string name) => GetFloat(StringToHash(name));
    }
}
