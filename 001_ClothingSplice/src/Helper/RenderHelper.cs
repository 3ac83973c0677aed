using System.Drawing;

namespace ClothingSplice.Helper
{
    public static class RenderHelper
    {
        /// <summary>
        /// 由两个对角点得到宽高为正的矩形
        /// </summary>
        public static Rectangle AdjustDrawRect(int nX1, int nY1, int nX2, int nY2)
        {
            return new Rectangle(System.Math.Min(nX1, nX2), System.Math.Min(nY1, nY2), System.Math.Abs(nX1 - nX2), System.Math.Abs(nY1 - nY2));
        }

        /// <summary>
        /// 以centerPt为圆心画半径nRadius的圆（调整点）
        /// </summary>
        public static void RenderCircle(Graphics graphics, Pen pen, Point centerPt, int nRadius)
        {
            graphics.DrawEllipse(pen, centerPt.X - nRadius, centerPt.Y - nRadius, nRadius * 2, nRadius * 2);
        }
    }
}
