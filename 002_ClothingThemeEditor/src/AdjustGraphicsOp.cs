/*
 * Resize state for a graphic that is already picked. Each mouse move passes the absolute pointer
 * position to the graphic's Adjust. Releasing the button puts the manager back in a fresh choose
 * state. ChooseGraphicsOp enters this state when a press lands on the picked graphic's adjust
 * area.
 */
using System.Drawing;
using System.Windows.Forms;

    
namespace ClothingThemeEditor
{
    class AdjustGraphicsOp : GraphicsOperate
    {
        private GraphicsManager m_graphMgr;
        private VirtualGraphics m_pickedGraphics = null;
        public AdjustGraphicsOp(VirtualGraphics vg, GraphicsManager graphManager)
        {
            m_pickedGraphics = vg;
            m_graphMgr = graphManager;           
        }

        public override void Down(GraphicsManager graphManager, PictureBox picBox, Point pt)
        {
        } 

        public override void Move(GraphicsManager graphManager, PictureBox picBox, Point pt)
        {
            // Unlike MoveGraphicsOp, which sends a step offset, this passes the raw pointer point.
            m_pickedGraphics.Adjust(pt);
        }

        public override void Up(ToolStripButton arrowButton, PictureBox picBox, Point pt)
        {
            m_graphMgr.ChangeGraphicsOpState(new ChooseGraphicsOp());
        }

        public override void Paint(Graphics graphics)
        {

        }
    }
}
