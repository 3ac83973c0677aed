using System;
using System.Collections.Generic;
using System.Drawing;

namespace ClothingSplice.Draw
{
    /// <summary>
    /// A shape drawn on a layer. Its points are relative to the owning layer's Rect; a shape is
    /// complete once its last point is set, and a selected shape shows its points as handles.
    /// </summary>
    public abstract class Graph
    {
        protected PictureMgr.DrawType m_DrawType = PictureMgr.DrawType.NONE;
        protected Pen m_Pen = new Pen(Color.FromArgb(255, 0, 0, 0));
        protected Brush m_Brush = new SolidBrush(Color.FromArgb(255, 0, 0, 0));
        protected List<PointF> m_relativePoints = new List<PointF>();   //相对图层的顶点
        protected List<PointF> m_realPoints = new List<PointF>();       //窗口坐标的顶点
        protected bool m_bPointSelect = false;   //是否选中了某个顶点
        protected int m_iSelectedIndex = -1;     //选中顶点的序号
        protected bool m_bSelect = false;        //图形是否被选中
        protected bool m_bComplete = false;      //图形是否绘制完成
        protected PointF m_pfNextPoint;          //跟随鼠标的下个顶点（曲线）
        protected bool m_bNextPointValid = false;

        public bool BComplete
        {
            get { return m_bComplete; }
            set { m_bComplete = value; }
        }

        public bool Select
        {
            get { return m_bSelect; }
            set { m_bSelect = value; }
        }

        public bool BPointSelect
        {
            get { return m_bPointSelect; }
            set { m_bPointSelect = value; }
        }

        public int ISelectedIndex
        {
            get { return m_iSelectedIndex; }
            set { m_iSelectedIndex = value; }
        }

        public bool BNextPointValid
        {
            get { return m_bNextPointValid; }
            set { m_bNextPointValid = value; }
        }

        public abstract void DrawGrap(Graphics graphTemp, PointF ptNext);
        public abstract void DrawGrap(Graphics graphTemp);
        public abstract bool PushBack(PointF fpt);
        public abstract bool Completed();
        public abstract bool Contain(PointF ptf, LayerPicture lp);
        public abstract bool AdjustImgSize(LayerPicture lp);
        public abstract bool ShowPoint(Graphics gp);
        public abstract bool SelectPoint(PointF ptf, LayerPicture lp);
        public abstract Graph Clone();

        /// <summary>
        /// 设置跟随鼠标的下个顶点
        /// </summary>
        public virtual void PushNextPoint(PointF pt)
        {
            m_pfNextPoint = pt;
            m_bNextPointValid = true;
        }

        /// <summary>
        /// 把选中的顶点移到窗口坐标ptf
        /// </summary>
        public void MoveSelectedPoint(PointF ptf, LayerPicture lp)
        {
            if (m_bPointSelect && m_iSelectedIndex >= 0 && m_iSelectedIndex < m_relativePoints.Count)
            {
                m_relativePoints[m_iSelectedIndex] = new PointF(ptf.X - lp.Rect.X, ptf.Y - lp.Rect.Y);
            }
        }

        /// <summary>
        /// True when pt lies within fTolerance of the segment from pt1 to pt2.
        /// </summary>
        public bool PointInLine(PointF pt1, PointF pt2, PointF pt, float fTolerance)
        {
            float dx = pt2.X - pt1.X;
            float dy = pt2.Y - pt1.Y;
            float fLen = dx * dx + dy * dy;
            float t = fLen == 0 ? 0 : Math.Max(0, Math.Min(1, ((pt.X - pt1.X) * dx + (pt.Y - pt1.Y) * dy) / fLen));
            float fx = pt1.X + t * dx - pt.X;
            float fy = pt1.Y + t * dy - pt.Y;
            return fx * fx + fy * fy <= fTolerance * fTolerance;
        }
    }
}
