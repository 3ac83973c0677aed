/*
 * Implements every State handler as a no-op, so a caller holding it can forward mouse and paint
 * events with no effect.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ClothingSplice
{
    class NullState : State
    {
        public override void Enter(object sender, 
            MouseEventArgs e, PictureBox picBox)
        {

        }

        public override void Execute(object sender, 
            MouseEventArgs e, PictureBox picBox)
        {

        }

        public override void End(object sender, 
            MouseEventArgs e, PictureBox picBox)
        {

        }

        public override void Paint(Graphics graphics)
        {

        }
    }
}
