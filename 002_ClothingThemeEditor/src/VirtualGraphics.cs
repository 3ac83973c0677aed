/*
 * Defines the abstract shape contract that MainEditor walks through, with two concrete shapes: a
 * movable bitmap and a two-point arrow. Each shape handles hit tests, moves by an offset, paints
 * itself and its selection marks, and writes itself into LayoutData at the z-order it is given.
 * For an arrow, IsInAdjustArea records which endpoint was hit and Adjust later moves that
 * endpoint, so the calls must come in that order. A picture is built from a chosen image file or
 * from saved PictureData, and an arrow from two points or from saved ArrowData.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.IO;

namespace ClothingThemeEditor
{
    public abstract class VirtualGraphics
    {
        public abstract bool IsPicked(Point pt);
        public abstract bool IsInAdjustArea(Point pt);

        public abstract void Move(Point ptDis);

        public abstract void Remove();
        public abstract void Adjust(Point pt);
        public abstract void Paint(Graphics graphics);
        public abstract void PaintAdjustArea(Graphics graphics);
        /// <summary>
        /// nZOrder is the shape's index in the editor's list, so shapes must be written in list
        /// order to keep their stacking.
        /// </summary>
        public abstract void ToGraphicsData(LayoutData layoutData, int nZOrder);

        /// <summary>
        /// The editor checks this for every shape before writing any of them; one false cancels the
        /// whole save.
        /// </summary>
        public abstract bool IsToGraphicsData();
    }

    public class Picture : VirtualGraphics
    {
        Image m_Image;
        Rectangle m_Rect;
        string m_fileName;
        /// <summary>
        /// m_file is the local path where the PNG is written and then uploaded during a save.
        /// </summary>
        string m_file;

        public Picture(string strFile)
        {
            // A new picture gets a unique "pic_<guid>.png" name in the temp folder, but nothing is
            // written there until a save.
            m_fileName = "pic_" + System.Guid.NewGuid() + ".png";
            m_file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), m_fileName);
            // Image.FromFile keeps the source file open for as long as m_Image exists.
            m_Image = Image.FromFile(strFile);
            // A new picture starts at the top-left corner at its natural pixel size.
            m_Rect = new Rectangle(0, 0, m_Image.Width, m_Image.Height);
        }

        public Picture(object pictureObj)
        {
            PictureData pictureData = (PictureData)pictureObj;
            m_fileName = pictureData.fileName;
            // Copying into a new Bitmap and disposing the loaded image releases the file, so the
            // editor can delete it after uploading.
            Image cache = Image.FromFile(pictureData.file);
            m_Image = new Bitmap(cache);
            cache.Dispose();
            m_file = pictureData.file;
            // The saved size is restored as well, so the image may be drawn scaled.
            m_Rect = new Rectangle(pictureData.leftTopPt.X, pictureData.leftTopPt.Y, pictureData.Width, pictureData.Height);
        }



        public void Clean()
        {
            m_Image.Dispose();
        }

       

        /// <summary>
        /// Rectangle.Contains excludes the right and bottom edges, so a click exactly on them
        /// misses.
        /// </summary>
        public override bool IsPicked(Point pt)
        {
            if (m_Rect.Contains(pt))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Pictures have no resize handles, so Adjust is never triggered for them.
        /// </summary>
        public override bool IsInAdjustArea(Point pt)
        {
            return false;
        }

        public override void Move(Point ptDis)
        {
            m_Rect.X += ptDis.X;
            m_Rect.Y += ptDis.Y;
        }

        public override void Remove()
        {
            // After Remove the image is disposed, so the shape must not be painted or saved again.
            m_Image.Dispose();
        }

        public override void Adjust(Point pt)
        {
        }

        public override void Paint(Graphics graphics)
        {
            graphics.DrawImage(m_Image, m_Rect);
        }

        public override void PaintAdjustArea(Graphics graphics)
        {
            using Pen pen = new Pen(Brushes.Red, 1);
            // The outline is drawn one pixel outside the image on every side, so it does not cover
            // the picture.
            graphics.DrawRectangle(pen, new Rectangle(m_Rect.X - 1, m_Rect.Y - 1, m_Rect.Width + 2, m_Rect.Height + 2));
        }

        public override void ToGraphicsData(LayoutData layoutData, int nZOrder)
        {
            PictureData pictureData = new PictureData();
            pictureData.zOrder = nZOrder;
            pictureData.fileName = m_fileName;
            pictureData.leftTopPt = new CustomPt(m_Rect.X, m_Rect.Y);
            pictureData.Width = m_Rect.Width;
            pictureData.Height = m_Rect.Height;
            pictureData.file = m_file;
            // The live image is passed on because the save writes the PNG from it; it must still
            // exist at that point.
            pictureData.Image = m_Image;
            layoutData.pictureArray.Add(pictureData);
        }

        public override bool IsToGraphicsData()
        {
            return true;
        }


        private string ImageToPng()
        {
            string file = Path.GetTempFileName();
            using (FileStream fs = new FileStream(file, FileMode.Create))
            {
                m_Image.Save(fs, System.Drawing.Imaging.ImageFormat.Png);
            }
            return file;
        }

    }

    public class Arrow : VirtualGraphics
    {
        Point m_ptStart;
        Point m_ptEnd;

        enum AdjustType
        {
            AdSTART,//在起点
            AdEND,//在终点
            AdNULL
        }
        /// <summary>
        /// m_nRadius is both the half-size of the endpoint handles and the tolerance for grabbing
        /// them.
        /// </summary>
        int m_nRadius = 4;
        /// <summary>
        /// The hit endpoint is recorded here and never reset to AdNULL, so later Adjust calls keep
        /// moving the last endpoint that was hit.
        /// </summary>
        AdjustType m_adType = AdjustType.AdNULL;
        public Arrow(Point ptStart, Point ptEnd)
        {
            m_ptStart = ptStart;
            m_ptEnd = ptEnd;
        }

        public Arrow(object arrowObj)
        {
            ArrowData arrowData = (ArrowData)arrowObj;
            m_ptStart = new Point(arrowData.startPt.X, arrowData.startPt.Y);
            m_ptEnd = new Point(arrowData.endPt.X, arrowData.endPt.Y);
        }

        public override bool IsPicked(Point pt)
        {
            Point minPt, maxPt;
            // The endpoints are ordered by X so the range test and the line equation use a left
            // and a right point.
            if (m_ptStart.X <= m_ptEnd.X)
            {
                minPt = m_ptStart;
                maxPt = m_ptEnd;
            }
            else
            {
                maxPt = m_ptStart;
                minPt = m_ptEnd;
            }
            if (pt.X < minPt.X || pt.X > maxPt.X)//超出线段的x范围
                return false;

            // When the X span is under the radius (nearly vertical), only the Y range is tested.
            if (Math.Abs(minPt.X - maxPt.X) < m_nRadius)//x相等则判断是否在y范围内
            {
                if (pt.Y > Math.Max(m_ptStart.Y, m_ptEnd.Y) || pt.Y < Math.Min(m_ptStart.Y, m_ptEnd.Y))//超出范围
                    return false;
                else
                    return true;
            }

            int nDisX = maxPt.X - pt.X;//以被选择点位原点计算
            int nDisY = maxPt.Y - pt.Y;
            // nDisX is 0 when the click has the same X as the right endpoint, which would give
            // zero below, so the click must be within 2 pixels vertically of that point.
            if (nDisX == 0)//特殊情况，原值不超过一个高亮显示点矩阵范围（2个点显示范围）
            {
                if (Math.Abs(nDisY) < 2)
                    return true;
                else return false;
            }


            // For example, (0,0) to (10,10) clicked at (5,6) gives K=1, B=0 and lineY=5, and |5-6|
            // < 4 counts as a hit.
            float K = (float)(maxPt.Y - minPt.Y) / (float)(maxPt.X - minPt.X);
            float B = maxPt.Y - K * maxPt.X;//计算出方程
            float lineY = K * pt.X + B;//求方程求出直线y在被点击点的值
            // On a horizontal line K is 0, so lineX becomes infinite or NaN and fails its test;
            // the lineY test alone decides, for example (0,5) to (20,5) clicked at (10,7) has a
            // gap of 2 and hits.
            float lineX = (pt.Y - B) / K;
            Debug.Print("LineY" + lineY.ToString());
            Debug.Print("curY" + pt.Y.ToString());
            if (Math.Abs(lineY - pt.Y) < 4 || Math.Abs(lineX-pt.X) < 4)//数值比较相差不到一个高亮矩阵显示点，误差调节
                return true;
            else
                return false;
        }

        public override bool IsInAdjustArea(Point pt)
        {
            // The start is tested first, so when both endpoints are within reach, the start wins.
            if (Math.Abs(pt.X - m_ptStart.X) <= m_nRadius && Math.Abs(pt.Y - m_ptStart.Y) <= m_nRadius)
            {
                m_adType = AdjustType.AdSTART;
                return true;
            }
            if (Math.Abs(pt.X - m_ptEnd.X) <= m_nRadius && Math.Abs(pt.Y - m_ptEnd.Y) <= m_nRadius)
            {
                m_adType = AdjustType.AdEND;
                return true;
            }
            return false;
        }

        public override void Move(Point ptDis)
        {
            m_ptStart.X += ptDis.X;
            m_ptStart.Y += ptDis.Y;
            m_ptEnd.X += ptDis.X;
            m_ptEnd.Y += ptDis.Y;
        }

        public override void Remove()
        {
        }

        public override void Adjust(Point pt)
        {
            // With no endpoint ever recorded, AdNULL falls through and nothing moves.
            switch (m_adType)
            {
                case AdjustType.AdSTART:
                    m_ptStart = pt;
                    break;
                case AdjustType.AdEND:
                    m_ptEnd = pt;
                    break;
            }
        }

        public override void Paint(Graphics graphics)
        {
            // Anti-aliasing is set on the shared Graphics, so it stays on for anything drawn after
            // it in the same paint.
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using Pen pen = new Pen(Color.Black, 2);
            using AdjustableArrowCap cap = new AdjustableArrowCap(5, 5);
            pen.StartCap = LineCap.NoAnchor;
            // The 5-by-5 arrowhead sits at m_ptEnd, so swapping the endpoints reverses the arrow's
            // direction.
            pen.CustomEndCap = cap;
            graphics.DrawLine(pen, m_ptStart, m_ptEnd);
        }

        public override void PaintAdjustArea(Graphics graphics)
        {
            // Each handle is a circle of diameter 8 centred on its endpoint, with its inside
            // filled white at diameter 6.
            int nX = m_ptStart.X - m_nRadius;
            int nY = m_ptStart.Y - m_nRadius;
            int nX2 = m_ptEnd.X - m_nRadius;
            int nY2 = m_ptEnd.Y - m_nRadius;
            int nLength = m_nRadius * 2;
            int nLength2 = nLength - 2;
            using Pen pen = new Pen(Color.Black, 1);
            graphics.DrawEllipse(pen, nX, nY, nLength, nLength);
            graphics.DrawEllipse(pen, nX2, nY2, nLength, nLength);
            graphics.FillEllipse(Brushes.White, nX + 1, nY + 1, nLength2, nLength2);
            graphics.FillEllipse(Brushes.White, nX2 + 1, nY2 + 1, nLength2, nLength2);
        }

        /// <summary>
        /// Only the two endpoints and the z-order are saved; m_adType is not.
        /// </summary>
        public override void ToGraphicsData(LayoutData layoutData, int nZOrder)
        {
            ArrowData arrowData = new ArrowData();
            arrowData.zOrder = nZOrder;
            arrowData.startPt = new CustomPt(m_ptStart.X, m_ptStart.Y);
            arrowData.endPt = new CustomPt(m_ptEnd.X, m_ptEnd.Y);
            layoutData.arrowArray.Add(arrowData);
        }

        public override bool IsToGraphicsData()
        {
            return true;
        }
    }
}
