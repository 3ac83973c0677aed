/*
 * Mouse state for dragging one layer. Press records the mouse position and builds one move command
 * for the hit layer from its current left-top. Each execute shifts the layer by the mouse step
 * since the last event, applies it and redraws. Release pushes that single command for undo, but
 * only if a drag moved something.
 */
using System.Windows.Forms;
using System.Drawing;
using ClothingSplice.Commands;

namespace ClothingSplice
{
    class MovePictureState : State
    {
        public override void Enter(object sender, System.Windows.Forms.MouseEventArgs e, PictureBox picBox)
        {
            m_nLastX = e.X;
            m_nLastY = e.Y;

            PictureMgr pm = (PictureMgr)sender;
            LayerPicture lyPicture = (LayerPicture)pm.GetHitPicture();
            // The layer's position before the drag is handed to the command once, here, so the
            // whole drag becomes one undo entry.
            m_mvPicCmd = new MovePictureCommand(lyPicture, lyPicture.LpRect.X, lyPicture.LpRect.Y);

            picBox.Cursor = Cursors.Hand;
        }

        public override void Execute(object sender, System.Windows.Forms.MouseEventArgs e, PictureBox picBox)
        {
            PictureMgr pm = (PictureMgr)sender;
            LayerPicture lyPicture = (LayerPicture)pm.GetHitPicture();

            if (lyPicture != null)
            {
                m_bMove = true;
                // Steps are measured from the previous event, not from the press. For example, the
                // mouse going from x=10 to 14 and then to 15 moves the layer by 4 and then by 1.
                int dis_x = e.X - m_nLastX;
                m_nLastX = e.X;
                int dis_y = e.Y - m_nLastY;
                m_nLastY = e.Y;

                m_mvPicCmd.SetNewLeftTopPos(lyPicture.LpRect.X + dis_x, lyPicture.LpRect.Y + dis_y);
                m_mvPicCmd.Redo();

                pm.UpdatePicBoxImage(picBox, pm.GetPicturesList(picBox));
            }
        }

        public override void End(object sender, System.Windows.Forms.MouseEventArgs e, PictureBox picBox)
        {
            // m_bMove is set only when an execute found a layer, so a click without a drag pushes
            // nothing.
            if (m_bMove)
            {
                PictureMgr pm = (PictureMgr)sender;
                pm.AddUndoCmd(m_mvPicCmd);
                m_bMove = false;
            }
            picBox.Cursor = Cursors.Default;
        }

        public override void Paint(Graphics graphics)
        {
        }

        Commands.MovePictureCommand m_mvPicCmd;
        int m_nLastX;
        int m_nLastY;
        bool m_bMove = false;
    }
}
