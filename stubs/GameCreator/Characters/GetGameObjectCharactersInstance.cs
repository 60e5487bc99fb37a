// Stand-in for Game Creator 2's GetGameObjectCharactersInstance (GameCreator.Runtime.Characters, not
// rebuilt): a getter of one chosen character's GameObject. In the real library the designer picks the
// character in the inspector; here whoever creates the getter passes it.
using System;
using GameCreator.Runtime.Common;
using UnityEngine;

namespace GameCreator.Runtime.Characters
{
    [Serializable]
    public class GetGameObjectCharactersInstance : PropertyTypeGetGameObject
    {
        [SerializeField] private Character _character;

        /// <summary>No character: Get gives null.</summary>
        public GetGameObjectCharactersInstance()
        {
        }

        /// <summary>Not in the real library (the character is picked in the inspector): for the host and tests.</summary>
        public GetGameObjectCharactersInstance(Character character) => _character = character;

        public override GameObject Get(Args args) => _character != null ? _character.gameObject : null;

        /// <summary>A new getter that has no character yet.</summary>
        public static PropertyGetGameObject Create => new PropertyGetGameObject(new GetGameObjectCharactersInstance());

        public override string ToString() => _character != null ? _character.name : "(none)";
    }
}
