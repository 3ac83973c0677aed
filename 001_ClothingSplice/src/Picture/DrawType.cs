/*
 * Kinds of drawable item, from NONE through lines, shapes and curves to PICTUR, TEXT and GRID.
 */
using System;


namespace ClothingSplice.Picture
{
    public enum DrawType
    {
        NONE,
        LINE,
        RECTANGLE,
        ELLIPSE,
        POLYGON,
        ARC,
        CURVE,
        BEZIER,
        PICTUR,
        TEXT,
        GRID,
    }
}
