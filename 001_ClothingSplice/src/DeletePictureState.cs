/*
 * Deletes the picture under the mouse from the picture box's list, then redraws the box and runs
 * the hit test again at the mouse point. When nothing is left there, the manager is switched to
 * NullState. Each successful delete is pushed onto the undo list as its own DeletePictureCommand.
 */
using System.Windows.Forms;

using ClothingSplice.States;
using ClothingSplice.Commands;
using ClothingSplice.Properties;
using System.Drawing;

namespace ClothingSplice
{
    class DeletePictureState : State
    {
        DeletePictureCommand m_deletePicCmd;

        public override void Enter(object sender, MouseEventArgs e, PictureBox picBox)
        {
            PictureMgr picMgr = (PictureMgr)sender;
            picMgr.SetCursor(Resources.删除, new Point(0, 0), picBox);
        }

        public override void Execute(object sender, MouseEventArgs e, PictureBox picBox)
        {
            PictureMgr picMgr = (PictureMgr)sender;
            LayerPicture lyPic = (LayerPicture)picMgr.GetHitPicture();
            if (picMgr.DeletePicture(lyPic, picMgr.GetPicturesList(picBox)))
            {
                picMgr.UpdatePicBoxImage(picBox, picMgr.GetPicturesList(picBox));
                // Selecting again at the same point lets the next Execute delete the picture now
                // underneath, if there is one.
                picMgr.ChoosePicture(e.X, e.Y, picBox);
                if (picMgr.GetHitPicture() == null)
                {
                    picMgr.ChangeChildStateEx(new NullState(), e, picBox);
                    picBox.Cursor = Cursors.Default;
                }
                // A new command is made per deletion, so each removed picture is undone
                // separately.
                m_deletePicCmd = new DeletePictureCommand(picMgr, lyPic);
                picMgr.AddUndoCmd(m_deletePicCmd);
            }
        }

        public override void End(object sender, MouseEventArgs e, PictureBox picBox)
        {
            picBox.Cursor = Cursors.Default;
        }

        public override void Paint(System.Drawing.Graphics graphics)
        {

        }
    }
}
