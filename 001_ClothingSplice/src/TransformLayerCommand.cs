/*
 * Undoable move of one picture to another layer number. The constructor saves the current NLayer
 * so Undo can restore it, and Redo applies the new value again.
 */
namespace ClothingSplice
{
    /// <summary>
    /// 这个类是用来切换图层的命令类
    /// m_lyPic：用来保存所操作的图片指针
    /// m_nSrcLayer：源图层
    /// m_nNewLayer：新图层
    /// </summary>
    class TransformLayerCommand : Command
    {
        private LayerPicture m_lyPic;
        private int m_nSrcLayer;
        private int m_nNewLayer;

        public TransformLayerCommand(LayerPicture lyPic, int nNewLayer)
        {
            m_lyPic = lyPic;
            // This is read at construction, so the command must be built before the layer is
            // changed.
            m_nSrcLayer = lyPic.NLayer;
            m_nNewLayer = nNewLayer;
        }
        
        public override void Redo()
        {
            m_lyPic.NLayer = m_nNewLayer;
        }

        public override void Undo()
        {
            m_lyPic.NLayer = m_nSrcLayer;
        }
    }
}
