/*
 * Undoable exchange of the NLayer values of two pictures. A swap is its own inverse, so Redo and
 * Undo run the same steps.
 */
namespace ClothingSplice
{
    internal class SwapLayerCommand : Command
    {
        LayerPicture m_lyPic1;
        LayerPicture m_lyPic2;

        public SwapLayerCommand( LayerPicture lyPic1, LayerPicture lyPic2 )
        {
            m_lyPic1 = lyPic1;
            m_lyPic2 = lyPic2;
        }

        public override void Redo()
        {
            // Layers 3 and 5 become 5 and 3, and running either method again restores 3 and 5.
            int tempLayer = m_lyPic1.NLayer;
            m_lyPic1.NLayer = m_lyPic2.NLayer;
            m_lyPic2.NLayer = tempLayer;
        }
        public override void Undo()
        {
            int tempLayer = m_lyPic1.NLayer;
            m_lyPic1.NLayer = m_lyPic2.NLayer;
            m_lyPic2.NLayer = tempLayer;
        }
    }
}
