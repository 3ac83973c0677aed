/*
 * Groups nine points as a plain value type, one for each position in AdjustType from LeftTop
 * through Rotate.
 */
using System;
using System.Drawing;

namespace ClothingSplice
{
    public struct AdjustAreaPts
    {
        public Point leftTop;
        public Point topCenter;
        public Point rightTop;
        public Point left;
        public Point right;
        public Point leftBottom;
        public Point bottomCenter;
        public Point rightBottom;
        public Point rotate;
    }
}
