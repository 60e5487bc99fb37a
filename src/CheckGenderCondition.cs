/*
 * Game Creator visual-scripting condition that is true when the chosen GameObject has an
 * ObjectInstaller whose gender equals the selected one. No object, or no installer on it, gives
 * false.
 */
using UnityEngine;
using UnityEngine.Analytics;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using GameCreator.Runtime.Characters;
using ElleLia.Core.Architecture.Logic;

namespace ElleLia.Core
{
    [Title("Check Gender")]
    [Description("Checks if the object has Object Installer and specified gender")]
    [Category("Custom/Check Gender")]
    [Keywords("Gender", "Object", "Check", "Male", "Female", "Is")]
    [Image(typeof(IconCharacter), ColorTheme.Type.Red)]
    [System.Serializable]
    public class CheckGenderCondition : Condition
    {
        [SerializeField] private PropertyGetGameObject _object = GetGameObjectCharactersInstance.Create;
        [SerializeField] private Gender _gender;

        protected override bool Run(Args args)
        {
            GameObject target = _object.Get(args);
            if (target == null) return false;
            if (!target.TryGetComponent<ObjectInstaller>(out ObjectInstaller installer)) return false;
            // The container's gender, which a load may change, counts; the installer's only until
            // the container exists. A default gender compares as Unknown.
            return _gender == (installer.ObjectContainer?.Gender ?? installer.Gender);
        }

        /// <summary>
        /// Text shown for this condition, for example "Is Female".
        /// </summary>
        protected override string Summary => $"Is {_gender}";
    }
}
