/*
 * A State that, on mouse events, picks the picture under the cursor and then lets the manager
 * switch its child state; Enter, End and Paint do nothing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ClothingSplice
{
    class ChoosePictureState : State
    {
        public override void Enter(Object sender, MouseEventArgs e,PictureBox picBox)
        {
        }

        public override void Execute(Object sender, MouseEventArgs e, PictureBox picBox)
        {
            PictureMgr mgr = (PictureMgr)sender;
            // While the child state is a MovePictureState, each event is handed to it and no new
            // picture is chosen.
            if (mgr.GetChildState().GetType() == typeof(MovePictureState))
            {
                mgr.GetChildState().Execute(sender, e, picBox);
                return;
            }
            // When e is null, no picking happens, but the child state is still updated.
            if (e != null)
            {
                mgr.ChoosePicture(e.X, e.Y, picBox);
            }
            mgr.ChangeChildState(e, picBox);
        }

        public override void End(Object sender, MouseEventArgs e, PictureBox picBox)
        {
        }

        public override void Paint(Graphics graphics)
        {
        }
    }
}
