/*
 * Republishes Unity's OnCollisionEnter message as a C# event, so other code can react to this
 * GameObject's collisions.
 */
using System;
using UnityEngine;

namespace ElleLia.Core.Architecture.Logic
{
    public class MonoMessagesReceiver : MonoBehaviour
    {
        public event Action<Collision> CollisionEnter;

        private void OnCollisionEnter(Collision p_collision)
        {
            CollisionEnter?.Invoke(p_collision);
        }
    }
}
