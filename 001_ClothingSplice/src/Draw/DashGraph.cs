/*
 * Two-point line drawn with a dotted pen. Points are stored relative to the owning LayerPicture's
 * Rect, and PushBack fills the first two slots and then keeps replacing the second. The shape is
 * complete once two points exist. Hit testing and endpoint picking add lp.Rect back to get
 * picture-box coordinates. AdjustImgSize shrinks the layer to the line's bounding box plus pen
 * padding and rewrites the points relative to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

using ClothingSplice.Draw;

namespace ClothingSplice.Draw
{
    class DashGraph : Graph
    {
        public DashGraph()
        {
            m_DrawType = PictureMgr.DrawType.DASH;
            // Only the dash style is changed here; the pen object itself comes from the base
            // class.
            m_Pen.DashStyle = DashStyle.Dot;
        }

        public DashGraph(Pen pen)
        {
            m_DrawType = PictureMgr.DrawType.DASH;
            m_Pen = (Pen)pen.Clone();
            m_Pen.DashStyle = DashStyle.Dot;
        }

        public DashGraph(List<Point> ptList)
        {
            m_DrawType = PictureMgr.DrawType.DASH;
            for (int i = 0; i < ptList.Count; i++)
                m_relativePoints.Add(ptList[i]);
            m_Pen.DashStyle = DashStyle.Dot;
        }

        public override void DrawGrap(Graphics graphTemp, PointF ptNext) 
        {
            // The preview point is appended just for the DrawLine call and removed straight after,
            // so the stored points stay unchanged; with fewer than two points nothing is drawn.
            if (m_relativePoints.Count > 1)
            {
                m_relativePoints.Add(ptNext);
                graphTemp.DrawLine(m_Pen, m_relativePoints[0], m_relativePoints[m_relativePoints.Count - 1]);
                m_relativePoints.RemoveAt(m_relativePoints.Count - 1);
            }
        }

        public override void DrawGrap(Graphics graphTemp)
        {
            if (m_relativePoints.Count > 1)
            {
                graphTemp.DrawLine(m_Pen, m_relativePoints[0], m_relativePoints[m_relativePoints.Count - 1]);
            }
        }

        public override bool PushBack(PointF pt)
        {
            // The first two calls add the start and end; later calls overwrite the end. A drag
            // through (10,10), (20,5) and (30,40) leaves [(10,10),(30,40)].
            if (m_relativePoints.Count < 2)
            {
                m_relativePoints.Add(pt);
            }
            else
            {
                m_relativePoints[1] = pt;
            }
            return true;
        }

        public override bool Completed()
        {
            if (m_relativePoints.Count > 1)
            {
                BComplete = true;
            }
            return BComplete;
        }

        public override bool Contain(PointF ptf, LayerPicture lp)
        {
            bool bContain = false;
            if (m_relativePoints.Count < 2)
                bContain = false;
            else
            {
                List<PointF> plist = new List<PointF>();
                for (int i = 0; i < 2; i++)
                {
                    // Both stored points are moved to picture-box coordinates by adding the
                    // layer's top-left corner.
                    plist.Add(new PointF(m_relativePoints[i].X + lp.Rect.X, m_relativePoints[i].Y + lp.Rect.Y));
                }
                if (PointInLine(plist[0], plist[1], ptf, 4))
                {
                    bContain = true;
                }
            }
            return bContain;
        }

        public override bool AdjustImgSize(LayerPicture lp)
        {
            if (m_relativePoints.Count < 2)
                return false;
            List<PointF> plist = new List<PointF>();
            for (int i = 0; i < 2; i++)
            {
                plist.Add(new PointF(m_relativePoints[i].X + lp.Rect.X, m_relativePoints[i].Y + lp.Rect.Y));
            }
            // With pen width 2 and points (50,80) and (10,20): ptMin is (10,20), width 40 and
            // height 60. The new relative points are (42,62) and (2,2), and the new Rect is (8,18)
            // with size 44 by 64.
            PointF ptMin = new PointF(Math.Min(plist[0].X, plist[1].X),
                                      Math.Min(plist[0].Y, plist[1].Y));
            PointF ptMax = new PointF(Math.Max(plist[0].X, plist[1].X),
                                      Math.Max(plist[0].Y, plist[1].Y));
            float fWidth = ptMax.X - ptMin.X;
            float fHeight = ptMax.Y - ptMin.Y;
            for (int i = 0; i < 2; i++)
            {
                m_relativePoints[i] = new PointF(plist[i].X - ptMin.X + (int)m_Pen.Width, plist[i].Y - ptMin.Y + (int)m_Pen.Width);
            }
            if (lp.m_renderImg != null)
            {
                lp.m_renderImg.Dispose();
            }
            // A purely horizontal or vertical line gets at least twice the pen width in that
            // direction before padding, so the bitmap is still several pen widths thick.
            if (fWidth < m_Pen.Width * 2)
                fWidth = m_Pen.Width * 2;
            if (fHeight < m_Pen.Width * 2)
                fHeight = m_Pen.Width * 2;
            Rectangle rt = new Rectangle((int)(ptMin.X - m_Pen.Width), (int)(ptMin.Y - m_Pen.Width), (int)(fWidth + 2 * m_Pen.Width), (int)(fHeight + 2 * m_Pen.Width));
            lp.m_renderImg = new Bitmap((int)(fWidth + 2 * m_Pen.Width), (int)(fHeight + 2 * m_Pen.Width));
            lp.Rect = rt;
            return true;
        }

        public override bool ShowPoint(Graphics gp)
        {
            using SolidBrush sd = new SolidBrush(Color.FromArgb(255, 0, 0));
            for (int i = 0; i < 2; i++)
            {
                // Draws an 8 by 8 red handle centred on each endpoint, in layer-relative
                // coordinates.
                gp.FillRectangle(sd, m_relativePoints[i].X - 4, m_relativePoints[i].Y - 4, 8, 8);
            }
            return true;
        }

        public override bool SelectPoint(PointF ptf, LayerPicture lp)
        {
            // When the shape itself is not selected, endpoint picking is off and any earlier point
            // selection is cleared.
            if (!Select)
            {
                BPointSelect = false;
                return false;
            }
            for (int i = 0; i < 2; i++)
            {
                PointF real = new PointF(m_relativePoints[i].X + lp.Rect.X,
                                         m_relativePoints[i].Y + lp.Rect.Y);

                // An endpoint is picked when the mouse is within 2 pixels of it on both axes, and
                // the first match wins; a miss leaves BPointSelect unchanged.
                if ((Math.Abs(ptf.X - real.X) <= 2) && (Math.Abs(ptf.Y - real.Y) <= 2))
                {
                    BPointSelect = true;
                    ISelectedIndex = i;
                    return true;
                }
            }
            return false;
        }

        public override Graph Clone()
        {
            // Pen, brush and point lists are duplicated rather than shared, so editing the copy
            // does not touch this shape.
            DashGraph newGraph = new DashGraph();
            newGraph.m_Pen = (Pen)m_Pen.Clone();               
            newGraph.m_Brush = (Brush)m_Brush.Clone();          
            newGraph.m_DrawType = m_DrawType;         
            for (int i = 0; i < m_relativePoints.Count; i++)
                newGraph.m_relativePoints.Add(new PointF(m_relativePoints[i].X, m_relativePoints[i].Y));
            for (int i = 0; i < m_realPoints.Count; i++)
                newGraph.m_realPoints.Add(new PointF(m_realPoints[i].X, m_realPoints[i].Y));
            newGraph.m_bComplete = m_bComplete; 
            newGraph.m_pfNextPoint = new PointF(m_pfNextPoint.X, m_pfNextPoint.Y);
            newGraph.m_bNextPointValid = m_bNextPointValid;    
            return newGraph;
        }
    }
}
