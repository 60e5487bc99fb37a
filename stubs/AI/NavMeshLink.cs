// Stand-in for Unity.AI.Navigation's NavMeshLink (com.unity.ai.navigation, not rebuilt): a behaviour that
// keeps a link's start and end points, in the link's local space. It builds no link.
namespace Unity.AI.Navigation
{
    using UnityEngine;

    public class NavMeshLink : MonoBehaviour
    {
        [SerializeField]
        private Vector3 m_StartPoint;

        [SerializeField]
        private Vector3 m_EndPoint;

        public Vector3 startPoint
        {
            get => m_StartPoint;
            set => m_StartPoint = value;
        }

        public Vector3 endPoint
        {
            get => m_EndPoint;
            set => m_EndPoint = value;
        }
    }
}
