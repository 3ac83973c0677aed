/*
 * Undoable deletion of one layer picture: Redo removes it through DelRPicture, and Undo adds the
 * same object back with AddRPicture.
 */
using System;

namespace ClothingSplice
{
    class DeletePictureCommand : Command
    {
        public DeletePictureCommand(PictureMgr mgr, LayerPicture lyPic)
        {
            m_PicMgr = mgr;
            m_lyPic = lyPic;
        }
        public override void Redo()
        {
            m_PicMgr.DelRPicture(m_lyPic);
        }
        public override void Undo()
        {
            m_PicMgr.AddRPicture(m_lyPic);
        }
        PictureMgr m_PicMgr;
        LayerPicture m_lyPic;

    }
}
