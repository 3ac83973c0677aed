using System.Drawing;
using System.Windows.Forms;
using ClothingSplice.Commands;

namespace ClothingSplice.States
{
    /// <summary>
    /// 移动所选图形的顶点：按下时选中顶点，拖动时移动它，松开时记录一个可撤销的命令
    /// </summary>
    public class MovePointState : State
    {
        LayerPicture m_lyPic;
        Draw.Graph m_graph;
        MovePointCommand m_movePointCmd;
        bool m_bMouseDown = false;

        public MovePointState(LayerPicture lyPic)
        {
            m_lyPic = lyPic;
        }

        public bool BMouseDown
        {
            get { return m_bMouseDown; }
            set { m_bMouseDown = value; }
        }

        public override void Enter(object sender, MouseEventArgs e, PictureBox picBox)
        {
            for (int i = 0; i < m_lyPic.m_drawGraphs.Count; i++)
            {
                Draw.Graph graph = m_lyPic.m_drawGraphs[i];
                if (graph.SelectPoint(new PointF(e.X, e.Y), m_lyPic))
                {
                    m_graph = graph;
                    m_movePointCmd = new MovePointCommand((PictureMgr)sender, m_lyPic, i);
                    m_movePointCmd.Lastgp = graph;
                    m_bMouseDown = true;
                    return;
                }
            }
        }

        public override void Execute(object sender, MouseEventArgs e, PictureBox picBox)
        {
            if (m_bMouseDown)
            {
                m_graph.MoveSelectedPoint(new PointF(e.X, e.Y), m_lyPic);
                picBox.Invalidate(false);
            }
        }

        public override void End(object sender, MouseEventArgs e, PictureBox picBox)
        {
            if (m_bMouseDown)
            {
                m_bMouseDown = false;
                m_graph.BPointSelect = false;
                m_graph.AdjustImgSize(m_lyPic);
                m_lyPic.RecountAdjustAreaPts();
                picBox.Invalidate(false);
                m_movePointCmd.Curgp = m_graph;
                ((PictureMgr)sender).AddUndoCmd(m_movePointCmd);
            }
        }

        public override void Paint(Graphics graphics)
        {
        }
    }
}
