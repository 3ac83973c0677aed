/*
 * Two display modes, rotate and scale, as a plain enumeration.
 */
using System;

namespace ClothingSplice
{
    public enum EShowType
    {
        ROTATE,
        SCALE,
    };
}
