/*
 * Solid two-point line. Points are kept relative to the owning LayerPicture's Rect, and PushBack
 * adds a start and an end and then keeps replacing the end while dragging. The shape is complete
 * once two points exist. Contain and SelectPoint add lp.Rect back to test against picture-box
 * coordinates. AdjustImgSize shrinks the layer's Rect, render bitmap and source image to the
 * line's padded bounding box and rewrites the points relative to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

using ClothingSplice.Draw;

namespace ClothingSplice.Draw
{
    class StraightGraph:Graph
    {
        public StraightGraph()
        {
            m_DrawType = PictureMgr.DrawType.STRAIGHT;
        }

        public StraightGraph(Pen pen)
        {
            m_DrawType = PictureMgr.DrawType.STRAIGHT;
            // The caller's pen is cloned, so later changes to it leave this line unaffected.
            m_Pen = (Pen)pen.Clone();
        }

        public StraightGraph(List<PointF> ptList)
        {
            m_DrawType = PictureMgr.DrawType.STRAIGHT;
            for (int i = 0; i < ptList.Count; i++)
                m_relativePoints.Add(ptList[i]);
        }

        public override void DrawGrap( Graphics graphTemp, PointF ptNext )
        {
            // The preview point is added only for the DrawLine call and removed straight after, so
            // the line follows the mouse without altering the stored points.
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

        public override bool PushBack(PointF fpt)
        {
            // The first two calls store the start and end; later calls overwrite the end. Pushing
            // (0,0), (4,4) and then (9,2) leaves [(0,0),(9,2)].
            if (m_relativePoints.Count < 2)
            {
                m_relativePoints.Add(fpt);
            }
            else
            {
                m_relativePoints[1] = fpt;
            }
            return true;
        }

        public override bool Completed()
        {
            // Completion turns on at two points, and this method never turns it off again.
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
                    // The layer's top-left corner is added to each relative point to compare
                    // against the picture-box point.
                    plist.Add(new PointF(m_relativePoints[i].X + lp.Rect.X, m_relativePoints[i].Y + lp.Rect.Y));
                }
                if (PointInLine(plist[0], plist[1], ptf,4))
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
            // With pen width 1 and points (5,5) and (5,30): width 0 is raised to 2 and height
            // stays 25. The relative points become (1,1) and (1,26), and Rect is (4,4) with size 4
            // by 27.
            PointF ptMin = new PointF(Math.Min(plist[0].X, plist[1].X),
                                      Math.Min(plist[0].Y, plist[1].Y));
            PointF ptMax = new PointF(Math.Max(plist[0].X, plist[1].X),
                                      Math.Max(plist[0].Y, plist[1].Y));
            float fWidth = ptMax.X - ptMin.X;
            float fHeight = ptMax.Y - ptMin.Y;
            for (int i = 0; i < 2; i++)
            {
                m_relativePoints[i] = new PointF(plist[i].X - ptMin.X + m_Pen.Width, plist[i].Y - ptMin.Y + m_Pen.Width);
            }
            if (lp.m_renderImg != null)
            {
                lp.m_renderImg.Dispose();
            }
            if (fWidth < m_Pen.Width * 2)
                fWidth = m_Pen.Width * 2;
            if (fHeight < m_Pen.Width * 2)
                fHeight = m_Pen.Width * 2;
            // The rectangle starts one pen width above and left of the bounding box and extends
            // one pen width beyond it on every side.
            Rectangle rt = new Rectangle((int)(ptMin.X - m_Pen.Width), (int)(ptMin.Y - m_Pen.Width), (int)(fWidth + 2 * m_Pen.Width), (int)(fHeight + 2 * m_Pen.Width));
            lp.m_renderImg = new Bitmap((int)(fWidth + 2 * m_Pen.Width), (int)(fHeight + 2 * m_Pen.Width));
            lp.Rect = rt;
            // SrcImage gets its own clone of the new blank render bitmap, so the two can be drawn
            // on and disposed independently.
            lp.SrcImage = (Image)lp.m_renderImg.Clone();
            return true;
        }

        public override bool ShowPoint(Graphics gp)
        {
            using SolidBrush sd = new SolidBrush(Color.FromArgb(255, 0, 0));
            for (int i = 0; i < 2; i++)
            {
                // Each endpoint gets an 8 by 8 red square centred on it, in layer-relative
                // coordinates.
                gp.FillRectangle(sd, m_relativePoints[i].X - 4, m_relativePoints[i].Y - 4, 8, 8);
            }
            return true;
        }

        public override bool SelectPoint(PointF ptf, LayerPicture lp)
        {
            // Endpoint picking only works while the whole shape is selected; otherwise any earlier
            // endpoint selection is cleared.
            if (!Select)
            {
                BPointSelect = false;
                return false;
            }
            for (int i = 0; i < 2; i++)
            {
                PointF real = new PointF(m_relativePoints[i].X + lp.Rect.X,
                                         m_relativePoints[i].Y + lp.Rect.Y);

                // A hit needs the mouse within 2 pixels of the endpoint on both axes; the start
                // point is checked first, and a miss leaves BPointSelect unchanged.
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
            // Besides pen, brush and both point lists, the copy also carries the selection state:
            // whether the shape is selected, whether an endpoint is selected, and which one.
            StraightGraph newGraph = new StraightGraph();
            newGraph.m_Pen = (Pen)m_Pen.Clone();
            newGraph.m_Brush = (Brush)m_Brush.Clone();
            newGraph.m_DrawType = m_DrawType;
            for (int i = 0; i < m_relativePoints.Count; i++)
                newGraph.m_relativePoints.Add(new PointF(m_relativePoints[i].X, m_relativePoints[i].Y));
            for (int i = 0; i < m_realPoints.Count; i++)
                newGraph.m_realPoints.Add(new PointF(m_realPoints[i].X, m_realPoints[i].Y));
            newGraph.m_bPointSelect = m_bPointSelect;
            newGraph.m_iSelectedIndex = m_iSelectedIndex;
            newGraph.m_bSelect = m_bSelect;
            newGraph.m_bComplete = m_bComplete;
            newGraph.m_pfNextPoint = new PointF(m_pfNextPoint.X, m_pfNextPoint.Y);
            newGraph.m_bNextPointValid = m_bNextPointValid;
            return newGraph;
        }
    }
}
