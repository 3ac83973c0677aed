/*
 * Mouse state for flipping a layer. On press, the cursor shows the flip direction. Each execute
 * flips the layer under the mouse through a command that is applied at once and pushed for undo,
 * then redraws the box. Release puts back the default cursor.
 */
using System.Windows.Forms;
using System.Drawing;
using ClothingSplice.Commands;

namespace ClothingSplice
{
    public class FlipPictureState : State
    {
        PictureMgr.ToolsType m_curToolType;

        public FlipPictureState(PictureMgr.ToolsType toolType)
        {
            m_curToolType = toolType; 
        }

        public override void Enter(object sender, System.Windows.Forms.MouseEventArgs e, PictureBox picBox)
        {
            PictureMgr pm = (PictureMgr) sender;
            // Only the two flip tool types change the cursor; any other type leaves the current
            // cursor as it is.
            if (m_curToolType == PictureMgr.ToolsType.FILP_HORIZ)
            {
                pm.SetCursor(Properties.Resources.水平翻转, new Point(0, 0), picBox);
            }
            else if (m_curToolType == PictureMgr.ToolsType.FILP_VERTICAL)
            {
                pm.SetCursor(Properties.Resources.垂直翻转, new Point(0, 0), picBox);
            }
        }

        public override void Execute(object sender, System.Windows.Forms.MouseEventArgs e, PictureBox picBox)
        {
            PictureMgr pm = (PictureMgr)sender;
            LayerPicture lyPicture = (LayerPicture)pm.GetHitPicture();

            FlipPictureCommand flipPC = new FlipPictureCommand(lyPicture, m_curToolType);

            // The first flip is done through Redo, so the action and its later replay run the same
            // code.
            flipPC.Redo();
            pm.AddUndoCmd(flipPC);
            // The box image is rebuilt from its picture list so the flipped layer shows at once.
            pm.UpdatePicBoxImage(picBox, pm.GetPicturesList(picBox));
        }

        public override void End(object sender, System.Windows.Forms.MouseEventArgs e, PictureBox picBox)
        {
            picBox.Cursor = Cursors.Default;
        }

        public override void Paint(Graphics graphics)
        {

        }
    }
}
