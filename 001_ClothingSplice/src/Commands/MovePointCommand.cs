using System.Drawing;

namespace ClothingSplice.Commands
{
    /// <summary>
    /// Undoable change to one drawn shape, stored as before and after copies of the shape at a
    /// fixed index in the layer's shape list, with the layer's area that each copy's points are
    /// relative to.
    /// </summary>
    class MovePointCommand : Command
    {
        private PictureMgr m_picMgr = null;//引擎
        private Draw.Graph m_lastgp = null; //绘图前Graph
        private Draw.Graph m_curgp = null;  //绘图后Graph
        private LayerPicture m_lyPic = null; //选中的LayerPicture
        private int m_iIndex = -1;           //所选Graph在LayerPicture中的绘图元素链表中的Index
        private Rectangle m_lastRect;        //绘图前图层区域
        private Rectangle m_curRect;         //绘图后图层区域

        public MovePointCommand(PictureMgr pm, LayerPicture lp, int iIndex)
        {
            m_lyPic = lp;
            m_picMgr = pm;
            m_iIndex = iIndex;
        }

        public Draw.Graph Lastgp
        {
            get { return m_lastgp; }
            // Stores a copy, so later edits to the shape being dragged do not change the saved
            // state.
            set { m_lastgp = value.Clone(); m_lastRect = m_lyPic.LpRect; }
        }

        public Draw.Graph Curgp
        {
            get { return m_curgp; }
            set { m_curgp = value.Clone(); m_curRect = m_lyPic.LpRect; }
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

        public override void Redo()
        {
            PutGraph(m_curgp, m_curRect);
        }

        public override void Undo()
        {
            PutGraph(m_lastgp, m_lastRect);
        }

        /// <summary>
        /// Puts a fresh copy of the shape back, so edits after redo or undo do not alter the stored
        /// states, with the layer at the area its points are relative to and sized to it, as the
        /// move did. Once the layer's shapes are drawn into its image (GraphToImage) there is no
        /// shape left to put back.
        /// </summary>
        private void PutGraph(Draw.Graph gp, Rectangle rect)
        {
            if (m_iIndex >= m_lyPic.m_drawGraphs.Count)
            {
                return;
            }
            m_lyPic.m_drawGraphs[m_iIndex] = gp.Clone();
            m_lyPic.LpRect = rect;
            m_lyPic.m_drawGraphs[m_iIndex].AdjustImgSize(m_lyPic);
            m_lyPic.RecountAdjustAreaPts();
        }

    }
}
