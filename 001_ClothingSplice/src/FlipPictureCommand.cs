/*
 * Undoable flip or free rotation of one picture layer. For ROTATEFREE, Redo passes the stored
 * target angle to Rotate, and Undo passes the angle the layer had when the command was built. For
 * other tool types, both Undo and Redo make the same FlipPicture call.
 */
namespace ClothingSplice
{
    class FlipPictureCommand:Command
    {
        LayerPicture m_lyPic;
        PictureMgr.ToolsType m_type;
        private float m_curfAngle;
        private float m_lastfAngle;
        /// <summary>
        /// Used for flips; no angles are recorded.
        /// </summary>
        public FlipPictureCommand(LayerPicture lyPic,PictureMgr.ToolsType type)
        {
            m_lyPic = lyPic;
            m_type = type;
        }
        public FlipPictureCommand(LayerPicture lyPic, PictureMgr.ToolsType type, float fAngle)
        {
            m_lyPic = lyPic;
            m_type = type;
            m_curfAngle = fAngle;
            // Read before the new angle is applied, so Undo can hand it back to Rotate.
            m_lastfAngle = lyPic.m_fAngle;
        }
        public override void Redo()
        {
            if (m_type == PictureMgr.ToolsType.ROTATEFREE)
            {
                m_lyPic.Rotate(m_curfAngle);
                return;
            }
            m_lyPic.FlipPicture(m_type);
        }

        public override void Undo()
        {
            if (m_type == PictureMgr.ToolsType.ROTATEFREE)
            {
                m_lyPic.Rotate(m_lastfAngle);
                return;
            }
            m_lyPic.FlipPicture(m_type);
        }
    }
}
