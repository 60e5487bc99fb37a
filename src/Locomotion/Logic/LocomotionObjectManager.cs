/*
 * Base for locomotion managers on an object container. It links to the object's animator manager,
 * writes the Grounded and Stand animator parameters every tick, and swaps the idle and sprint
 * clips whenever the animation set changes. Subclasses supply IsGrounded and IsMoving and hook in
 * through OnInitialize, OnDispose and OnTick, each of which runs after the base work.
 * InitializeElement must run before TickElement or DisposeElement, because both use the animator
 * manager it fetches.
 */
namespace ElleLia.Core.Locomotion.Logic
{
    using ElleLia.Core.Animator.Data;
    using ElleLia.Core.Animator.Logic;
    using ElleLia.Core.Architecture.Data;
    using ElleLia.Core.Architecture.Logic;
    using UnityEngine;

    public abstract class LocomotionObjectManager : LogicManager<IObjectContainer>, ILocomotionObjectManager
    {
        /// <summary>
        /// Animator.StringToHash turns the parameter names into ids once, so the per-tick SetFloat
        /// calls pass ints instead of strings.
        /// </summary>
        protected static readonly int K_SPEED_Z = Animator.StringToHash("Speed-Z");
        protected static readonly int K_SPEED_X = Animator.StringToHash("Speed-X");
        protected static readonly int K_SPEED_Y = Animator.StringToHash("Speed-Y");
        protected static readonly int K_SURFACE_SPEED = Animator.StringToHash("Movement");
        protected static readonly int K_PIVOT_SPEED = Animator.StringToHash("Pivot");

        protected static readonly int K_GROUNDED = Animator.StringToHash("Grounded");
        protected static readonly int K_STAND = Animator.StringToHash("Stand");

        protected IAnimatorObjectManager AnimatorManager;

        protected const string N_STAND_IDLE = "Human@Stand_Idle";
        protected const string N_STAND_F    = "Human@Stand_Fast_F";

        public virtual bool IsGrounded { get; }
        public virtual bool IsMoving { get; }

        public LocomotionObjectManager(IObjectContainer p_container) : base(p_container)
        {
        }

        public void InitializeElement()
        {
            this.AnimatorManager = Container.GetElement<IAnimatorObjectManager>();
            this.AnimatorManager.OnSetChanged += this.StateChangedHandler;
            this.OnInitialize();
        }

        public void DisposeElement()
        {
            this.AnimatorManager.OnSetChanged -= this.StateChangedHandler;
            this.OnDispose();
        }

        public void TickElement()
        {
            var animator = this.AnimatorManager.Animator;
            // Grounded is sent as a float, 1 or 0, and Stand is pinned to 1 on every tick; both
            // are written before the subclass's OnTick runs.
            animator.SetFloat(K_GROUNDED, this.IsGrounded ? 1 : 0);
            animator.SetFloat(K_STAND, 1);
            this.OnTick();
        }

        public void Stand()
        {
        }

        private void StateChangedHandler(AnimationSetSO p_animationState)
        {
            LocomotionAnimationsDataSO locomotionData = p_animationState.Locomotion;
            // A set without locomotion data leaves the current idle and sprint overrides as they
            // were.
            if (locomotionData == null)
            {
                return;
            }

            // A missing idle or sprint entry assigns null to that slot instead of throwing.
            this.AnimatorManager.AnimatorController[N_STAND_IDLE] = locomotionData.IdleAnimationData?.Animation;
            this.AnimatorManager.AnimatorController[N_STAND_F] = locomotionData.SprintAnimationData?.Animation;
        }

        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnDispose()
        {
        }

        protected virtual void OnTick()
        {
        }
    }
}
