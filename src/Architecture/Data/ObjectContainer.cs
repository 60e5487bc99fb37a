/*
 * Wraps one scene GameObject as a container of elements. On construction it registers with its
 * scene, takes the project's Player slot when the object is tagged "Player", and follows the
 * project's pause state. Elements that also implement ISwitchableElement are tracked in a set, so
 * Enable and Disable switch them together, and the three tick methods forward to the base only
 * while enabled. Save writes the state under keys 0 to 6, and Load reads it back and calls
 * Initialize, Dispose, Enable or Disable to reach the saved state.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Save.Logic;
using GameCreator.Runtime.Characters;
using UnityEngine;
using UnityEngine.Analytics;

namespace ElleLia.Core.Architecture.Data
{
    public sealed class ObjectContainer : DefaultContainer<IContainerElement<IObjectContainer>>, IObjectContainer, ISaveable
    {
        #region Variables

        /// <summary>
        /// Tracks the switchable subset of the added elements and is kept in step with the base by
        /// AddElement and RemoveElement. Because it is a set, each element is switched at most once
        /// per Enable or Disable.
        /// </summary>
        private readonly HashSet<ISwitchableElement> _switchableElements;

        #endregion

        #region Properties

        public ISceneContainer Scene { get; }
        public Guid Guid { get; private set; }
        public GameObject GameObject { get; }
        public Gender Gender { get; private set; }
        public bool IsEnabled { get; private set; }
        public bool IsPlayer { get; private set; }

        /// <summary>
        /// Returns one constant string for every instance, so all object containers share a single
        /// register ID.
        /// </summary>
        public string SaveRegisterID
        {
            get => "5e0b6cd0-8de8-4a70-b8a0-0a249e2d29e1";
        }

        #endregion

        #region Constructor

        public ObjectContainer(SceneContainer p_scene, GameObject p_go, Guid p_guid, Gender p_gender)
        {
            Scene = p_scene;
            Guid = p_guid;
            GameObject = p_go;
            Gender = p_gender;

            // Registration comes first, so the scene's OnAddedObject listeners run before the
            // switchable set exists, before IsPlayer is set and before the pause subscription.
            p_scene.AddObject(this);

            _switchableElements = new HashSet<ISwitchableElement>();

            // The project's Player setter checks the same tag again and raises OnSetPlayer, so a
            // player object announces itself during construction.
            if (GameObject.CompareTag("Player"))
            {
                IsPlayer = true;
                Scene.Project.Player = this;
            }

            // A container made during a pause starts paused, then follows the project's toggles.
            _paused = ((ProjectContainer) Scene.Project).IsPaused;
            ((ProjectContainer) Scene.Project).OnToggledPause += ToggledPauseHandler;
        }

        #endregion

        #region Implementation of Container

        public override bool AddElement(IContainerElement<IObjectContainer> p_element)
        {
            // Only elements the base accepts are tracked, so a rejected add leaves the set
            // unchanged. Adding never calls EnableElement, even on an enabled container; the
            // element is first switched by the next Enable or Disable.
            if (!base.AddElement(p_element)) return false;

            if (p_element is ISwitchableElement switchableElement)
            {
                _switchableElements.Add(switchableElement);
            }

            return true;
        }

        public override bool RemoveElement(IContainerElement<IObjectContainer> p_element)
        {
            // Removal likewise follows the base result and does not call DisableElement on the
            // removed element.
            if (!base.RemoveElement(p_element)) return false;

            if (p_element is ISwitchableElement switchableElement)
            {
                _switchableElements.Remove(switchableElement);
            }

            return true;
        }

        #endregion

        #region Implementation of IObjectContainer

        /// <summary>
        /// Does nothing when already enabled, so elements never get EnableElement twice in a row
        /// from here. IsEnabled turns true only after every element is switched, so it still reads
        /// false inside their callbacks.
        /// </summary>
        public void Enable()
        {
            if (IsEnabled) return;

            EnableElements();

            IsEnabled = true;
        }

        public void Disable()
        {
            if (!IsEnabled) return;

            DisableElements();

            IsEnabled = false;
        }

        public override void Tick()
        {
            // While disabled, all three ticks stop here and the base tick logic is never reached.
            if (!IsEnabled) return;

            base.Tick();
        }

        public override void LateTick()
        {
            if (!IsEnabled) return;

            base.LateTick();
        }

        public override void FixedTick()
        {
            if (!IsEnabled) return;

            base.FixedTick();
        }

        /// <summary>
        /// Unhooks from pause and the scene first, disables elements while they still exist, then
        /// clears the project's Player, if it is still this object, before base disposal.
        /// </summary>
        public override void Dispose()
        {
            ((ProjectContainer) Scene.Project).OnToggledPause -= ToggledPauseHandler;

            ((SceneContainer) Scene).RemoveObject(this);

            if (IsEnabled) Disable();

            if (IsPlayer && Scene.Project.Player == this) Scene.Project.Player = null;

            base.Dispose();
        }

        #endregion

        #region Methods

        private void EnableElements()
        {
            foreach (var switchableElement in _switchableElements)
            {
                switchableElement.EnableElement();
            }
        }

        private void DisableElements()
        {
            foreach (var switchableElement in _switchableElements)
            {
                switchableElement.DisableElement();
            }
        }

        private void ToggledPauseHandler(bool p_mode)
        {
            _paused = p_mode;
        }

        #endregion

        #region Implementation of ISaveable

        /// <summary>
        /// Keys 0 to 6 fix the layout that Load reads back with matching types. Gender is stored as
        /// its int value, so renumbering the enum changes what existing saves load as.
        /// </summary>
        public void Save(ISaveRegisterController p_register)
        {
            p_register.SetValue(0u, GameObject.transform.position);
            p_register.SetValue(1u, GameObject.transform.rotation);
            p_register.SetValue<bool>(2u, GameObject.activeSelf);
            p_register.SetValue(3u, Guid);
            p_register.SetValue(4u, (int) Gender);
            p_register.SetValue<bool>(5u, IsEnabled);
            p_register.SetValue<bool>(6u, IsInitialized);
        }

        public void Load(ILoadRegisterController p_register)
        {
            // Position is held until rotation, active state, Guid and Gender are restored. It is
            // then applied through the Character's Driver when the object has one, or straight to
            // the transform otherwise.
            var position = p_register.GetValue<Vector3>(0u);
            GameObject.transform.rotation = p_register.GetValue<Quaternion>(1u);
            GameObject.SetActive(p_register.GetValue<bool>(2u));
            Guid = p_register.GetValue<Guid>(3u);
            Gender = (Gender) p_register.GetValue<int>(4u);

            var isEnabled = p_register.GetValue<bool>(5u);
            var isInitialized = p_register.GetValue<bool>(6u);

            if (GameObject.TryGetComponent(out Character character))
            {
                character.Driver.SetPosition(position);
            }
            else
            {
                GameObject.transform.position = position;
            }

            // Initialization is reconciled before enabling. Example: a fresh container that is
            // neither initialized nor enabled, loading true and true, runs Initialize then Enable.
            // Loading false and false onto a live, enabled one runs Dispose, which already
            // disables it and unhooks it from the scene and pause events, so the enabled check
            // finds nothing to change.
            if (isInitialized != IsInitialized)
            {
                if (isInitialized)
                {
                    Initialize();
                }
                else
                {
                    Dispose();
                }
            }

            if (isEnabled != IsEnabled)
            {
                if (isEnabled)
                {
                    Enable();
                }
                else
                {
                    Disable();
                }
            }
        }

        #endregion
    }
}
