/*
 * Stores a navigation graph as a list of nodes that point to each other by GUID strings, each with
 * a position and up to four directional exits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElleLia.Core.UI.Data
{
    [Serializable]
    public class NavigationContainer : ScriptableObject
    {
        [SerializeField] public List<NavigationNodeData> NodeDatas = new List<NavigationNodeData>();
    }
    
    [Serializable]
    public class NavigationNodeData
    {
        public string GUID;
        public string Name;
        public Vector2 Position;
        public string ExitLeftGUID;
        public string ExitRightGUID;
        public string ExitUpGUID;
        public string ExitDownGUID;
    }
}
