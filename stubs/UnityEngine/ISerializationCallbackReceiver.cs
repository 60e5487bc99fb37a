// Stand-in for UnityEngine.ISerializationCallbackReceiver (Unity engine, not rebuilt).
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnAfterDeserialize();
        void OnBeforeSerialize();
    }
}
