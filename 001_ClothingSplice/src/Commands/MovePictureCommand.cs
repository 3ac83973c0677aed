/*
 * Undoable move of one layer picture. The constructor captures the start position and a copy of
 * the render image. SetNewLeftTopPos must be called before Redo, otherwise Redo moves the picture
 * to 0,0.
 */
using System;
using System.Windows.Forms;

namespace ClothingSplice.Commands
{
    class MovePictureCommand : Command
    {
        private LayerPicture m_lyPic;
        private int m_nStartX;
        private int m_nStartY;
        private int m_nNewRectX;
        private int m_nNewRectY;
        private System.Drawing.Image m_lastImage;

        public MovePictureCommand(LayerPicture lyPic,int nStartX,int nStartY)
        {
            m_nStartX = nStartX;
            m_nStartY = nStartY;
            m_lyPic = lyPic;
            m_lastImage = (System.Drawing.Image) m_lyPic.m_renderImg.Clone();
        }

        public void SetNewLeftTopPos(int nNewRectX,int nNewRectY) {
            m_nNewRectX = nNewRectX;
            m_nNewRectY = nNewRectY;
        }
        public override void Redo()
        {
            m_lyPic.RecountAreaPts(m_nNewRectX, m_nNewRectY);
        }

        public override void Undo()
        {
            m_lyPic.RecountAreaPts(m_nStartX, m_nStartY);
            // Clones the stored copy again, so the stored copy stays unchanged and repeated undos
            // restore the same image.
            m_lyPic.m_renderImg = (System.Drawing.Image) m_lastImage.Clone();
        }
    }

}
