/*
 * Implements a mouse tool that places one new question group on the picture box. The constructor
 * builds the Topic at once, and that takes its index. Move records the pointer so Paint can draw a
 * dotted outline of the group's size there. The next Down builds the real controls at the press
 * point, registers the Topic with the manager, switches the manager to ChooseGraphicsOp and
 * restores the default cursor.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ClothingThemeEditor
{
    /// <summary>
    /// 添加一个问题
    /// </summary> 
    public class AddTopicOp : GraphicsOperate
    {
        //创建问题控件
        private Topic m_topicCtrl;
        //当前鼠标位置
        private Point m_curPt;

        public AddTopicOp(GraphicsManager GrapMgr)
        {
            // Taking the index here means GraphicsManager.topicIndex advances when the tool is
            // created, not when the question is placed.
            m_topicCtrl = new Topic(GrapMgr);
        }
        /// <summary>
        /// 鼠标左键按下
        /// </summary>
        public override void Down(GraphicsManager graphManager, PictureBox picBox, Point pt)
        {
            //创建课件问题控件，并显示
            m_topicCtrl.CreateTopicCtrl(picBox, pt);
            //将课件问题控件加入图形管理类中
            graphManager.AddGraphics(m_topicCtrl);
            //图形操作状态设为ChooseGraphicsOp
            graphManager.ChangeGraphicsOpState(new ChooseGraphicsOp());
            //光标状态设置为系统默认状态
            picBox.Cursor = Cursors.Default;
        }
        /// <summary>
        /// 鼠标左键按下时指针移动
        /// </summary>
        public override void Move(GraphicsManager graphManager, PictureBox picBox, Point pt)
        {
            m_curPt = pt;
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
            // Until Move first runs, m_curPt is (0,0), so the outline starts at the box's top-left
            // corner.
            m_topicCtrl.PaintCtrlArea(graphics, m_curPt);            
        }
    }
}
