/*
 * Serializable pair of a time mode and a scale limited to 0–4 in the Inspector.
 */
using System;
using UnityEngine;

namespace ElleLia.Core.Time.Data
{
    [Serializable]
    public struct TimeConfiguration
    {
        public TimeMode TimeMode;
        [Range(0f, 4f)]
        public float Scale;
    }
}
