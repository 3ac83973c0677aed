using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using ClothingSplice;
using ClothingSplice.Draw;
using ClothingSplice.States;
using Xunit;

namespace Tests
{
    public class ClothingSpliceTests
    {
        /// <summary>
        /// Three files under one category. The tests read 款式 as the first tree node and 上衣 as its
        /// child, with a.png, b.png and c.png as thumbnails 0, 1 and 2 in that order.
        /// </summary>
        const string Library = "{\"name\":\"root\",\"childs\":[{\"name\":\"款式\",\"childs\":[{\"name\":\"上衣\",\"childs\":[{\"name\":\"\",\"picArray\":" +
            "[{\"fileName\":\"a.png\"},{\"fileName\":\"b.png\"},{\"fileName\":\"c.png\"}]}]}]}]}";

        /// <summary>
        /// A MainInterface in a shown form, served by the file server stand-in, with the mouse
        /// driven through its own handlers.
        /// </summary>
        internal sealed class Editor : IDisposable
        {
            public readonly Server Server = new Server();
            public readonly MainInterface Ctrl;
            readonly Form m_form = new Form { Width = 1250, Height = 700, StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) };

            public Editor(bool bLibrary = true)
            {
                // The tests compute with these sizes: a.png dropped centred at (200, 150) covers
                // (180, 135, 40, 30), and b.png dropped at (300, 250) covers (290, 240, 20, 20).
                Server.Put("a.png", Server.Png(40, 30));
                Server.Put("b.png", Server.Png(20, 20));
                Server.Put("c.png", Server.Png(10, 10));
                Ctrl = new MainInterface { m_strWebServer = "127.0.0.1", m_strWebRoot = "", m_lWebPort = Server.Port, ProjectName = "p", PicFileName = "design.png", Dock = DockStyle.Fill };
                m_form.Controls.Add(Ctrl);
                m_form.Show();
                // The form is shown and its pending messages handled before the library is loaded
                // into it.
                Ui.Pump();
                if (bLibrary)
                {
                    Ctrl.InitResLibrary(Library);
                }
            }

            public PictureMgr Mgr { get { return Ui.Field<PictureMgr>(Ctrl, "m_picMgr"); } }
            public PictureBox L { get { return Ui.Field<PictureBox>(Ctrl, "LWorkPictureBox"); } }
            public PictureBox R { get { return Ui.Field<PictureBox>(Ctrl, "RWorkPictureBox"); } }
            public List<LayerPicture> Layers { get { return Mgr.GetPicturesList(R).Cast<LayerPicture>().ToList(); } }

            /// <summary>
            /// Calls the handler named after the box, such as RWorkPictureBox_MouseDown, directly.
            /// So nX and nY are the box's client coordinates, and no window message or cursor move
            /// takes place.
            /// </summary>
            public void Mouse(PictureBox box, string strWhat, int nX, int nY, MouseButtons button = MouseButtons.Left)
            {
                Ui.Call(Ctrl, box.Name + "_Mouse" + strWhat, box, new MouseEventArgs(button, 1, nX, nY, 0));
            }

            public void Drag(int nX, int nY, int nToX, int nToY)
            {
                // A move with no button first puts the tool over the start point before the press.
                // The middle move gives the handlers a step between start and end.
                Mouse(R, "Move", nX, nY, MouseButtons.None);
                Mouse(R, "Down", nX, nY);
                Mouse(R, "Move", (nX + nToX) / 2, (nY + nToY) / 2);
                Mouse(R, "Move", nToX, nToY);
                Mouse(R, "Up", nToX, nToY);
            }

            public void Click(string strItem)
            {
                Ui.Field<ToolStripItem>(Ctrl, strItem).PerformClick();
            }

            [DllImport("user32.dll")]
            static extern bool IsWindowVisible(IntPtr hWnd);

            /// <summary>
            /// An item of a tool's option strip, reached as a person reaches it: the strip's window
            /// can be seen and the item lies within the panel that holds the strip.
            /// </summary>
            public ToolStripItem Option(string strStrip, string strItem)
            {
                ToolStrip strip = Ui.Field<ToolStrip>(Ctrl, strStrip);
                ToolStripItem item = strip.Items[strItem];
                // Lets the strip lay out before its bounds are read. An item's bounds are relative
                // to the strip, so they are offset by the strip's location before being checked
                // against the parent's client area.
                Ui.Pump(50);
                Rectangle bounds = item.Bounds;
                bounds.Offset(strip.Location);
                Assert.True(IsWindowVisible(strip.Handle) && strip.Parent.ClientRectangle.Contains(bounds), strStrip + " is not shown");
                return item;
            }

            /// <summary>
            /// Picks a tool as a person does: the pointer leaves the canvas's layers for the
            /// toolbar, and a first click on empty canvas starts the tool.
            /// </summary>
            public void Tool(string strItem)
            {
                // (1, 1) lies outside every layer the tests drop, so the press there falls on
                // empty canvas.
                Mouse(R, "Move", 1, 1, MouseButtons.None);
                Click(strItem);
                Mouse(R, "Down", 1, 1);
                Mouse(R, "Up", 1, 1);
            }

            public void OpenCategory()
            {
                TreeView tree = Ui.Field<TreeView>(Ctrl, "ResourceTreeView");
                TreeNode node = tree.Nodes[0].Nodes[0];
                Ui.Call(Ctrl, "ResourceTreeView_NodeMouseClick", tree, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0));
                // Waits at most 100 times 50 ms, five seconds, while downloads are still counted.
                for (int i = 0; i < 100 && Ui.Field<int>(Ctrl, "nDownloadFile") > 0; i++)
                {
                    Ui.Pump(50);
                }
            }

            /// <summary>
            /// Drags thumbnail nIndex from the left box and drops it at (nX, nY) of the canvas.
            /// </summary>
            public LayerPicture Drop(int nIndex, int nX, int nY)
            {
                Rectangle thumb = ((BasePicture)Mgr.GetPicturesList(L)[nIndex]).Rect;
                Point pt = new Point(thumb.X + thumb.Width / 2, thumb.Y + thumb.Height / 2);
                Mouse(L, "Move", pt.X, pt.Y, MouseButtons.None);
                Mouse(L, "Down", pt.X, pt.Y);
                // The 5-pixel move starts the drag. The release goes to the left box at its own
                // coordinates, so the drop point on the canvas is given only by the real cursor,
                // pumped so the move is seen.
                Mouse(L, "Move", pt.X + 5, pt.Y + 5);
                Cursor.Position = R.PointToScreen(new Point(nX, nY));
                Ui.Pump(50);
                Mouse(L, "Up", pt.X + 5, pt.Y + 5);
                // The new layer is taken to be the last in the list.
                return Layers.Last();
            }

            public void Dispose()
            {
                m_form.Dispose();
                Server.Dispose();
            }
        }

        [Fact]
        public void Library_FillsTheTree_DownloadsACategory_AndPages()
        {
            using (Editor editor = new Editor())
            {
                TreeView tree = Ui.Field<TreeView>(editor.Ctrl, "ResourceTreeView");
                Assert.Equal("款式", tree.Nodes[0].Text);
                Assert.Equal("上衣", tree.Nodes[0].Nodes[0].Text);

                // Three files at two a page give two pages, and the second holds only c.png.
                editor.Ctrl.ShowNumEvePage = 2;
                editor.OpenCategory();
                // Gives the downloaded thumbnails time to be shown.
                Ui.Pump(200);
                List<object> thumbs = editor.Mgr.GetPicturesList(editor.L);
                Assert.Equal(new[] { "a.png", "b.png" }, thumbs.Cast<BasePicture>().Select(p => p.m_srcFileName));
                Assert.Equal(40, ((BasePicture)thumbs[0]).m_renderImg.Width);
                Assert.Equal("2", Ui.Field<ToolStripItem>(editor.Ctrl, "TotalPage").Text);

                Ui.Call(editor.Ctrl, "MoveNextPage_Click", null, EventArgs.Empty);
                Ui.Pump(300);
                Assert.Equal(new[] { "c.png" }, editor.Mgr.GetPicturesList(editor.L).Cast<BasePicture>().Select(p => p.m_srcFileName));
                Ui.Call(editor.Ctrl, "MoveFirstPage_Click", null, EventArgs.Empty);
                Assert.Equal("1", Ui.Field<ToolStripItem>(editor.Ctrl, "PositionPage").Text);

                // page 0 is refused, and three files at three a page make one page
                Ui.Field<ToolStripItem>(editor.Ctrl, "GotoPage").Text = "0";
                Assert.Equal("1", Ui.Field<ToolStripItem>(editor.Ctrl, "PositionPage").Text);
                Ui.Field<ToolStripItem>(editor.Ctrl, "EveryPageShowNum").Text = "3";
                Assert.Equal("1", Ui.Field<ToolStripItem>(editor.Ctrl, "TotalPage").Text);
            }
        }

        [Fact]
        public void DroppingAThumbnail_AddsALayer_ThatUndoAndRedoRemoveAndRestore()
        {
            using (Editor editor = new Editor())
            {
                editor.OpenCategory();
                LayerPicture layer = editor.Drop(0, 200, 150);
                // The layer is centred on the drop point: 200 - 40/2 = 180, 150 - 30/2 = 135.
                Assert.Equal(new Rectangle(180, 135, 40, 30), layer.LpRect);
                Assert.Equal("a.png", layer.m_srcFileName);

                editor.Click("UndoToolStripButton");
                Assert.Empty(editor.Layers);
                editor.Click("ReDoToolStripButton");
                Assert.Same(layer, editor.Layers.Single());

                // a new step after an undo leaves nothing to redo
                editor.Click("UndoToolStripButton");
                editor.Drop(1, 300, 150);
                Assert.Empty(editor.Mgr.m_redoCmdList);
                Assert.False(Ui.Field<ToolStripItem>(editor.Ctrl, "ReDoToolStripButton").Enabled);
            }
        }

        [Fact]
        public void MoveTool_MovesResizesRotates_AndMovesAChosenGroup()
        {
            using (Editor editor = new Editor())
            {
                editor.OpenCategory();
                LayerPicture a = editor.Drop(0, 200, 150);
                LayerPicture b = editor.Drop(1, 400, 300);
                editor.Tool("移动ToolStripButton");

                // (190, 145) is inside a, so the drag moves it by (30, 20): (180, 135) becomes
                // (210, 155).
                editor.Drag(190, 145, 220, 165);
                Assert.Equal(new Point(210, 155), a.LpRect.Location);

                // the right-bottom handle resizes
                editor.Drag(250, 185, 270, 205);
                Assert.Equal(new Size(60, 50), a.LpRect.Size);
                editor.Click("UndoToolStripButton");
                Assert.Equal(new Size(40, 30), a.LpRect.Size);
                editor.Click("ReDoToolStripButton");
                Assert.Equal(new Size(60, 50), a.LpRect.Size);

                // the rotate handle turns the layer to the pointer; over the centre it keeps the angle
                Point rotate = a.m_adjustAreaPts.rotate;
                editor.Drag(rotate.X, rotate.Y, a.m_centerPt.X, a.m_centerPt.Y);
                Assert.Equal(0f, a.m_fAngle);
                // A pointer straight right of the centre reads as 90 degrees, checked to one
                // decimal place.
                editor.Drag(rotate.X, rotate.Y, a.m_centerPt.X + 100, a.m_centerPt.Y);
                Assert.Equal(90f, a.m_fAngle, 1);

                // a rectangle over empty canvas chooses both layers, then they move together
                a.m_fAngle = 0;
                a.RecountAdjustAreaPts();
                // The rectangle holds a at (210, 155, 60, 50) and b at (390, 290, 20, 20).
                editor.Drag(100, 100, 500, 400);
                Assert.Equal("MultiMovePictureState", editor.Mgr.GetState().GetType().Name);
                Assert.Equal(new[] { a, b }, (List<LayerPicture>)Ui.Call(editor.Mgr.GetState(), "GetMovePicList"));
                Point aAt = a.LpRect.Location, bAt = b.LpRect.Location;
                // Dragging from inside b by (10, 20) moves both chosen layers by that much.
                editor.Drag(b.LpRect.X + 5, b.LpRect.Y + 5, b.LpRect.X + 15, b.LpRect.Y + 25);
                Assert.Equal(new Point(aAt.X + 10, aAt.Y + 20), a.LpRect.Location);
                Assert.Equal(new Point(bAt.X + 10, bAt.Y + 20), b.LpRect.Location);
                editor.Click("UndoToolStripButton");
                Assert.Equal(aAt, a.LpRect.Location);
                editor.Click("ReDoToolStripButton");
                Assert.Equal(new Point(bAt.X + 10, bAt.Y + 20), b.LpRect.Location);
            }
        }

        [Fact]
        public void Merge_JoinsTheChosenLayersIntoOne()
        {
            using (Editor editor = new Editor())
            {
                editor.OpenCategory();
                editor.Drop(0, 200, 150);
                editor.Drop(1, 210, 160);
                editor.Tool("移动ToolStripButton");
                // The rectangle chooses a at (180, 135, 40, 30) and b at (200, 150, 20, 20).
                // Merged, they make their union, from (180, 135) to (220, 170), so 40 by 35.
                editor.Drag(100, 100, 300, 300);
                editor.Click("MergeLayerToolStripMenuItem");
                LayerPicture merged = editor.Layers.Single();
                Assert.Equal(new Rectangle(180, 135, 40, 35), merged.LpRect);
            }
        }

        [Fact]
        public void Flip_Rotate_Scale_AndDelete_ActOnThePickedLayer_AndUndo()
        {
            using (Editor editor = new Editor())
            {
                editor.OpenCategory();
                LayerPicture layer = editor.Drop(0, 200, 150);
                // A single blue pixel at the top left shows the flip: after a horizontal flip it
                // sits at (39, 0).
                Bitmap src = new Bitmap(40, 30);
                Graphics.FromImage(src).Clear(Color.Orange);
                src.SetPixel(0, 0, Color.Blue);
                layer.SrcImage = src;
                layer.m_renderImg = (Image)src.Clone();

                editor.Click("水平翻转ToolStripButton");
                editor.Mouse(editor.R, "Move", 200, 150, MouseButtons.None);
                editor.Mouse(editor.R, "Down", 200, 150);
                // The flip is checked before the release, so it takes place on the press.
                Assert.Equal(Color.Blue.ToArgb(), ((Bitmap)layer.m_renderImg).GetPixel(39, 0).ToArgb());
                Assert.Equal(LPFlipType.Horiz, layer.m_flipType);
                editor.Mouse(editor.R, "Up", 200, 150);
                editor.Click("UndoToolStripButton");
                Assert.Equal(Color.Blue.ToArgb(), ((Bitmap)layer.m_renderImg).GetPixel(0, 0).ToArgb());

                editor.Tool("移动ToolStripButton");
                editor.Mouse(editor.R, "Move", 200, 150, MouseButtons.None);
                // Ui.Run clicks the menu item, then fills the dialog it opens with the value and
                // OK.
                Ui.Run(() => editor.Click("RotateFreeToolStripMenuItem"), f => { ((ShowData)f).SetData(45); f.DialogResult = DialogResult.OK; });
                Assert.Equal(45f, layer.m_fAngle);
                layer.Rotate(0);
                Ui.Run(() => editor.Click("ScaleToolStripMenuItem"), f => { ((ShowData)f).SetData(50); f.DialogResult = DialogResult.OK; });
                // Scaling by 50 halves 40 by 30 to 20 by 15.
                Assert.Equal(new Size(20, 15), layer.LpRect.Size);

                editor.Click("删除ToolStripButton");
                editor.Mouse(editor.R, "Move", 185, 140, MouseButtons.None);
                editor.Mouse(editor.R, "Down", 185, 140);
                Assert.Empty(editor.Layers);
                editor.Click("UndoToolStripButton");
                Assert.Same(layer, editor.Layers.Single());
            }
        }

        [Fact]
        public void PaintBucket_FillsTheClickedRegionWithinTheTolerance_OnANewLayer()
        {
            using (Editor editor = new Editor())
            {
                editor.OpenCategory();
                LayerPicture layer = editor.Drop(0, 200, 150);
                Bitmap img = new Bitmap(40, 30);
                using (Graphics g = Graphics.FromImage(img))
                {
                    // A grey field split by a black column at x 20 and 21. The fill cannot cross
                    // it, so (30, 10) keeps its grey.
                    g.Clear(Color.FromArgb(255, 200, 200, 200));
                    g.FillRectangle(Brushes.Black, 20, 0, 2, 30);
                }
                // The click at (185, 140) lands on this layer pixel, (5, 5), which differs from
                // the grey by 10 in red and green. Both this pixel and the grey around it end up
                // filled, so the grey is within the tolerance.
                img.SetPixel(5, 5, Color.FromArgb(255, 210, 190, 200));
                layer.SrcImage = img;
                layer.m_renderImg = (Image)img.Clone();
                layer.NewImage = (Image)img.Clone();

                editor.Click("PaintBucketToolStripButton");
                // The colour is set before the dialog opens, and OK keeps it.
                Ui.Field<ColorDialog>(editor.Ctrl, "PaintBucketColorDialog").Color = Color.Red;
                Ui.Run(() => editor.Option("FillParamsStrip", "PaintBucketToolStripLabel").PerformClick(), f => f.DialogResult = DialogResult.OK);
                editor.Mouse(editor.R, "Move", 185, 140, MouseButtons.None);
                editor.Mouse(editor.R, "Down", 185, 140);
                editor.Mouse(editor.R, "Up", 185, 140);

                LayerPicture fill = editor.Layers.Last();
                // The fill goes onto a new layer, not into the picked one.
                Assert.NotSame(layer, fill);
                Bitmap filled = (Bitmap)fill.m_renderImg;
                Assert.Equal(255, filled.GetPixel(2, 2).R);
                Assert.Equal(255, filled.GetPixel(5, 5).R);
                Assert.Equal(Color.FromArgb(200, 200, 200).ToArgb(), filled.GetPixel(30, 10).ToArgb());
                editor.Click("UndoToolStripButton");
                Assert.Same(layer, editor.Layers.Single());

                // a texture fill also returns the mask of the filled pixels, that adjusting the
                // texture (TextureAdjustForm) fills again
                Bitmap texture = new Bitmap(4, 4);
                Graphics.FromImage(texture).Clear(Color.Blue);
                editor.Mgr.CreateNewTexture(texture);
                // Called directly, the fill is drawn into the given layer's render. The mask is
                // white where pixels were filled and transparent elsewhere.
                Bitmap mask = editor.Mgr.RegionFillByImage(185, 140, texture, Color.FromArgb(255, 200, 200, 200), layer, false, editor.Mgr.GetFillTexture(0));
                Assert.Equal(Color.Blue.ToArgb(), ((Bitmap)layer.m_renderImg).GetPixel(2, 2).ToArgb());
                Assert.Equal(Color.White.ToArgb(), mask.GetPixel(2, 2).ToArgb());
                Assert.Equal(0, mask.GetPixel(30, 10).A);
            }
        }

        [Fact]
        public void TextTool_TurnsTheTypedBoxIntoALayer()
        {
            using (Editor editor = new Editor())
            {
                editor.Click("TextToolStripButton");
                Ui.Field<FontDialog>(editor.Ctrl, "fontDialog").Font = new Font(FontFamily.GenericSansSerif, 20);
                Ui.Run(() => editor.Option("TextParamsStrip", "TextParamsStripButton").PerformClick(), f => f.DialogResult = DialogResult.OK);
                // Dragging from (50, 40) to (150, 80) makes a text box of 100 by 40.
                editor.Mouse(editor.R, "Down", 50, 40);
                editor.Mouse(editor.R, "Move", 150, 80);
                editor.Mouse(editor.R, "Up", 150, 80);
                TextBox box = editor.R.Controls.OfType<TextBox>().Single();
                Assert.Equal(new Rectangle(50, 40, 100, 40), box.Bounds);
                Assert.Equal(20f, box.Font.Size);
                box.Text = "Logo";
                // Moving focus away from the box turns its text into a layer with the same
                // rectangle and removes the box.
                Ui.Field<TreeView>(editor.Ctrl, "ResourceTreeView").Focus();
                Ui.Pump();
                LayerPicture layer = editor.Layers.Single();
                Assert.Equal(new Rectangle(50, 40, 100, 40), layer.LpRect);
                Assert.Equal(ImgType.NewPicture, layer.m_imgType);
                Assert.Empty(editor.R.Controls.OfType<TextBox>());            }
        }

        [Fact]
        public void Eraser_ClearsPixelsUnderTheStroke()
        {
            using (Editor editor = new Editor())
            {
                editor.OpenCategory();
                LayerPicture layer = editor.Drop(0, 200, 150);
                editor.Click("toolStripEraseButton");
                ToolStripDropDownButton size = (ToolStripDropDownButton)editor.Option("EraseStrip", "ErasetoolStripDropDownButton");
                size.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "24").PerformClick();
                editor.Drag(185, 150, 190, 150);
                // The stroke runs along layer row 15, from x 5 to 10 (185 - 180, 150 - 135). (7,
                // 5) lies 10 pixels off that row, still within size 24, while (35, 5) lies well
                // outside it.
                Assert.Equal(0, ((Bitmap)layer.m_renderImg).GetPixel(7, 15).A);
                Assert.Equal(0, ((Bitmap)layer.m_renderImg).GetPixel(7, 5).A);
                Assert.NotEqual(0, ((Bitmap)layer.m_renderImg).GetPixel(35, 5).A);
            }
        }

        [Fact]
        public void Draw_StraightAndCurvedLines_ThenDragAPointOfTheSelectedLine()
        {
            using (Editor editor = new Editor(false))
            {
                editor.Click("toolStripLineButton");
                editor.Option("DrawtoolStrip", "StraighttoolStripButton").PerformClick();
                // The layer's rectangle is the line's bounds padded by 4 on each side: 20 - 4 =
                // 16, 120 + 4 - 16 = 108, 60 + 4 - 16 = 48.
                editor.Drag(20, 20, 120, 60);
                LayerPicture line = editor.Layers.Single();
                Assert.Equal("StraightGraph", line.m_drawGraphs.Single().GetType().Name);
                Assert.Equal(new Rectangle(16, 16, 108, 48), line.LpRect);

                editor.Option("DrawtoolStrip", "CurvetoolStripButton").PerformClick();
                // Three clicks give the curve's points, and the right press ends it.
                editor.Mouse(editor.R, "Down", 200, 200);
                editor.Mouse(editor.R, "Up", 200, 200);
                editor.Mouse(editor.R, "Move", 250, 150, MouseButtons.None);
                editor.Mouse(editor.R, "Down", 250, 150);
                editor.Mouse(editor.R, "Up", 250, 150);
                editor.Mouse(editor.R, "Down", 300, 200);
                editor.Mouse(editor.R, "Up", 300, 200);
                Assert.Equal(2, editor.Layers.Count);
                editor.Mouse(editor.R, "Down", 300, 200, MouseButtons.Right);
                LayerPicture curve = editor.Layers[1];
                Assert.True(curve.m_drawGraphs.Single().BComplete);
                // (225, 175) lies halfway between the curve's first two points.
                Assert.True(curve.m_drawGraphs.Single().Contain(new PointF(225, 175), curve));

                // double-click the straight line, then drag its end point
                Ui.Call(editor.Ctrl, "RWorkPictureBox_DoubleClick", editor.R, new MouseEventArgs(MouseButtons.Left, 2, 70, 40, 0));
                Assert.True(line.m_drawGraphs[0].Select);
                // Moving the end point (120, 60) to (110, 30) moves the middle to (65, 25). The
                // rectangle shrinks to 110 + 4 - 16 = 98 by 30 + 4 - 16 = 18.
                editor.Drag(120, 60, 110, 30);
                Assert.True(line.m_drawGraphs[0].Contain(new PointF(65, 25), line));
                Assert.Equal(new Rectangle(16, 16, 98, 18), line.LpRect);
                editor.Click("UndoToolStripButton");
                Assert.True(line.m_drawGraphs[0].Contain(new PointF(70, 40), line));
                Assert.Equal(new Rectangle(16, 16, 108, 48), line.LpRect);
                editor.Click("ReDoToolStripButton");
                Assert.Equal(new Rectangle(16, 16, 98, 18), line.LpRect);
                // once another tool draws the lines into their layers, undo has no shape to put back
                editor.Click("移动ToolStripButton");
                editor.Click("UndoToolStripButton");
                Assert.Empty(line.m_drawGraphs);
            }
        }

        [Fact]
        public void LayerOrder_AndCopyPaste()
        {
            using (Editor editor = new Editor())
            {
                editor.OpenCategory();
                LayerPicture a = editor.Drop(0, 200, 150);
                LayerPicture b = editor.Drop(1, 210, 160);
                editor.Tool("移动ToolStripButton");
                // (185, 140) lies in a only, since b covers (200, 150, 20, 20), so the menu acts
                // on a.
                editor.Mouse(editor.R, "Move", 185, 140, MouseButtons.None);
                editor.Click("置于顶层ToolStripMenuItem");
                // The list runs from bottom to top, so bringing a to the top puts it last.
                Assert.Equal(new[] { b, a }, editor.Layers);
                editor.Click("下移一层ToolStripMenuItem");
                Assert.Equal(new[] { a, b }, editor.Layers);

                editor.Click("复制ToolStripMenuItem");
                editor.Click("粘贴ToolStripMenuItem");
                Assert.Equal(3, editor.Layers.Count);
                Assert.Equal(a.LpRect.Size, editor.Layers[2].LpRect.Size);
                Assert.NotSame(a, editor.Layers[2]);
            }
        }

        [Fact]
        public void Save_UploadsTheDesign_AndItReloadsInANewControl()
        {
            string strJson = null;
            string strFolder;
            using (Editor editor = new Editor())
            {
                editor.OpenCategory();
                editor.Drop(0, 200, 150);
                editor.Drop(1, 300, 250).Rotate(30);
                editor.Click("toolStripLineButton");
                editor.Option("DrawtoolStrip", "StraighttoolStripButton").PerformClick();
                editor.Drag(20, 20, 120, 60);
                // Subscribed before saving, since the saved data is handed out through this event.
                editor.Ctrl.SaveGraphicsData += s => strJson = s;
                editor.Click("SaveToolStripButton");
                strFolder = editor.Server.Folder;
                Assert.True(File.Exists(Path.Combine(strFolder, "design.png")));
                Assert.True(File.Exists(Path.Combine(strFolder, "design.png_render1.png")));
                // the line just drawn is in its layer's render
                using (Bitmap line = new Bitmap(Path.Combine(strFolder, "design.png_render2.png")))
                {
                    // In the layer, the line runs from (4, 4) to (104, 44), the canvas points less
                    // 16. At its middle, x 54, it lies at y 24.
                    Assert.NotEqual(0, line.GetPixel(54, 24).A);
                }
                Assert.Contains("\"srcFile\":\"b.png\"", strJson);

                using (Editor reload = new Editor(false))
                {
                    foreach (string strFile in Directory.GetFiles(strFolder))
                    {
                        // The new server's folder gets the saved files, so the reload reads them
                        // from its own server.
                        File.Copy(strFile, Path.Combine(reload.Server.Folder, Path.GetFileName(strFile)), true);
                    }
                    reload.Ctrl.InitResLibrary(Library);
                    reload.Ctrl.InitProjectByJsonData(strJson);
                    // b, dropped at (300, 250), comes back at (290, 240, 20, 20) with its 30
                    // degrees.
                    Assert.Equal(new[] { new Rectangle(180, 135, 40, 30), new Rectangle(290, 240, 20, 20), new Rectangle(16, 16, 108, 48) }, reload.Layers.Select(l => l.LpRect));
                    Assert.Equal(30f, reload.Layers[1].m_fAngle);
                }
            }
        }
    }
}
