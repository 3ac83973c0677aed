using System;
using System.Collections.Generic;
using System.Drawing;

namespace ClothingSplice.Draw
{
    /// <summary>
    /// A curve through every clicked point. While it is drawn, the next point follows the mouse
    /// (PushNextPoint); it is complete only when BComplete is set, on a right click.
    /// </summary>
    class CurveGraph : Graph
    {
        public CurveGraph()
        {
            m_DrawType = PictureMgr.DrawType.CURVE;
        }

        public CurveGraph(Pen pen)
        {
            m_DrawType = PictureMgr.DrawType.CURVE;
            m_Pen = (Pen)pen.Clone();
        }

        List<PointF> Points(bool bWithNext)
        {
            List<PointF> points = new List<PointF>(m_relativePoints);
            if (bWithNext && m_bNextPointValid && !m_bComplete)
            {
                points.Add(m_pfNextPoint);
            }
            return points;
        }

        public override void DrawGrap(Graphics graphTemp, PointF ptNext)
        {
            List<PointF> points = Points(false);
            points.Add(ptNext);
            if (points.Count > 1)
            {
                graphTemp.DrawCurve(m_Pen, points.ToArray());
            }
        }

        public override void DrawGrap(Graphics graphTemp)
        {
            List<PointF> points = Points(true);
            if (points.Count > 1)
            {
                graphTemp.DrawCurve(m_Pen, points.ToArray());
            }
        }

        public override bool PushBack(PointF fpt)
        {
            // A press on the last point again adds nothing.
            if (m_relativePoints.Count == 0 || m_relativePoints[m_relativePoints.Count - 1] != fpt)
            {
                m_relativePoints.Add(fpt);
            }
            return true;
        }

        public override bool Completed()
        {
            return BComplete;
        }

        public override bool Contain(PointF ptf, LayerPicture lp)
        {
            for (int i = 0; i + 1 < m_relativePoints.Count; i++)
            {
                PointF pt1 = new PointF(m_relativePoints[i].X + lp.Rect.X, m_relativePoints[i].Y + lp.Rect.Y);
                PointF pt2 = new PointF(m_relativePoints[i + 1].X + lp.Rect.X, m_relativePoints[i + 1].Y + lp.Rect.Y);
                if (PointInLine(pt1, pt2, ptf, 4))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Shrinks the layer to the points' bounding box plus a pen-width margin, as StraightGraph
        /// does for its two points.
        /// </summary>
        public override bool AdjustImgSize(LayerPicture lp)
        {
            if (m_relativePoints.Count < 2)
                return false;
            float fMinX = float.MaxValue, fMinY = float.MaxValue, fMaxX = float.MinValue, fMaxY = float.MinValue;
            foreach (PointF pt in m_relativePoints)
            {
                fMinX = Math.Min(fMinX, pt.X + lp.Rect.X);
                fMinY = Math.Min(fMinY, pt.Y + lp.Rect.Y);
                fMaxX = Math.Max(fMaxX, pt.X + lp.Rect.X);
                fMaxY = Math.Max(fMaxY, pt.Y + lp.Rect.Y);
            }
            for (int i = 0; i < m_relativePoints.Count; i++)
            {
                m_relativePoints[i] = new PointF(m_relativePoints[i].X + lp.Rect.X - fMinX + m_Pen.Width * 2, m_relativePoints[i].Y + lp.Rect.Y - fMinY + m_Pen.Width * 2);
            }
            // The curve can swing past its points, so the margin is two pen widths.
            float fWidth = Math.Max(fMaxX - fMinX, m_Pen.Width * 2) + 4 * m_Pen.Width;
            float fHeight = Math.Max(fMaxY - fMinY, m_Pen.Width * 2) + 4 * m_Pen.Width;
            if (lp.m_renderImg != null)
            {
                lp.m_renderImg.Dispose();
            }
            lp.m_renderImg = new Bitmap((int)fWidth, (int)fHeight);
            lp.Rect = new Rectangle((int)(fMinX - m_Pen.Width * 2), (int)(fMinY - m_Pen.Width * 2), (int)fWidth, (int)fHeight);
            lp.SrcImage = (Image)lp.m_renderImg.Clone();
            return true;
        }

        public override bool ShowPoint(Graphics gp)
        {
            SolidBrush sd = new SolidBrush(Color.FromArgb(255, 0, 0));
            foreach (PointF pt in m_relativePoints)
            {
                gp.FillRectangle(sd, pt.X - 4, pt.Y - 4, 8, 8);
            }
            return true;
        }

        public override bool SelectPoint(PointF ptf, LayerPicture lp)
        {
            if (!Select)
            {
                BPointSelect = false;
                return false;
            }
            for (int i = 0; i < m_relativePoints.Count; i++)
            {
                if (Math.Abs(ptf.X - (m_relativePoints[i].X + lp.Rect.X)) <= 2 && Math.Abs(ptf.Y - (m_relativePoints[i].Y + lp.Rect.Y)) <= 2)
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
            CurveGraph newGraph = new CurveGraph();
            newGraph.m_Pen = (Pen)m_Pen.Clone();
            newGraph.m_Brush = (Brush)m_Brush.Clone();
            newGraph.m_relativePoints.AddRange(m_relativePoints);
            newGraph.m_realPoints.AddRange(m_realPoints);
            newGraph.m_bPointSelect = m_bPointSelect;
            newGraph.m_iSelectedIndex = m_iSelectedIndex;
            newGraph.m_bSelect = m_bSelect;
            newGraph.m_bComplete = m_bComplete;
            newGraph.m_pfNextPoint = m_pfNextPoint;
            newGraph.m_bNextPointValid = m_bNextPointValid;
            return newGraph;
        }
    }
}
