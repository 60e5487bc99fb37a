/*
 * A flags enum, so Fade and Resize combine into the value 3.
 */
using System;

namespace ElleLia.Core.UI.Logic
{
    [Flags]
    public enum DragOption
    {
        None = 0,
        Fade = 1,
        Resize = 2
    }
}
