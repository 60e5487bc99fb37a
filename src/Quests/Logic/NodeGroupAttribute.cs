/*
 * Class attribute carrying a group name string.
 */
using System;

namespace ElleLia.Core.Quests.Logic
{
    [AttributeUsage(AttributeTargets.Class)]
    public class NodeGroupAttribute : Attribute
    {
        public NodeGroupAttribute(string p_name)
        {
            Name = p_name;
        }

        /// <summary>
        /// Can be reassigned after construction.
        /// </summary>
        public string Name { get; set; }
    }
}
