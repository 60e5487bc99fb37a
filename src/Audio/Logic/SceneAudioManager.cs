/*
 * Runs scene audio through Wwise. It finds the listener camera, applies the scene's initial
 * states, switches, RTPCs and ambient events, and posts events on pooled emitter objects. Each
 * post takes an AkGameObj from the pool, places it at the target's position and records a Cookie
 * linking event, target and emitter in the active list. The emitter goes back to the pool through
 * ReleaseToPool on the end-of-event callback, on a failed post, or on Stop. InitializeElement must
 * run before any Post or Stop, since it creates the pool and the active list.
 */
using System;
using System.Collections.Generic;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Audio.Data;
using ElleLia.Helpers;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ElleLia.Core.Audio.Logic
{
    public class SceneAudioManager : LogicManager<ISceneContainer>, ISceneAudioManager
    {
        /// <summary>
        /// Raised at the end of InitializeAudio, after the initial values are applied and the
        /// ambient events are posted. It is cleared on dispose.
        /// </summary>
        public event Action OnAudioInitialized;
        
        private readonly SceneAudioData _data;
        private readonly GameObject _mainCamera;
        private readonly AkAudioListener _cameraListener;
        
        /// <summary>
        /// Holds disabled emitters, each parented under one group object. It is created in
        /// InitializeElement and is null before then.
        /// </summary>
        private MemoryPool<AkGameObj> _akPool;
        /// <summary>
        /// Cookies for emitters that are currently playing, in post order.
        /// </summary>
        private List<Cookie> _activeCookies;
        
        public SceneAudioManager(ISceneContainer p_sceneContainer, SceneAudioData p_sceneAudioData) : base(p_sceneContainer)
        {
            _data = p_sceneAudioData;
            
            // The listener on the chosen camera stays disabled until InitializeAudio has applied
            // the initial states, switches and RTPCs.
            _mainCamera = _data.FindCameraByName ? GameObject.Find(_data.CameraName) : Camera.main.transform.gameObject;
            _cameraListener = _mainCamera.GetComponent<AkAudioListener>();
            
            _cameraListener.enabled = false;
        }

        #region Initialization & Dispose
        
        public void InitializeElement()
        {
            // In the editor, audio always starts here. In a build with SelfInitialize off, it
            // starts only when InitializeAudio is called from elsewhere.
            if (_data.SelfInitialize || Application.isEditor)
            {
                InitializeAudio();
            }
            
            CreateAudioPool();
        }

        public void InitializeAudio()
        {
            // Order matters. States, switches and RTPCs are applied before the listener is enabled
            // and the ambient events are posted, so those events start with the configured values.
            for (var i = 0; i < _data.InitialStates.Count; i++)
            {
                _data.InitialStates[i]?.SetValue();
            }
            
            for (var i = 0; i < _data.InitialSwitches.Count; i++)
            {
                // Switches and RTPCs are set on the camera object, which is the object PlayAmbient
                // posts to.
                _data.InitialSwitches[i].SetValue(_mainCamera);
            }
            
            for (var i = 0; i < _data.InitialRTPCs.Count; i++)
            {
                _data.InitialRTPCs[i].Rtpc.SetValue(_mainCamera, _data.InitialRTPCs[i].InitialValue);
            }
            
            _cameraListener.enabled = true;
            
            PlayAmbient();
            OnAudioInitialized?.Invoke();
        }

        private void CreateAudioPool()
        {
            var groupObj = new GameObject("Audio_Objects");
            var groupTransform = groupObj.transform;
            
            // The pool calls this factory for new emitters. Each emitter is an empty object under
            // the group with a disabled AkGameObj.
            AkGameObj Generate()
            {
                var audioObject = new GameObject("Audio_Object")
                {
                    transform =
                    {
                        parent = groupTransform
                    }
                };

                var component = audioObject.AddComponent<AkGameObj>();
                component.enabled = false;

                return component;
            }

            _akPool = new MemoryPool<AkGameObj>(32, Generate, 12);
            // Room for 32 cookies is reserved; the list grows past that if more emitters play at
            // once.
            _activeCookies = new List<Cookie>(32);
        }
        
        public void DisposeElement()
        {
            OnAudioInitialized = null;
        }
        
        #endregion

        public void PlayAmbient()
        {
            // Ambient events are posted on the camera object itself, not on pooled emitters. They
            // get no cookie, so Stop cannot find them.
            for (var i = 0; i < _data.InitialEvents.Count; i++)
            {
                _data.InitialEvents[i].Post(_mainCamera);
            }
        }

        #region Post Events

        public void Stop(AK.Wwise.Event p_event)
        {
            Stop(p_event, _mainCamera.gameObject);
        }

        public void Stop(AK.Wwise.Event p_event, GameObject p_gameObject)
        {
            if (p_event == null || p_gameObject == null)
            {
                return;
            }
            
            // Stops only the first active emitter recorded for this event on this object.
            var cookie = GetCookie(p_event, p_gameObject);
            if (cookie == null)
            {
                return;
            }

            // The event is stopped on the emitter object, because that is where it was posted, not
            // on the target.
            p_event.Stop(cookie.AkGameObj.gameObject);
            
            ReleaseToPool(cookie);
        }
        
        public void Post(AK.Wwise.Event p_event)
        {
            // Without a target, the camera is used. The event still plays on a pooled emitter
            // placed at the camera's position.
            Post(p_event, _mainCamera.gameObject);
        }
        
        public void Post(AK.Wwise.Event p_event, GameObject p_gameObject)
        {
            if (p_event == null || p_gameObject == null)
            {
                return;
            }

            // Invalid events return before an emitter is taken, so no pool entry is spent on them.
            if (!p_event.IsValid())
            {
                return;
            }
            
            var component = _akPool.Get();
            // If the pool returns nothing, the event is dropped without a log.
            if (component == null)
            {
                return;
            }
            
            // The emitter is moved to the target's position once. It is not parented to the
            // target, so it stays put if the target moves.
            component.transform.position = p_gameObject.transform.position;
            component.enabled = true;
            
            var newCookie = new Cookie { Event = p_event, GameObject = p_gameObject, AkGameObj = component };
            // The cookie is listed before posting because ReleaseToPool acts only on listed
            // cookies, including on the failed-post path below.
            _activeCookies.Add(newCookie);
            
            // The end-of-event callback gets the cookie so the emitter can be returned to the
            // pool; a failed post (playing id 0) gets no callback, so it returns at once.
            if (p_event.Post(component.gameObject, (uint) AkCallbackType.AK_EndOfEvent, PostEndedHandler, newCookie) == 0)
                ReleaseToPool(newCookie);
        }

        public void PostAndSwitch(AK.Wwise.Event p_event, AK.Wwise.Switch p_switch)
        {
            PostAndSwitch(p_event, p_switch, _mainCamera.gameObject);
        }

        public void PostAndSwitch(AK.Wwise.Event p_event, AK.Wwise.Switch p_switch, GameObject p_gameObject)
        {
            if (p_event == null || p_switch == null || p_gameObject == null)
            {
                return;
            }

            if (!p_event.IsValid() || !p_switch.IsValid())
            {
                return;
            }
            
            var component = _akPool.Get();
            if (component == null)
            {
                return;
            }
            
            component.transform.position = p_gameObject.transform.position;
            component.enabled = true;
            
            var newCookie = new Cookie { Event = p_event, GameObject = p_gameObject, AkGameObj = component };
            _activeCookies.Add(newCookie);
            
            // The switch is set on the emitter before the post, so this event plays with that
            // switch value regardless of the target's own switch state.
            p_switch.SetValue(component.gameObject);
            
            if (p_event.Post(component.gameObject, (uint) AkCallbackType.AK_EndOfEvent, PostEndedHandler, newCookie) == 0)
                ReleaseToPool(newCookie);
        }

        private void PostEndedHandler(object p_cookie, AkCallbackType p_callbackType, AkCallbackInfo p_callbackInfo)
        {
            var cookieData = (Cookie)p_cookie;
            if (cookieData == null)
            {
                return;
            }

            // Only AK_EndOfEvent was requested at post time; this check keeps any other callback
            // type from freeing an emitter that is still playing.
            if (p_callbackType == AkCallbackType.AK_EndOfEvent)
            {
                ReleaseToPool(cookieData);
            }
        }
        
        /// <summary>
        /// Disables the emitter first so a pooled object never keeps playing positional audio. A
        /// cookie already released (stopped, then ended) is skipped.
        /// </summary>
        private void ReleaseToPool(Cookie p_cookie)
        {
            if (!_activeCookies.Remove(p_cookie)) return;
            p_cookie.AkGameObj.enabled = false;
            _akPool.Release(p_cookie.AkGameObj);
        }

        private Cookie GetCookie(AK.Wwise.Event p_event, GameObject p_gameObject)
        {
            // Matches by event reference and target. The cost grows with the number of emitters
            // playing.
            for (var i = 0; i < _activeCookies.Count; i++)
            {
                var cookie = _activeCookies[i];
                if (cookie.Event == p_event && cookie.GameObject == p_gameObject)
                {
                    return cookie;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Links a caller's object and event to the emitter playing for it.
        /// </summary>
        private class Cookie
        {
            public AK.Wwise.Event Event;
            public GameObject GameObject;
            /// <summary>
            /// The pooled emitter the event plays on. It returns to the pool when the cookie is
            /// released.
            /// </summary>
            public AkGameObj AkGameObj;
        }
        
        #endregion
    }
}
