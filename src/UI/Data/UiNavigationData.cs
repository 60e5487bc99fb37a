/*
 * Serializable settings holding a single navigation flag, OnlyMouseNavigation.
 */
using System;

namespace ElleLia.Core.UI.Data
{
    [Serializable]
    public class UiNavigationData
    {
        public bool OnlyMouseNavigation;
    }
}
