namespace ClothingSplice.Commands
{
    /// <summary>
    /// Undoable change to one drawn shape, stored as before and after copies of the shape at a
    /// fixed index in the layer's shape list.
    /// </summary>
    class MovePointCommand : Command
    {
        private PictureMgr m_picMgr = null;//引擎
        private Draw.Graph m_lastgp = null; //绘图前Graph
        private Draw.Graph m_curgp = null;  //绘图后Graph
        private LayerPicture m_lyPic = null; //选中的LayerPicture
        private int m_iIndex = -1;           //所选Graph在LayerPicture中的绘图元素链表中的Index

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
            set { m_lastgp = value.Clone(); }
        }

        public Draw.Graph Curgp
        {
            get { return m_curgp; }
            set { m_curgp = value.Clone(); }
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
            // A fresh copy is put in each time, so edits after redo or undo do not alter the
            // stored states.
            m_lyPic.m_drawGraphs[m_iIndex] = m_curgp.Clone();
        }

        public override void Undo()
        {
            m_lyPic.m_drawGraphs[m_iIndex] = m_lastgp.Clone();
        }

    }
}
