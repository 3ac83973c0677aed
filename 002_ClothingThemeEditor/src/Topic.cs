/*
 * Represents one multiple-choice question as a group of WinForms controls on a picture box.
 * m_topicArea is the rectangle used for hit-testing, moving and drawing the group. The first
 * constructor only reserves an index and a size, so CreateTopicCtrl must run before any control is
 * used. The second constructor rebuilds a question from a TopicData, either as the full editable
 * group or, for a student, as a read-only description box with an answer dropdown.
 * IsToGraphicsData checks the edit fields and has to pass before ToGraphicsData writes them out.
 * The labels forward mouse events to the GraphicsManager, so dragging a label drags the whole
 * group.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ClothingThemeEditor
{
    /// <summary>
    /// 服装主题课件的选择题类
    /// --picBox 控件是topic的容器，窗体布局编辑界面放置控件的区域，要画到这个区域
    /// </summary>
    public class Topic : VirtualGraphics
    {       
        private TextBox m_descriptionBox; //问题提示信息文本框
        /// <summary>
        /// In student mode this box is hidden and never added to the picture box; it only keeps the
        /// score.
        /// </summary>
        private TextBox m_pointBox; //题目的分值输入文本框
        private ComboBox m_answerCB; //答案组合框
        private Label m_scoreLabel; //"设置本题分值"标签
        private Label m_unitLabel; //"分"标签
        private Button m_editAnswerButton; //编辑答案按钮

        /// <summary>
        /// Comes from the shared GraphicsManager.topicIndex counter for new questions, or from
        /// TopicData.number when a question is rebuilt. It is used in control names and to match
        /// answer results.
        /// </summary>
        private uint m_usIndex; //问题的索引号
        /// <summary>
        /// In edit mode its corner sits 2 pixels above and left of the description box, so the
        /// drawn border surrounds the controls.
        /// </summary>
        private Rectangle m_topicArea; //题目控件的大小和位置 
        /// <summary>
        /// Starts green. ChangeAnswerColor replaces it with a red pen, and Paint always draws with
        /// whichever pen is current.
        /// </summary>
        private Pen m_ErrorPen = new Pen(Brushes.Green, 2); //答题时的题目控件区
        private PictureBox m_picBox; //编辑对象进行显示，来源于用户当前正设置的课件中添加问题
        private GraphicsManager m_grapMgr; //图形控制器，处理各个子窗口题目控件的拖动事件

        public Topic(GraphicsManager grapMgr)
        {
            m_grapMgr = grapMgr;
            // The post-increment gives this topic the current counter value and leaves the next
            // value for the following topic.
            m_usIndex = GraphicsManager.topicIndex++;
            CalcTopicArea(); //计算得出题目控件区域，这时还没有将它显示出来  
        }
        private void CalcTopicArea()
        {
            // Gives a width of 119+4 = 123. The height is 3*21+6+4 = 73: three 21-pixel rows, two
            // 3-pixel gaps and 2 pixels above and below. X and Y are set later, in
            // CreateTopicCtrl.
            Size size = new Size(119, 21);

            //计算考试控件的大小
            m_topicArea.Width = size.Width + 4;
            m_topicArea.Height = 3 * size.Height + 6 + 4;
        }
        /// <summary>
        /// 从考试题目对象中设置控件
        /// </summary>
        /// <param name="topicObj">考试题目对象</param>
        /// <param name="mode">当前界面主窗口处于（TEACH_EDIT教师编辑，TEACH_STUDENT学生试课）</param>
        /// <param name="picBox">编辑对象进行显示，来源于用户当前正设置的课件中添加问题</param>
        /// <param name="grapMgr">图形管理对象</param>
        public Topic(object topicObj, MainEditor.StudyMode mode, PictureBox picBox, GraphicsManager grapMgr)
        {
            m_picBox = picBox;
            m_grapMgr = grapMgr;

            // The cast throws InvalidCastException if topicObj is not a TopicData.
            TopicData topic = (TopicData)topicObj;
            m_usIndex = topic.number;
            if (mode == MainEditor.StudyMode.TEACH_EDIT)//当前是编辑
            {
                CalcTopicArea();

                //创建控件
                CreateTopicCtrl(picBox, new Point(topic.leftTopPt.X + 2, topic.leftTopPt.Y + 2));

                m_descriptionBox.Text = topic.description;
                m_pointBox.Text = topic.score.ToString();
                for (int i = 0; i < topic.answerList.Count; ++i)
                {
                    string answer = topic.answerList[i];
                    m_answerCB.Items.Add(answer);
                    // If no list entry equals CorrectAnswer, nothing is selected, and
                    // IsToGraphicsData will ask for a correct answer before saving.
                    if (answer == topic.CorrectAnswer)
                    {
                        m_answerCB.SelectedItem = answer;
                    }
                }
            }
            else //当前是试课
            {
                // The student layout is 118+4 = 122 wide and 2*21+3 = 45 high, covering the
                // description row and the dropdown row. Its corner is the saved corner, while the
                // controls sit 2 pixels in from it.
                Size size = new Size(118, 21);

                //计算题目控件的大小和位置
                m_topicArea.X = topic.leftTopPt.X;
                m_topicArea.Y = topic.leftTopPt.Y;
                m_topicArea.Width = size.Width + 4;
                m_topicArea.Height = 2 * size.Height + 3;

                //设置题目名称
                m_descriptionBox = new TextBox();
                m_descriptionBox.Size = size;
                m_descriptionBox.Location = new Point(topic.leftTopPt.X + 2, topic.leftTopPt.Y + 2);
                m_descriptionBox.Text = topic.description; 
                m_descriptionBox.ReadOnly = true; //设置为只读

                //创建不可见的分分文本框用于保存数据
                m_pointBox = new TextBox();
                m_pointBox.Text = topic.score.ToString();
                m_pointBox.Visible = false;

                //设置备选答案  
                int yDist = topic.leftTopPt.Y + m_descriptionBox.Size.Height + 3;
                m_answerCB = new ComboBox();
                m_answerCB.Size = size;
                m_answerCB.Location = new Point(m_descriptionBox.Location.X, yDist);                
                m_answerCB.Cursor = Cursors.Default;
                // DropDownList lets the student pick only from the listed answers, not type one.
                m_answerCB.DropDownStyle = ComboBoxStyle.DropDownList;
                for (int i = 0; i < topic.answerList.Count; ++i)
                {
                    string answer = topic.answerList[i];
                    m_answerCB.Items.Add(answer);
                }

                // In this mode only these two controls exist; the score label, unit label and edit
                // button stay null.
                picBox.Controls.Add(m_descriptionBox);
                picBox.Controls.Add(m_answerCB);
            }
        }
        /// <summary>
        /// 为编辑的题目添加题目名称、本题分值、备选答案及编辑答案按钮
        /// </summary>
        /// <param name="picBox">课件问题容器</param>
        /// <param name="pt">课件问题控件的左上角坐标</param>
        public void CreateTopicCtrl(PictureBox picBox, Point pt)
        {
            // Stored so that Remove, the edit button and the label mouse forwarding all use the
            // same container.
            m_picBox = picBox;
            Size size = new Size(118, 21);

            //添加题目名称 
            m_descriptionBox = new TextBox();
            m_descriptionBox.Location = pt;
            m_descriptionBox.Size = size;
            m_descriptionBox.ImeMode = ImeMode.NoControl;
            // The names end in m_usIndex, so each question's controls carry their own index.
            m_descriptionBox.Name = "Topic_" + m_usIndex.ToString();

            //添加设置本题的分值
            int yDist = pt.Y + m_descriptionBox.Size.Height + 3;
            m_scoreLabel = new Label();
            m_scoreLabel.Text = "设置本题分值";
            // The +4 brings the 12-pixel-high label near the middle of the 21-pixel row.
            m_scoreLabel.Location = new Point(pt.X, yDist + 4);
            m_scoreLabel.Size = new Size(79, 12);
            m_scoreLabel.MouseDown += new MouseEventHandler(Label_MouseDown);
            m_scoreLabel.MouseMove += new MouseEventHandler(Label_MouseMove);
            m_scoreLabel.MouseUp += new MouseEventHandler(Label_MouseUp);

            //输入本题分值控件
            m_pointBox = new TextBox();
            // The score box starts right after the label's 79-pixel width.
            m_pointBox.Location = new Point(pt.X + m_scoreLabel.Size.Width, yDist);
            m_pointBox.Size = new Size(24, 21);
            // Combined with the digit-only key filter, this allows typed scores from 0 to 999.
            m_pointBox.MaxLength = 3;
            m_pointBox.Name = "TopicPoint_" + m_usIndex.ToString();
            m_pointBox.KeyPress += new KeyPressEventHandler(PointBox_OnlyNumberKeyPress);

            //分字标签
            m_unitLabel = new Label();
            m_unitLabel.Text = "分";
            m_unitLabel.Location = new Point(m_pointBox.Location.X + m_pointBox.Size.Width + 1, yDist + 4);
            m_unitLabel.Size = new Size(14, 12);
            m_unitLabel.MouseDown += new MouseEventHandler(Label_MouseDown);
            m_unitLabel.MouseMove += new MouseEventHandler(Label_MouseMove);
            m_unitLabel.MouseUp += new MouseEventHandler(Label_MouseUp);

            //添加备选答案          
            yDist = m_pointBox.Location.Y + m_pointBox.Size.Height + 3;
            m_answerCB = new ComboBox();
            m_answerCB.Location = new Point(pt.X, yDist);
            // The 80-pixel dropdown plus the 38-pixel button span 118 pixels, the same width as
            // the description box.
            m_answerCB.Size = new Size(80, 21);            
            m_answerCB.Name = "TopicCombo_" + m_usIndex.ToString();
            m_answerCB.Cursor = Cursors.Default;
            m_answerCB.DropDownStyle = ComboBoxStyle.DropDownList;

            //添加答案编辑按钮
            m_editAnswerButton = new Button();
            m_editAnswerButton.Location = new Point(pt.X + m_answerCB.Size.Width, yDist);
            m_editAnswerButton.Size = new Size(38, 21);
            m_editAnswerButton.Text = "编辑";
            m_editAnswerButton.TextAlign = ContentAlignment.MiddleCenter;
            m_editAnswerButton.Cursor = Cursors.Hand;
            // This Font is created per topic and is disposed in Remove.
            m_editAnswerButton.Font = new Font("宋体", 8);
            m_editAnswerButton.Click += new EventHandler(EditAnswerButton_Click); 
           
            //设置组控件的面积
            m_topicArea.X = pt.X - 2;
            m_topicArea.Y = pt.Y - 2;

            // Controls are added only after all locations are set.
            picBox.Controls.Add(m_scoreLabel);
            picBox.Controls.Add(m_unitLabel);
            picBox.Controls.Add(m_descriptionBox);
            picBox.Controls.Add(m_pointBox);
            picBox.Controls.Add(m_answerCB);
            picBox.Controls.Add(m_editAnswerButton);
        }
        /// <summary>
        /// 以虚线框绘制题目控件区域
        /// </summary>
        /// <param name="graphics">绘图对象</param>
        /// <param name="pt">课件问题控件的左上角坐标</param>
        public void PaintCtrlArea(Graphics graphics, Point pt)
        {
            using Pen pen = new Pen(System.Drawing.Color.Black, 2);
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            // Only the area's width and height are used. The position comes from pt, which
            // AddTopicOp passes as the current pointer.
            graphics.DrawRectangle(pen, pt.X, pt.Y, m_topicArea.Width, m_topicArea.Height);
        }
        /// <summary>
        /// 判断指针是否落在图形范围内
        /// </summary>
        /// <param name="pt">指针位置</param>
        /// <returns>指针在图形范围返回true，否则返回false</returns>
        public override bool IsPicked(Point pt)
        {
            // Rectangle.Contains counts the left and top edges as inside and the right and bottom
            // edges as outside.
            if (m_topicArea.Contains(pt))//指针落在数据对象范围中
            {
                return true;
            }
            else return false;
        }
        /// <summary>
        /// 测试指针是否在数据对象的变形区
        /// </summary>
        /// <param name="pt">点mouse位置</param>
        /// <returns>指针在变形区返回true，否则返回false</returns>
        public override bool IsInAdjustArea(Point pt)
        {
            // There is no resize handle, which is why Adjust does nothing.
            return false;
        }
        /// <summary>
        /// 移动题目控件组及其区域
        /// </summary>
        /// <param name="ptDis">指针位置与鼠标按下时指针位置的差</param>
        public override void Move(Point ptDis)
        {
            //控件组面积位置变化
            m_topicArea.X += ptDis.X;
            // Every control is shifted by the same ptDis, so the layout inside the group and its
            // border stay aligned.
            m_topicArea.Y += ptDis.Y;
 
            //组件变化
            m_scoreLabel.Location = new Point(m_scoreLabel.Location.X + ptDis.X, m_scoreLabel.Location.Y + ptDis.Y);
            m_unitLabel.Location = new Point(m_unitLabel.Location.X + ptDis.X, m_unitLabel.Location.Y + ptDis.Y);
            m_descriptionBox.Location = new Point(m_descriptionBox.Location.X + ptDis.X, m_descriptionBox.Location.Y + ptDis.Y);
            m_pointBox.Location = new Point(m_pointBox.Location.X + ptDis.X, m_pointBox.Location.Y + ptDis.Y);
            m_answerCB.Location = new Point(m_answerCB.Location.X + ptDis.X, m_answerCB.Location.Y + ptDis.Y);
            m_editAnswerButton.Location = new Point(m_editAnswerButton.Location.X + ptDis.X, m_editAnswerButton.Location.Y + ptDis.Y);
        }
        /// <summary>
        /// 删除控件
        /// </summary>
        public override void Remove()
        {
            // Each control is detached from the picture box first, then disposed.
            m_picBox.Controls.Remove(m_scoreLabel);
            m_picBox.Controls.Remove(m_unitLabel);
            m_picBox.Controls.Remove(m_descriptionBox);
            m_picBox.Controls.Remove(m_pointBox);
            m_picBox.Controls.Remove(m_answerCB);
            m_picBox.Controls.Remove(m_editAnswerButton);
            m_scoreLabel.Dispose();
            m_unitLabel.Dispose();
            m_descriptionBox.Dispose();
            m_pointBox.Dispose();
            m_answerCB.Dispose();
            m_editAnswerButton.Dispose();
            // Releases the font that CreateTopicCtrl created for the edit button.
            m_editAnswerButton.Font.Dispose();
        }
        /// <summary>
        /// 调整图形(改变图形的大小)
        /// </summary>
        /// <param name="pt">指针位置</param>        
        public override void Adjust(Point pt)
        {
        }
        /// <summary>
        /// 绘制图形
        /// </summary>
        /// <param name="graphics">绘图对象</param>
        public override void Paint(Graphics graphics)
        {
            // Draws in green until ChangeAnswerColor has matched this topic's index.
            graphics.DrawRectangle(m_ErrorPen, m_topicArea);          
        }
        /// <summary>
        /// 绘制图形的调整区
        /// </summary>
        /// <param name="graphics">绘图对象</param>
        public override void PaintAdjustArea(Graphics graphics)
        {
            using Pen pen = new Pen(Brushes.Blue, 2);
            // Draws the same rectangle as Paint, in a 2-pixel blue pen that is disposed when the
            // method ends.
            graphics.DrawRectangle(pen, m_topicArea);
        }
         /// <summary>
        /// 将一个虚拟图形转化为一个图形数据对象
        /// </summary>
        /// <param name="layoutData">将虚拟图形数据转换到layoutData中</param>
        /// <param name="nZOrder">图形的层次顺序</param>
        public override void ToGraphicsData(LayoutData layoutData, int nZOrder)
        {
            TopicData topicData = new TopicData();
            // The z-order is supplied by the caller, not stored in the topic.
            topicData.zOrder = nZOrder;
            topicData.number = m_usIndex;
            topicData.description = m_descriptionBox.Text;
            // Convert.ToInt32 throws on text that is not a number. IsToGraphicsData has to pass first.
            topicData.score = Convert.ToInt32(m_pointBox.Text);
            // Saves the area corner, not the controls' corner; the loading constructor adds the
            // 2-pixel offset back.
            topicData.leftTopPt = new CustomPt(m_topicArea.X, m_topicArea.Y);
            // SelectedItem must not be null here. IsToGraphicsData checks this too.
            topicData.CorrectAnswer = m_answerCB.SelectedItem.ToString();
            topicData.answerList = new List<string>();
            for (int i = 0; i < m_answerCB.Items.Count; ++i)
            {
                // Copies the answers in dropdown order; every item is expected to be a string.
                topicData.answerList.Add((string)m_answerCB.Items[i]);
            }
            layoutData.topicArray.Add(topicData);
        }
        /// <summary>
        /// 测试课件问题是否设置完整, 完整返回true，不完整返回false
        /// 每个课件问题控件，都要有题目名称，分数( 正整数)，备选答案（至少有一个备选答案）
        /// </summary>
        public override bool IsToGraphicsData()
        {
            //测试题目名称是否设置
            if (m_descriptionBox.Text.Length == 0)
            {
                // The checks return at the first failure, so the user sees one message for the
                // first missing field only.
                MessageBox.Show("请填写题目名字");
                return false;
            }

            //测试分字框是否填写（整数）
            if (m_pointBox.Text.Length == 0 || !int.TryParse(m_pointBox.Text, out _))
            {
                MessageBox.Show("请填写分数");
                return false;
            }

            //测试是否已编辑备选答案
            if (m_answerCB.Items.Count == 0)
            {
                MessageBox.Show("请设置要选择的答案");
                return false;
            }

            //用户是否选择了一个正确答案
            if (m_answerCB.SelectedItem == null)
            {
                MessageBox.Show("请设置正确答案");
                return false;
            }
            return true;
        }
        /// <summary>
        /// 将一个用户答题结果放入AnswerResult中
        /// </summary>
        /// <param name="AR">AnswerResult</param> 
        public void ToAnswerResult(AnswerResult AR)
        {
            AnswerData answerData = new AnswerData();
            answerData.number = m_usIndex;
            //用户提交答题是，判分要考虑用户没有选择答案的情况
            if (m_answerCB.SelectedItem == null)
            {
                // An empty string still records an entry for the question, so every topic appears
                // in the result even when it is unanswered.
                answerData.answer = "";
            }
            else
            {
                answerData.answer = (string)m_answerCB.SelectedItem; 
            }
            AR.AnswerArray.Add(answerData);
        }
        /// <summary>
        /// 将答错问题的控件区边框颜色改为红色
        /// </summary>
        /// <param name="topicNumber">答题结果中答错问题的索引号</param>  
        public void ChangeAnswerColor(uint topicNumber)
        {
            // Only the topic whose index matches turns red, and it stays red afterward.
            if (topicNumber == m_usIndex)
            {
                m_ErrorPen = new Pen(Color.Red, 2);
            }            
        }
        /// <summary>
        /// 编辑答案按钮，打开一个答案编辑窗口
        /// </summary>
        private void EditAnswerButton_Click(object sender, EventArgs e)
        {           
            // The dialog opens 100 pixels right of and below the picture box's screen corner.
            // ShowDialog blocks until it closes.
            AnswerEditForm answerEditWindow = new AnswerEditForm(m_answerCB);
            Point pt = m_picBox.PointToScreen(new Point(0, 0));
            answerEditWindow.StartPosition = FormStartPosition.Manual;
            answerEditWindow.Location = new Point(pt.X + 100, pt.Y + 100);
            answerEditWindow.ShowDialog();
        }
        /// <summary>
        /// 编辑分值标签的MouseDown事件的处理，使调用它的窗口得处理这些消息
        /// </summary>        
        private void Label_MouseDown(object sender, MouseEventArgs e)
        {                     
            Label lb = (Label)sender;
            // e.X and e.Y are relative to the label, so adding the label's Location turns them
            // into picture-box coordinates. For example, a label at (60,78) clicked at (5,3) gives
            // (65,81), matching a direct click on the box.
            Point pt = new Point(lb.Location.X + e.X, lb.Location.Y + e.Y);
            m_grapMgr.Down(m_picBox, pt);
        }
        /// <summary>
        /// 编辑分值标签的MouseMove事件的处理，使调用它的窗口得处理这些消息
        /// </summary>         
        private void Label_MouseMove(object sender, MouseEventArgs e)
        {                  
            Label lb = (Label)sender;
            Point pt = new Point(lb.Location.X + e.X, lb.Location.Y + e.Y);
            m_grapMgr.Move(m_picBox, pt);
            // Invalidate(false) repaints the picture box but not its child controls.
            m_picBox.Invalidate(false);      
        }
        /// <summary>
        /// 编辑分值标签的MouseUp事件的处理，使调用它的窗口得处理这些消息
        /// </summary>
        private void Label_MouseUp(object sender, MouseEventArgs e)
        {
            Label lb = (Label)sender;
            Point pt = new Point(lb.Location.X + e.X, lb.Location.Y + e.Y);
            m_grapMgr.Up(null, m_picBox, pt);
        }
        /// <summary>
        /// 分字文本框只允许输入数字
        /// </summary>        
        private void PointBox_OnlyNumberKeyPress(object sender, KeyPressEventArgs e)
        {
            // 0x08 is Backspace. Char.IsDigit also accepts non-ASCII decimal digits, such as
            // full-width ones, which int.TryParse then rejects in IsToGraphicsData.
            if (!(e.KeyChar == 0x08 || Char.IsDigit(e.KeyChar))) //不允许输入非数字字符
            {
                e.Handled = true;
            }
        }
    }
}
