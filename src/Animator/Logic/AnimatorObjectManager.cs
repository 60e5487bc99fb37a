/*
 * Drives one object's animation through a PlayableGraph in which a set playable feeds a gesture
 * playable, and the gesture playable feeds the Animator output. The Play overloads resolve an
 * action to data and data to a clip while filling in a play configuration. A clip is queued when
 * the configuration asks for Queue mode and a gesture is playing; otherwise a gesture coroutine
 * starts it at once. When a gesture ends, its callback finishes the current task, raises the ended
 * event and starts the next queued play. Construction builds the graph, InitializeElement must
 * then enter the default set before any action is played, and DisposeElement stops routines and
 * destroys the graph.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ElleLia.Core.Animator.Data;
using ElleLia.Core.Architecture.Data;
using ElleLia.Core.Architecture.Logic;
using ElleLia.Core.Audio.Logic;
using ElleLia.Core.Management.Logic;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;
using Object = UnityEngine.Object;

namespace ElleLia.Core.Animator.Logic
{
    public class AnimatorObjectManager : LogicManager<IObjectContainer>, IAnimatorObjectManager
    {
        private readonly ICoroutinesSceneManager _coroutinesManager;
        private readonly ISceneAudioManager _audioManager;
        private UnityEngine.Animator _animator;
        private AnimatorOverrideController _animatorOverrideController;
        private AnimatorEventsHandler _animatorEventsHandler;
        private PlayableGraph _playableGraph;
        private AnimationPlayableOutput _animationOutput;
        private ScriptPlayable<GesturesPlayableOutput> _gesturesOutput;
        private ScriptPlayable<SetsPlayableOutput> _setsOutput;
        /// <summary>
        /// At most one gesture routine and one set routine run at a time; starting another stops
        /// the previous one.
        /// </summary>
        private Coroutine _gestureCoroutine;
        private Coroutine _setCoroutine;
        /// <summary>
        /// Kept so the next EnterSet can unsubscribe the previous set's handler.
        /// </summary>
        private Action _setEndedHandler;
        /// <summary>
        /// First-in, first-out list of plays waiting for the current gesture to end.
        /// </summary>
        private readonly Queue<AnimationQueueElement> _clipsQueue = new();
        private readonly AnimationSetSO _defaultSet;
        private AnimationSetSO _currentSet;
        private GesturesPlayableOutput Gestures => _gesturesOutput.GetBehaviour();
        private SetsPlayableOutput Sets => _setsOutput.GetBehaviour();
        /// <summary>
        /// Task of the gesture now playing; it is null once that gesture has ended.
        /// </summary>
        private AnimationTask _currentTask;
        private AK.Wwise.Event _currentMainSfx;
        public event Action<string> OnAnimationStarted;
        public event Action<string> OnAnimationEnded;
        public event Action<AnimationSetSO> OnSetChanged;
        public event Action<AnimationClip, AnimationTask> OnAnimationTask;
        public UnityEngine.Animator Animator => _animator;
        public AnimatorOverrideController AnimatorController => _animatorOverrideController;
        public AnimatorEventsHandler Events => _animatorEventsHandler;
        public AnimationDataSO CurrentAnimation { get; private set; }

        /// <summary>
        /// Order matters: the override controller must exist before GetAnimatorComponent assigns
        /// it, and the animator must exist before the events handler and playables. The default set
        /// is only stored here and is entered by InitializeElement.
        /// </summary>
        public AnimatorObjectManager(IObjectContainer p_container, RuntimeAnimatorController p_runtimeAnimatorController, AnimationSetSO p_defaultSet) : base(p_container)
        {
            _animatorOverrideController = new AnimatorOverrideController
            {
                runtimeAnimatorController = p_runtimeAnimatorController
            };

            _coroutinesManager = Container.Scene.GetElement<ICoroutinesSceneManager>(true);
            _audioManager = Container.Scene.GetElement<ISceneAudioManager>(true);

            GetAnimatorComponent();
            GetAnimatorEventsHandlerComponent();
            CreatePlayables();

            _defaultSet = p_defaultSet;
        }

        public void InitializeElement()
        {
            EnterSet(_defaultSet);
        }

        public void DisposeElement()
        {
            OnAnimationStarted = null;
            OnAnimationEnded = null;
            OnSetChanged = null;

            // The graph is destroyed below, so a waiting gesture or set routine would never end.
            _coroutinesManager.StopAllCoroutines(this);
            _playableGraph.Destroy();
        }

        private void GetAnimatorComponent()
        {
            // GetComponentInChildren also checks the root object; a new Animator is added only
            // when none is found, and any controller it had is replaced.
            _animator = Container.GameObject.GetComponentInChildren<UnityEngine.Animator>();

            if (_animator == null)
                _animator = Container.GameObject.AddComponent<UnityEngine.Animator>();

            _animator.runtimeAnimatorController = _animatorOverrideController;
            _animator.applyRootMotion = false;
        }

        private void GetAnimatorEventsHandlerComponent()
        {
            // The search starts at the Animator's object, which may be a child of the container's
            // root.
            _animatorEventsHandler = _animator.gameObject.GetComponentInChildren<AnimatorEventsHandler>();

            if (_animatorEventsHandler == null)
                _animatorEventsHandler = _animator.gameObject.AddComponent<AnimatorEventsHandler>();
        }

        private void CreatePlayables()
        {
            _playableGraph = PlayableGraph.Create(Container.GameObject.name);
            // Game time is scaled by Time.timeScale, so gestures slow down and pause with the
            // game.
            _playableGraph.SetTimeUpdateMode(DirectorUpdateMode.GameTime);

            //Sets (Default start animation)
            _setsOutput = ScriptPlayable<SetsPlayableOutput>.Create(_playableGraph);
            _setsOutput.GetBehaviour().Initialize(_setsOutput, _playableGraph, _animatorOverrideController);

            //Gesture (Animations played from Playable)
            _gesturesOutput = ScriptPlayable<GesturesPlayableOutput>.Create(_playableGraph);
            _gesturesOutput.GetBehaviour().Initialize(_gesturesOutput, _playableGraph, _animatorOverrideController);

            // The set output goes into gesture input 0, which Initialize created, so the chain
            // runs sets, then gestures, then the animator output.
            _playableGraph.Connect(_setsOutput, 0, _gesturesOutput, 0);

            //Attach playables to animator
            _animationOutput = AnimationPlayableOutput.Create(_playableGraph, "Animator", _animator);
            _animationOutput.SetSourcePlayable(_gesturesOutput);

            _playableGraph.Play();
        }

        /// <summary>
        /// Only pending plays are dropped; the playing gesture continues.
        /// </summary>
        public void Clear()
        {
            _clipsQueue.Clear();
        }

        public void Stop()
        {
            // The gesture ends on the next frame, and its routine then ends its task and starts the
            // next queued play.
            Gestures.Stop(0f, 0f);
        }

        public AnimationTask Play(AnimationClip p_animationClip, AnimationPlayConfiguration p_playConfiguration = null)
        {
            // A null clip gives a null task, so callers must check the result.
            if (p_animationClip == null)
                return null;

            p_playConfiguration ??= new AnimationPlayConfiguration();
            // Gestures read only Config.Speed; without one set, the modifier gives it.
            if (p_playConfiguration.Config.Speed <= 0f)
                p_playConfiguration.Config.Speed = p_playConfiguration.SpeedModifier;

            // Plays dropped here never have their tasks started or finished.
            if (p_playConfiguration.ClearQueue)
                _clipsQueue.Clear();

            // A queued play waits only while a gesture is playing. Every other case plays now and
            // interrupts the current gesture, while earlier queued plays stay queued.
            if (p_playConfiguration.PlayMode == PlayMode.Queue && _gesturesOutput.GetBehaviour().IsPlaying)
            {
                AnimationTask animTask = new AnimationTask();
                _clipsQueue.Enqueue(new AnimationQueueElement
                {
                    Clip = p_animationClip,
                    PlayConfiguration = p_playConfiguration,
                    Task = animTask
                });

                return animTask;
            }

            AnimationTask task = new AnimationTask();

            InternalPlay(p_animationClip, p_playConfiguration, task);

            return task;
        }

        public AnimationTask Play(AnimationDataSO p_animationData, AnimationPlayConfiguration p_playConfiguration = null)
        {
            if (p_animationData == null)
                return null;

            p_playConfiguration ??= new AnimationPlayConfiguration();

            // The caller's Layer, Speed and Sfx are overwritten. Example: a data modifier of 2
            // with a config modifier of 0.5 gives a speed of 1. A data modifier of 0 gives 0, so
            // the clip overload then falls back to 0.5.
            p_playConfiguration.Layer = p_animationData.PlayOptions.PlayLayer;
            p_playConfiguration.Config.Speed = p_animationData.PlayOptions.SpeedModifier * p_playConfiguration.SpeedModifier;
            p_playConfiguration.Sfx = p_animationData.MainSfx;

            // Data without a clip gives null here.
            return Play(p_animationData.Animation, p_playConfiguration);
        }

        public AnimationTask Play(AnimationActionSO p_animationAction, AnimationPlayConfiguration p_playConfiguration = null)
        {
            if (p_animationAction == null)
                return null;

            p_playConfiguration ??= new AnimationPlayConfiguration();

            // This needs _currentSet, which is null until InitializeElement runs. The current
            // set's flag decides whether the default set is searched, and data that is not found
            // makes the next call return null.
            AnimationDataSO animationData = GetSetAnimation(p_animationAction, _currentSet.UseDefaultFallback, p_playConfiguration.PlaySetMode);

            return Play(animationData, p_playConfiguration);
        }

        private void InternalPlay(AnimationClip p_animationClip, AnimationPlayConfiguration p_playConfiguration, AnimationTask p_animationTask)
        {
            // The handler runs whenever the task's Start is called, not when this method runs.
            p_animationTask.Started(() =>
            {
                OnAnimationStarted?.Invoke(p_animationClip.name);
                Debug.Log("Gesture: Play / " + p_animationClip.name);
            });

            // The configured duration is always replaced by the clip's full length.
            p_playConfiguration.Config.Duration = p_animationClip.length;

            // Listeners receive the task before the sound and playback start, so they can still
            // attach handlers.
            OnAnimationTask?.Invoke(p_animationClip, p_animationTask);

            if (!p_playConfiguration.Silent && p_playConfiguration.Sfx != null && p_playConfiguration.Sfx.IsValid())
                p_playConfiguration.Sfx?.Post(Container.GameObject);

            // Creating the routine does not run it; it begins at StartCoroutine. The end callback
            // captures this clip, mode and task.
            IEnumerator animationGestureRoutine = Gestures.Play(p_animationClip, p_playConfiguration, p_animationTask, () =>
            {
                AnimationEndedHandler(p_animationClip, p_playConfiguration.PlayMode, p_animationTask);
            });

            // Once stopped, a routine's end callback never runs, so the interrupted clip raises no
            // ended event and does not advance the queue.
            if (_gestureCoroutine != null)
            {
                _coroutinesManager.StopCoroutine(_gestureCoroutine, this);
                _gestureCoroutine = null;
            }

            _gestureCoroutine = _coroutinesManager.StartCoroutine(animationGestureRoutine, this);

            // The interrupted play's task is finished here, so its Ended handlers still run. This
            // happens after the new routine has started.
            _currentTask?.Finish();
            _currentTask = p_animationTask;
        }

        private void PlayQueueElement(AnimationQueueElement p_element)
        {
            InternalPlay(p_element.Clip, p_element.PlayConfiguration, p_element.Task);
        }

        public void EnterSet(AnimationSetSO p_animationState)
        {
            // A null set is ignored and the current set stays.
            if (p_animationState == null)
                return;

            _currentSet = p_animationState;

            IEnumerator animationStateRoutine = Sets.SetState();

            // A stopped routine never clears its handlers, so its set's handler is removed here;
            // a routine that ended has cleared them already.
            if (_setCoroutine != null)
            {
                _coroutinesManager.StopCoroutine(_setCoroutine, this);
                _setCoroutine = null;
                Sets.OnSetEnded -= _setEndedHandler;
            }

            Sets.OnSetStarted += () => { };
            // This raises OnSetChanged with the set entered by this call once the set routine
            // reports that it ended.
            _setEndedHandler = () => { OnSetChanged?.Invoke(p_animationState); };
            Sets.OnSetEnded += _setEndedHandler;

            _setCoroutine = _coroutinesManager.StartCoroutine(animationStateRoutine, this);
        }

        public void ExitSet(AnimationSetSO p_animationState = null)
        {
            // With no argument, the object returns to the default set unless it is already there.
            // With an argument, it leaves only if that set is current. Example: with set A
            // current, ExitSet(B) does nothing and ExitSet(A) enters the default set; passing the
            // default set while it is current re-enters it.
            if (p_animationState == null && _currentSet == _defaultSet)
                return;

            if (p_animationState != null && _currentSet != p_animationState)
                return;

            EnterSet(_defaultSet);
        }

        /// <summary>
        /// Searched in order: the current set, then its FallbackData, then the default set if the
        /// flag allows it. The result is null if none has the action.
        /// </summary>
        public AnimationDataSO GetSetAnimation(AnimationActionSO p_action, bool p_useDefaultFallback, PlaySetMode p_playSetMode = PlaySetMode.DefaultAnimation)
        {
            AnimationDataSO animationData = GetStateAnimationFromData(_currentSet, p_action, p_playSetMode);

            if (animationData == null && _currentSet.FallbackData != null)
                animationData = GetStateAnimationFromData(_currentSet.FallbackData, p_action, p_playSetMode);

            if (animationData == null && p_useDefaultFallback)
                animationData = GetStateAnimationFromData(_defaultSet, p_action, p_playSetMode);

            return animationData;
        }

        private AnimationDataSO GetStateAnimationFromData(AnimationSetSO p_stateData, AnimationActionSO p_action, PlaySetMode p_playSetMode)
        {
            // Unknown modes give null, which leads Play to return null.
            return p_playSetMode switch
            {
                PlaySetMode.DefaultAnimation => p_stateData.GetFirstAnimation(p_action),
                PlaySetMode.RandomAnimation => p_stateData.GetRandomAnimation(p_action),
                PlaySetMode.NextAnimation => p_stateData.GetNextAnimation(p_action),
                PlaySetMode.LastAnimation => p_stateData.GetLastAnimation(p_action),
                _ => null
            };
        }

        private void AnimationEndedHandler(AnimationClip p_animationClip, PlayMode p_playMode, AnimationTask p_animationTask)
        {
            // Interrupting routines are stopped, so the task finished here is the one belonging to
            // the gesture that ended.
            _currentTask?.Finish();
            _currentTask = null;

            OnAnimationEnded?.Invoke(p_animationClip.name);

            // Each end starts at most one queued play, and that play's own end advances the queue
            // further. Example: if a Force play with ForceDequeue false ends while two plays are
            // queued, both stay queued until some other gesture ends.
            if (_clipsQueue.Count <= 0 || (p_playMode == PlayMode.Force && p_animationTask.ForceDequeue == false))
                return;

            AnimationQueueElement element = _clipsQueue.Dequeue();
            PlayQueueElement(element);
        }
    }

    /// <summary>
    /// A play held until the current gesture ends. Its task is returned to the caller when it is
    /// queued, so handlers can be attached before it runs.
    /// </summary>
    internal class AnimationQueueElement
    {
        public AnimationClip Clip;
        public AnimationPlayConfiguration PlayConfiguration;
        public AnimationTask Task;
    }
}
