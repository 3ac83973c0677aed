using System.Drawing;

namespace ClothingSplice.Helper
{
    public static class PolygonHelper
    {
        /// <summary>
        /// pt是否在以centerPt为圆心、nRadius为半径的圆内（含圆周）
        /// </summary>
        public static bool IsInCircle(Point pt, Point centerPt, int nRadius)
        {
            int dx = pt.X - centerPt.X;
            int dy = pt.Y - centerPt.Y;
            return dx * dx + dy * dy <= nRadius * nRadius;
        }

        /// <summary>
        /// pt是否在多边形fences内（射线法）
        /// </summary>
        public static bool PointInFences(Point pt, Point[] fences)
        {
            bool bIn = false;
            for (int i = 0, j = fences.Length - 1; i < fences.Length; j = i++)
            {
                if ((fences[i].Y > pt.Y) != (fences[j].Y > pt.Y) &&
                    pt.X < (double)(fences[j].X - fences[i].X) * (pt.Y - fences[i].Y) / (fences[j].Y - fences[i].Y) + fences[i].X)
                {
                    bIn = !bIn;
                }
            }
            return bIn;
        }
    }
}
