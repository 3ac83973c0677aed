/*
 * Idle selection state. Each mouse move hit-tests the graphics and remembers what lies under the
 * pointer. A later press on that graphic picks it and switches the manager to an adjust or move
 * state. A move must come before the press, because the press only uses the stored hit result.
 */
using System.Drawing;
using System.Windows.Forms;


namespace ClothingThemeEditor
{
   public  class ChooseGraphicsOp:GraphicsOperate
    {
        private VirtualGraphics m_pickedGraphics = null;
        public override void Down(GraphicsManager graphManager, PictureBox picBox, Point pt)
        {
            if (m_pickedGraphics!=null)
            {
                graphManager.SetCurPickedGraph(m_pickedGraphics);
                // The cursor was set by GraphicsManager.IsPicked during the last move: Cross means
                // the pointer is on the picked graphic's adjust area, and anything else means
                // drag.
                if (picBox.Cursor == Cursors.Cross)
                {
                    AdjustGraphicsOp adjustOp = new AdjustGraphicsOp(m_pickedGraphics,graphManager);
                    graphManager.ChangeGraphicsOpState(adjustOp);
                }
                else
                {
                    MoveGraphicsOp moveOp = new MoveGraphicsOp(m_pickedGraphics,graphManager,pt);
                    graphManager.ChangeGraphicsOpState(moveOp);
                }
            }
        }

        public override void Move(GraphicsManager graphManager, PictureBox picBox, Point pt)
        {
            m_pickedGraphics = graphManager.IsPicked(pt, picBox);
        }

        public override void Up(ToolStripButton arrowButton, PictureBox picBox, Point pt)
        {

        }

        public override void Paint(Graphics graphics)
        {

        }
    }
}
