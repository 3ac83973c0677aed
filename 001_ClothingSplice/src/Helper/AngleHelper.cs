using System;
using System.Drawing;

namespace ClothingSplice.Helper
{
    /// <summary>
    /// 旋转坐标换算。角度顺时针为正，与Graphics.RotateTransform一致（y轴向下）。
    /// </summary>
    public static class AngleHelper
    {
        public static float AngleToRadian(float fAngle)
        {
            return (float)(fAngle * Math.PI / 180);
        }

        /// <summary>
        /// pt绕centerPt旋转fRadian后的坐标
        /// </summary>
        public static Point CalcRotateCoord(float fRadian, Point pt, Point centerPt)
        {
            double dx = pt.X - centerPt.X;
            double dy = pt.Y - centerPt.Y;
            return new Point((int)Math.Round(centerPt.X + dx * Math.Cos(fRadian) - dy * Math.Sin(fRadian)),
                             (int)Math.Round(centerPt.Y + dx * Math.Sin(fRadian) + dy * Math.Cos(fRadian)));
        }

        /// <summary>
        /// 旋转后的坐标pt在旋转前的位置（反向旋转）
        /// </summary>
        public static Point CalcRotateCoordBefore(float fRadian, Point pt, Point centerPt)
        {
            return CalcRotateCoord(-fRadian, pt, centerPt);
        }
    }
}
