// Stand-in for Game Creator 2's Character and IUnitDriver (GameCreator.Runtime.Characters, not rebuilt):
// a character is moved through its driver, not its transform. Here the driver is a plain one that sets
// the character's transform position.
using UnityEngine;

namespace GameCreator.Runtime.Characters
{
    public interface IUnitDriver
    {
        void SetPosition(Vector3 position);
    }

    public class Character : MonoBehaviour
    {
        private IUnitDriver _driver;

        public IUnitDriver Driver => _driver ??= new TransformDriver(this);

        /// <summary>Not in the real library (whose drivers use a character controller or a nav mesh agent): moves the transform.</summary>
        private sealed class TransformDriver : IUnitDriver
        {
            private readonly Character _character;

            public TransformDriver(Character character) => _character = character;

            public void SetPosition(Vector3 position) => _character.transform.position = position;
        }
    }
}
