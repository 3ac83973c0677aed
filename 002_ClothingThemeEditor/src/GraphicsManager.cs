/*
 * Edits a list of drawable graphics with the mouse through a state pattern. GraphicsManager owns
 * the list, the picked graphic and the current GraphicsOperate state. Its Down, Move, Up and Paint
 * calls forward to that state, and states replace themselves by calling ChangeGraphicsOpState.
 * List order is paint order, bottom first, while hit-testing walks the list from the top. Adding
 * or removing graphics also enables or disables the editor's save button depending on whether the
 * list is empty.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace ClothingThemeEditor
{
    /// <summary>
    /// One mouse interaction state. Up receives the toolbar button instead of the manager, so
    /// states that need the manager on release keep their own reference.
    /// </summary>
    public abstract class GraphicsOperate
    {
        public abstract void Down(GraphicsManager graphManager, PictureBox picBox, Point pt);
        public abstract void Move(GraphicsManager graphManager, PictureBox picBox, Point pt);
        public abstract void Up(ToolStripButton arrowButton, PictureBox picBox, Point pt);
        public abstract void Paint(Graphics graphics);
    }


    /// <summary>
    /// Drag state entered from ChooseGraphicsOp with the press point; it lasts until the button is
    /// released.
    /// </summary>
    public class MoveGraphicsOp : GraphicsOperate
    {
        public MoveGraphicsOp(VirtualGraphics vg, GraphicsManager graphManager, Point pt)
        {
            m_virtualGraphics = vg;
            m_graphMgr = graphManager;
            m_ptStart = pt;
        }

        public override void Down(GraphicsManager graphManager, PictureBox picBox, Point pt)
        {

        }

        public override void Move(GraphicsManager graphManager, PictureBox picBox, Point pt)
        {
            Debug.Assert(m_virtualGraphics != null);
            // The offset is measured from the last seen point, which is then advanced, so each
            // move sends only the step since the previous event. Example: press at (10,10), then
            // moves to (15,12) and (20,20), gives steps (5,2) and (5,8).
            int xMove = pt.X - m_ptStart.X;
            int yMove = pt.Y - m_ptStart.Y;
            m_ptStart = pt;
            m_virtualGraphics.Move(new Point(xMove,yMove));
        }

        public override void Up(ToolStripButton arrowButton, PictureBox picBox, Point pt)
        {
            m_graphMgr.ChangeGraphicsOpState(new ChooseGraphicsOp());
        }

        public override void Paint(Graphics graphics)
        {
        }

        private VirtualGraphics m_virtualGraphics;
        private GraphicsManager m_graphMgr;
        private Point m_ptStart;
    }

    public class GraphicsManager
    {
        public List<VirtualGraphics> ListGraphics
        {
            get
            {
                return m_listGraphics;
            }
        }
        
        /// <summary>
        /// userCtrl must be a MainEditor or the cast throws. The manager starts in NullGraphicsOp
        /// with nothing picked, and it resets the static topicIndex shared by all managers.
        /// </summary>
        public GraphicsManager(UserControl userCtrl)
        {
            m_listGraphics = new List<VirtualGraphics>();
            m_graphicsOpState = new NullGraphicsOp();
            m_curPickedGraph = null;
            Debug.Assert(userCtrl != null);
            m_mainEditor = (MainEditor)userCtrl;
            topicIndex = 0;
        }

        public void LayoutInit(LayoutData ld, PictureBox picBox)
        {
            m_listGraphics.Clear();
            // The list is filled with null placeholders so each item can be stored at its zOrder
            // index. A gap, a duplicate zOrder or a missing picture leaves a null slot, dropped below.
            int zOrderCount = ld.arrowArray.Count + ld.pictureArray.Count + ld.topicArray.Count;
            for (int i = 0; i < zOrderCount; i++)
            {
                m_listGraphics.Add(null);
            }

            // The next topic number is one above the largest stored number: topics 3 and 7 give 8,
            // and no topics give 1.
            uint index = 0;
            for (int i = 0; i < ld.topicArray.Count; i++)
            {
                TopicData nd = ld.topicArray[i];
                if (index < nd.number)
                {
                    index = nd.number;
                }
            }
            topicIndex = index + 1;

            for (int i = 0; i < ld.arrowArray.Count; i ++)
            {
                ArrowData ad = ld.arrowArray[i];
                Arrow arrow = new Arrow(ad);
                // Each zOrder must lie between 0 and the total item count minus one, otherwise the
                // indexer throws ArgumentOutOfRangeException.
                m_listGraphics[ad.zOrder] = arrow;               
            }

            for (int i = 0; i < ld.pictureArray.Count; i++ )
            {
                PictureData pd = ld.pictureArray[i];
                // If a picture's download fails, the picture is skipped after a message, which
                // leaves its slot null.
                bool isSuccess = m_mainEditor.DownLoadFile(pd.fileName, true);
                if (!isSuccess)
                {                    
                    MessageBox.Show("题目配图下载失败");
                    continue;
                }
                else
                {
                    pd.file = m_mainEditor.m_fileClient.ModelPath + pd.fileName;
                    Picture picture = new Picture(pd);
                    m_listGraphics[pd.zOrder] = picture;
                }
            }

            for (int i = 0; i < ld.topicArray.Count; i ++ )
            {
                TopicData nd = ld.topicArray[i];
                // Topics receive the picture box and this manager as well as their data.
                Topic topic = new Topic(nd, m_mainEditor.mode, picBox, this);
                m_listGraphics[nd.zOrder] = topic;
            }

            // RemoveAll keeps relative order, so paint order still follows zOrder after the gaps
            // close.
            m_listGraphics.RemoveAll(g => g == null);
            if (m_listGraphics.Count > 0)
            {
                m_mainEditor.SaveButtonEnable(true);
            }
            
        }

        /// <summary>
        /// A new graphic goes at the end, so it paints on top, and it becomes the picked graphic.
        /// </summary>
        public void AddGraphics(VirtualGraphics graphics)
        {
            m_listGraphics.Add(graphics);
            m_curPickedGraph = graphics;
            m_mainEditor.SaveButtonEnable(true);
        }

        /// <summary>
        /// Removes by reference without calling the graphic's own Remove, unlike the parameterless
        /// overload. If the graphic is not found, nothing happens.
        /// </summary>
        public void RemoveGraphics(VirtualGraphics graphics)
        {
            for (int i=0;i<m_listGraphics.Count;i++)
            {
                VirtualGraphics vg = m_listGraphics[i];
                if(vg == graphics)
                {
                    m_listGraphics.Remove(vg);
                    if (m_listGraphics.Count == 0)
                    {
                        m_mainEditor.SaveButtonEnable(false);
                    }                   
                    return;
                }
            }
        }

        /// <summary>
        /// Removes only the picked graphic, letting it clean up through its Remove first; with
        /// nothing picked, nothing happens.
        /// </summary>
        public void RemoveGraphics()
        {
            for (int i = 0; i < m_listGraphics.Count; i++)
            {
                VirtualGraphics vg = m_listGraphics[i];
                if (vg == m_curPickedGraph && m_curPickedGraph != null)
                {
                    vg.Remove();
                    m_listGraphics.Remove(vg);
                    if (m_listGraphics.Count == 0)
                    {
                        m_mainEditor.SaveButtonEnable(false);
                    }                    
                    return;
                }
            }
        }

        public void SetCurPickedGraph(VirtualGraphics vg)
        {
            m_curPickedGraph = vg;
        }

        /// <summary>
        /// Walks from the topmost graphic down. For the picked graphic, the adjust area is tested
        /// first and sets a Cross cursor. Any body hit sets SizeAll, and a Topic hit also focuses
        /// the picture box. With no hit, the cursor returns to Default and the result is null.
        /// </summary>
        public VirtualGraphics IsPicked(Point pt, PictureBox picBox)
        {
            if (m_listGraphics.Count >= 1)
            {
                for (int i = m_listGraphics.Count - 1; i >= 0; i--)
                {
                    VirtualGraphics vg = m_listGraphics[i];
                    if (vg == m_curPickedGraph)
                    {                        
                        if (vg.IsInAdjustArea(pt))
                        {
                            picBox.Cursor = Cursors.Cross;
                            return vg;
                        }
                    }
                    if (vg.IsPicked(pt))
                    {
                        if (vg.GetType() == typeof(Topic))
                        {
                            picBox.Select();
                        }
                        picBox.Cursor = Cursors.SizeAll;
                        return vg;
                    }
                }
            }
            picBox.Cursor = Cursors.Default;
            return null;
        }

        public void ChangeGraphicsOpState(GraphicsOperate grOp)
        {
            m_graphicsOpState = grOp;
        }

        public void Down(PictureBox picBox,Point pt)
        {
            m_graphicsOpState.Down(this,picBox,pt);
        }

        public void Move(PictureBox picBox,Point pt)
        {
            m_graphicsOpState.Move(this,picBox,pt);
        }

        public void Up(ToolStripButton button ,PictureBox picBox, Point pt)
        {
            m_graphicsOpState.Up(button,picBox,pt);
        }

        /// <summary>
        /// The state's overlay is drawn first, so graphics paint over it. The picked graphic's
        /// adjust handles are drawn right after it, so graphics above it can cover them.
        /// </summary>
        public void Paint(Graphics graphics)
        {
            m_graphicsOpState.Paint(graphics);
            for (int i = 0; i < m_listGraphics.Count; i++ )
            {
                VirtualGraphics vg = m_listGraphics[i];
                vg.Paint(graphics);
                if (m_curPickedGraph == vg)
                {
                    vg.PaintAdjustArea(graphics);
                }
            }
        }

        /// <summary>
        /// Static, so every manager shares one topic numbering counter.
        /// </summary>
        public static uint topicIndex = 0;
        private List<VirtualGraphics> m_listGraphics;
        private GraphicsOperate m_graphicsOpState;
        private VirtualGraphics m_curPickedGraph;
        private MainEditor m_mainEditor;
    }

    /// <summary>
    /// Arrow drawing state. A press records the start, moves track the end, and a release adds an
    /// arrow only if the end differs from the start. After adding, it returns to the choose state
    /// and resets the button color and cursor. A release at the start point keeps this state.
    /// </summary>
    class AddArrowGraphics : GraphicsOperate
    {
        private GraphicsManager m_graphManager = null;
        
        public override void Down(GraphicsManager graphManager, PictureBox picBox, Point pt)
        {
            m_ptStart = pt;
            m_graphManager = graphManager;
        }

        public override void Move(GraphicsManager graphManager, PictureBox picBox, Point pt)
        {
            m_ptEnd = pt;
        }

        public override void Up(ToolStripButton arrowButton, PictureBox picBox, Point pt)
        {
            if (m_ptStart != m_ptEnd)
            {
                Arrow arrow = new Arrow(m_ptStart, m_ptEnd);
                m_graphManager.AddGraphics(arrow);
                m_graphManager.ChangeGraphicsOpState(new ChooseGraphicsOp());
                arrowButton.BackColor = Color.CadetBlue;
                picBox.Cursor = Cursors.Default;
            }
        }

        public override void Paint(Graphics graphics)
        {
            // m_graphManager is set only in Down, so no rubber-band line is drawn before the first
            // press.
            if (m_graphManager != null)
            {
                using Pen pen = new Pen(Color.Black, 2);
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                graphics.DrawLine(pen, m_ptStart, m_ptEnd);
            }            
        }

        Point m_ptStart;
        Point m_ptEnd;
    }
}
