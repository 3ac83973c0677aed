/*
 * Undoable command for one drawn shape. It picks a StraightGraph, DashGraph or CurveGraph from the
 * draw type and pen, and records the LayerPicture that holds the shape. Redo adds that layer to
 * the picture list of the manager's working picture box, and Undo removes it. PicMgr and LyPic
 * must be set before Redo or Undo runs, either by the three-argument constructor or through the
 * properties.
 */
using System.Drawing;
using System.Collections.Generic;
using ClothingSplice.Draw;

namespace ClothingSplice.Commands
{
    public class DrawCommand : Command
    {
        PictureMgr m_picMgr;     //图库绘图指针
        Graph m_gp;              //画图类指针，表示所绘制的图形
        LayerPicture m_lyPic;     //所绘制的图形加入图库中的指针
        List<Point> m_points;    //所绘制图形的points点表，按绘图顺序插入
        bool m_bFinish;          //标示绘图是否完成
        /// <summary>
        /// Default black pen, kept when a constructor without a pen is used; the pen constructor
        /// replaces it with a clone.
        /// </summary>
        Pen m_pen = new Pen(Color.FromArgb(255, 0, 0, 0));         //绘图使用pen

        PictureMgr.DrawType m_drawType;  //绘图类型（直线，虚线，曲线）
        Image m_lastRenderImg;   //上次绘图的结果（为了一些特殊要求在界面绘图时可以不用绘制整个图形，而仅仅画出较小区域，比如直线）
        Rectangle m_lastRect;    //上次绘图矩形

        public Rectangle LastRect
        {
            get { return m_lastRect; }
            set { m_lastRect = value; }
        }

        public Graph Gp
        {
            get { return m_gp; }
            set { m_gp = value; }
        }

        public Pen Pen
        {
            get { return m_pen; }
            set { m_pen = value; }
        }

        public PictureMgr PicMgr
        {
            get { return m_picMgr; }
            set { m_picMgr = value; }
        }

        public LayerPicture LyPic
        {
            get { return m_lyPic; }
            set { m_lyPic = value; }
        }

        public List<Point> Points
        {
            get { return m_points; }
            set { m_points = value; }
        }

        public Image LastRenderImg
        {
            get { return m_lastRenderImg; }
            set { m_lastRenderImg = value; }
        }


        public DrawCommand(PictureMgr.DrawType drawType, Pen pen)
        {
            m_drawType = drawType;
            m_points = new List<Point>();
            // The pen is cloned before CreateGraph, so later changes to the caller's pen do not
            // alter this shape; StraightGraph and DashGraph clone it once more.
            m_pen = (Pen)pen.Clone();
            this.CreateGraph(drawType);
        }

        public DrawCommand(PictureMgr.DrawType drawType)
        {
            m_drawType = drawType;
            m_points = new List<Point>();
            this.CreateGraph(drawType);
        }

        public DrawCommand(PictureMgr.DrawType drawType, PictureMgr mgr, LayerPicture lyPic)
        {
            m_picMgr = mgr;
            m_lyPic = lyPic;
            m_drawType = drawType;
            m_points = new List<Point>();
            this.CreateGraph(drawType);
        }

        public void  SetType(PictureMgr.DrawType drawType)
        {
            m_drawType = drawType;
            // This builds a fresh, empty graph of the new type, so points already pushed into the
            // old graph are not carried over.
            this.CreateGraph(drawType);
        }

        /// <summary>
        /// true 绘图完成
        /// </summary>
        public bool BFinish
        {
            get { return m_bFinish; }
            set { m_bFinish = value; }
        }

        /// <summary>
        /// 根据绘图类型创建绘图Graph类
        /// </summary>
        /// <param name="drawType"></param>
        /// <returns></returns>
        public bool CreateGraph(PictureMgr.DrawType drawType)
        {
            // A draw type outside these three cases leaves m_gp as it was, and the method still
            // returns true.
            switch (drawType)
            {
                case PictureMgr.DrawType.STRAIGHT:
                    m_gp = new StraightGraph(m_pen);
                    break;
                case PictureMgr.DrawType.DASH:
                    m_gp = new DashGraph(m_pen);
                    break;
                case PictureMgr.DrawType.CURVE:
                    m_gp = new CurveGraph(m_pen);
                    break;
            }
            return true;
        }

        /// <summary>
        /// 重做绘图操作
        /// </summary>
        public override void Redo()
        {
            // List.Add does not check for an existing entry, so the layer appears once only if
            // each Redo follows an Undo.
            this.m_picMgr.GetPicturesList(m_picMgr.GetRWorkPictureBox()).Add(m_lyPic);
        }

        /// <summary>
        /// 撤销绘图操作（即将绘图从图库中删除）
        /// </summary>
        public override void Undo()
        {
            List<object> layerList = m_picMgr.GetPicturesList(m_picMgr.GetRWorkPictureBox());
            // Only the first entry that is the same object is removed, compared by reference; if
            // the layer is absent, nothing happens.
            for (int i = 0; i < layerList.Count; i++)
            {
                if ( layerList[i] == m_lyPic )
                {
                    layerList.RemoveAt(i);
                    return;
                }
            }
        }
    }
}
