/*
 * Mouse state that draws a shape on a new layer the size of the working picture box. The first
 * Enter builds a DrawCommand and a LayerPicture, adds the layer to the manager and attaches the
 * command's graph to it. After that, Enter and Execute push the mouse point into the graph. End
 * shrinks the layer to the shape and registers the command for undo once, so a curve drawn over
 * several press-release cycles keeps one command and one layer.
 */
using System.Drawing;
using System.Windows.Forms;
using ClothingSplice.Draw;
using ClothingSplice.Commands;

namespace ClothingSplice.States
{
    /// <summary>
    /// 这个类是画图状态类，根据画图类型绘图
    /// </summary>
    public class DrawState : State
    {
        public PictureMgr.DrawType m_drawType;               //画图类型
        public DrawCommand m_drawCommand;                    //画图命令
        public LayerPicture m_lp;                            //图库对象
        public bool m_bCompleted;                            //标示曲线是否绘图完成
        public Pen m_pen = new Pen(Color.FromArgb(255, 0, 0, 0));                 //绘画所使用Pen

        /// <summary>
        /// 画图状态类的构造函数
        /// </summary>
        /// <param name="drawType">画图类型</param>
        /// <param name="pen">绘图Pen</param>
        public DrawState(PictureMgr.DrawType drawType, Pen pen)
        {
            m_drawType = drawType;
            m_pen = (Pen)pen.Clone();
        }

        /// <summary>
        /// 画图状态类接受图形下个顶点的API（曲线专用）
        /// </summary>
        /// <param name="pt"></param>
        public void PushNextPoint(PointF pt)
        {
            // Does nothing until a command exists; the invalidate repaints the working box so the
            // preview point shows.
            if (m_drawCommand != null)
            {
                m_drawCommand.Gp.PushNextPoint(pt);
                m_drawCommand.PicMgr.GetRWorkPictureBox().Invalidate();
            }
        }

        /// <summary>
        /// 转换成相对某图层的点坐标
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="lp"></param>
        /// <returns></returns>
        public virtual PointF GetRelativePoint(PointF pt, LayerPicture lp)
        {
            // Point (120,80) with the layer Rect at (100,50) gives (20,30); a null layer returns
            // the point unchanged.
            PointF newPoint = new PointF(pt.X, pt.Y);
            if (lp != null)
            {
                newPoint.X = newPoint.X - lp.Rect.X;
                newPoint.Y = newPoint.Y - lp.Rect.Y;
            }
            return newPoint;
        }

        /// <summary>
        /// 设置绘图类型API
        /// </summary>
        /// <param name="drawType"></param>
        public void SetDrawType(PictureMgr.DrawType drawType)
        {
            m_drawType = drawType;
            // A command is created only for a real draw type, and it has no layer yet, so the next
            // Enter, seeing m_lp null, replaces it. SetType then swaps in an empty graph of the
            // new type.
            if (m_drawCommand == null)
            {
                if (m_drawType != PictureMgr.DrawType.NONE)
                    m_drawCommand = new DrawCommand(m_drawType, this.m_pen);
            }
            if (m_drawCommand != null)
                m_drawCommand.SetType(drawType);
        }

        /// <summary>
        /// 获取绘图类型API
        /// </summary>
        /// <returns></returns>
        public PictureMgr.DrawType GetDrawType()
        {
            return m_drawType;
        }

        /// <summary>
        /// 判断绘图是否完成
        /// </summary>
        /// <returns></returns>
        public bool Completed()
        {
            // Returns false while no command exists yet.
            if (m_drawCommand != null)
                return m_drawCommand.Gp.Completed();
            return false;
        }

        /// <summary>
        /// 使绘图状态类设置绘图完成
        /// </summary>
        /// <param name="bComplete"></param>
        /// <returns></returns>
        public bool Completed(bool bComplete )
        {
            if (m_drawCommand != null)
            {
                m_drawCommand.Gp.BComplete = bComplete;

                //判断如果是曲线，需要使下个顶点无效，因为虽然释放了鼠标，但画图还没有结束
                if (m_drawType == PictureMgr.DrawType.CURVE)
                {
                    if (bComplete)
                    {
                        m_drawCommand.Gp.BNextPointValid = false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 画图状态类，进入状态后的处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="picBox"></param>
        public override void Enter(object sender, MouseEventArgs e, PictureBox picBox)
        {
            // Setup runs when either the command or the layer is missing. A later Enter on the
            // same state reuses both and only adds a point.
            if (m_drawCommand == null || m_lp == null)
            {
                if (m_drawType != PictureMgr.DrawType.NONE)
                {
                    PictureMgr picMgr = (PictureMgr)sender;
                    m_drawCommand = new DrawCommand(m_drawType, this.m_pen);
                    m_drawCommand.PicMgr = picMgr;
                    m_lp = new LayerPicture(picMgr.SetUpdate);
                    // The layer starts as a blank bitmap the size of the working box, and the
                    // render and new images are separate clones of it.
                    m_lp.SrcImage = new Bitmap(picMgr.GetRWorkPictureBox().Width, picMgr.GetRWorkPictureBox().Height);
                    m_lp.m_renderImg = (Bitmap)m_lp.SrcImage.Clone();
                    m_lp.NewImage = (Image)m_lp.SrcImage.Clone();
                    m_lp.m_imgType = ImgType.NewPicture;
                    m_lp.m_srcFileName = "AnyWay";
                    int nWidth = m_lp.m_renderImg.Width;
                    int nHeight = m_lp.m_renderImg.Height;
                    m_lp.LpRect = new Rectangle(0, 0, nWidth, nHeight);
                    m_lp.RecountAdjustAreaPts();

                    picMgr.AddPicture(m_lp, picMgr.GetRWorkPictureBox());   //把新创建图形增加到图库中
                    m_drawCommand.LyPic = m_lp;
                    // The graph goes on the layer before any point is pushed, so the layer paints
                    // the shape as it grows.
                    m_lp.m_drawGraphs.Add(m_drawCommand.Gp);               //一个图层可以绘制多个图形（临时增加图形）
                }
            }
            if (m_drawCommand != null)
            {
                m_drawCommand.PicMgr = (PictureMgr)sender;
                if (e != null)
                {
                    // The press point becomes the graph's first point; for straight and dotted
                    // lines, later presses replace the end point.
                    m_drawCommand.Gp.PushBack(new PointF(e.X, e.Y));       //将鼠标点坐标插入到图形的顶点数组中
                }
            }
        }


        public override void Execute(object sender, MouseEventArgs e, PictureBox picBox)
        {
            if (m_drawCommand != null)
            {
                PictureMgr picMgr = (PictureMgr)sender;

                // Points are ignored once the graph is marked complete; for straight and dotted
                // lines, each move replaces the end point.
                if (m_drawCommand != null && m_lp != null && !m_drawCommand.Gp.BComplete)
                {
                    m_drawCommand.Gp.PushBack(new Point(e.X, e.Y));
                    picMgr.GetRWorkPictureBox().Invalidate();
                }
            }
        }


        public override void End(object sender, MouseEventArgs e, PictureBox picBox)
        {
            PictureMgr picMgr = (PictureMgr)sender;
            if (m_drawCommand != null)
            {
                // For straight and dotted lines with fewer than two points, AdjustImgSize returns
                // false and the layer keeps its full size.
                m_drawCommand.Gp.AdjustImgSize(m_lp);
                m_lp.RecountAdjustAreaPts();
                //曲线多次按下释放，命令只记录一次
                if (!picMgr.m_undoCmdList.Contains(m_drawCommand))
                    picMgr.AddUndoCmd(m_drawCommand);
            }
        }

        public override void Paint(Graphics graphics)
        {

        }
    }
}
