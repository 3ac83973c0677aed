using System.Drawing;
using System.Windows.Forms;

namespace ClothingThemeEditor
{
    /// <summary>
    /// 空图形操作，不做任何处理
    /// </summary>
    public class NullGraphicsOp : GraphicsOperate
    {
        /// <summary>
        /// 鼠标左键按下
        /// </summary>
        public override void Down(GraphicsManager graphManager, PictureBox picBox, Point pt)
        {          
        }
        /// <summary>
        /// 鼠标左键按下时指针移动
        /// </summary>
        public override void Move(GraphicsManager graphManager, PictureBox picBox, Point pt)
        {
        }
        /// <summary>
        /// 鼠标左键按下时指针抬起
        /// </summary>
        public override void Up(ToolStripButton arrowButton, PictureBox picBox, Point pt)
        {
        }
        /// <summary>
        /// 完成bufferG画图工作
        /// </summary>
        public override void Paint(Graphics graphics)
        {
        }
    }
}
