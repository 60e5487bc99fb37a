/*
 * Animation data assets pair a clip with a sound event, play options and frame-based events. They
 * report their display name and frame count from the clip, so an entry with no clip gets an empty
 * name and zero frames. The inspector limits the play speed modifier to 0.1 through 4.
 */
using System;
using System.Collections.Generic;
using AK.Wwise;
using ElleLia.Core.Architecture.Data;
using UnityEngine;
using UnityEngine.Serialization;

namespace ElleLia.Core.Animator.Data
{
    [Serializable]
    public class PlayOptions
    {
        [Tooltip("Layer on animation will be played")]
        public AnimationLayerDefinitionSO PlayLayer;

        [Range(0.1f, 4f)]
        public float SpeedModifier = 1f;
    }

    [Serializable]
    public class EventSetOptions
    {
        public int                       EventInvokeFrame;
        public AnimationEventDefinitionSO EventDefinition;
    }
    
    public class AnimationDataSO : DatabaseElementSO
    {
        public AnimationClip  Animation;
        public AK.Wwise.Event MainSfx;

        [SerializeField]
        public PlayOptions   PlayOptions;

        [SerializeField]
        public List<EventSetOptions> AnimationEvents;
        
        
        public override string ElementName => this.Animation != null ? this.Animation.name : "";
        
        public int AnimationFrames
        {
            get
            {
                if (this.Animation == null)
                    return 0;

                // Frames are rounded down, so a 30 fps clip of 1.5 s gives 45 and one of 1.01 s
                // gives 30.
                return Mathf.FloorToInt(this.Animation.frameRate * this.Animation.length);
            }
        }
    }
}
