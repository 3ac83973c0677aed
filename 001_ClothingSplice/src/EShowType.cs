using System;
using String = System.String;

namespace ClothingSplice
{
    /// <summary>
    /// Which kind of adjustment is being shown.
    /// </summary>
    public enum EShowType
    {
        ROTATE,
        SCALE,
    };
}
