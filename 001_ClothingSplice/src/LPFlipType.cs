/*
 * Four flip settings for a layer picture: None, Horiz, Vertical and HxV.
 */
using System;

namespace ClothingSplice
{
    public enum LPFlipType
    {
        None,
        Horiz,
        Vertical,
        HxV
    };
}
