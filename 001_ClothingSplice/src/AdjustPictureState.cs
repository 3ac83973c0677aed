/*
 * Reshapes one picture that was hit, driven by the mouse. The constructor binds one
 * AdjustPictureCommand to that picture, and each Execute feeds the mouse position into it and
 * reapplies it. End recentres the picture and pushes that same command onto the sender's undo
 * list.
 */
using System.Windows.Forms;
using System.Drawing;

namespace ClothingSplice
{
    class AdjustPictureState:State
    {
        LayerPicture m_hitPicture;
        AdjustPictureCommand m_adjustPicCmd;

        public AdjustPictureState( LayerPicture hitPicture )
        {
            m_hitPicture = hitPicture;
            m_adjustPicCmd = new AdjustPictureCommand(m_hitPicture);
        }

        public override void Enter(object sender, MouseEventArgs e, PictureBox picBox)
        {
            picBox.Cursor = Cursors.Cross;
        }

        public override void Execute( object sender, MouseEventArgs e, PictureBox picBox )
        {
            // The position must be set before Redo, so each move is applied from the latest mouse
            // point before the partial repaint below.
            m_adjustPicCmd.SetCurXY( e.X, e.Y );
            m_adjustPicCmd.Redo();
            picBox.Invalidate( false );
        }

        public override void End( object sender, MouseEventArgs e, PictureBox picBox )
        {
            m_hitPicture.CalcCenterPtAgain();
            m_hitPicture.ResetMousePoint();
            // The sender must be the PictureMgr, because the cast throws otherwise.
            PictureMgr picMgr = (PictureMgr)sender;
            picMgr.AddUndoCmd(m_adjustPicCmd);
            picBox.Cursor = Cursors.Default;
        }

        public override void Paint( Graphics graphics )
        {

        }
    }
}
