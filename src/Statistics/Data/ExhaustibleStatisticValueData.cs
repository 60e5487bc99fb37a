/*
 * Serialized description of one exhaustible statistic field: either a constant, kept at zero or
 * above in the inspector, or a reference to a parent statistic by ID.
 */
using System;
using ElleLia.Core.Architecture.Data;
using UnityEngine;

namespace ElleLia.Core.Statistics.Data
{
    [Serializable]
    public class ExhaustibleStatisticValueData
    {
        public float ConstValue => _constValue;
        public bool HasParentValue => _hasParentValue;
        public UintID ParentStatisticID => _parentStatID;

        [SerializeField][Min(0)]
        private float _constValue;
        [SerializeField][HideInInspector]
        private bool _hasParentValue;
        [SerializeField][HideInInspector]
        private UintID _parentStatID;
    }
}
