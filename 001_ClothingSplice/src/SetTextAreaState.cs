/*
 * Mouse state for placing text. A drag marks a rectangle that Paint outlines in blue, and release
 * places a multiline TextBox over that rectangle. When the box loses focus, its text is drawn into
 * a bitmap of the box's size. That bitmap becomes a LayerPicture, which is added to the right work
 * picture box and recorded as an undoable add. Enter must run first, because it stores the start
 * point and the PictureMgr that the Leave handler uses later.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace ClothingSplice
{
    class SetTextAreaState : State
    {
        public SetTextAreaState(Font font, Color color)
        {
            m_defaultFont = font;
            m_defaultColor = color;
        }

        public override void Enter(object sender, MouseEventArgs e, PictureBox picBox)
        {
            m_nStartX = e.X;
            m_nStartY = e.Y;
            m_nCurX = e.X;
            m_nCurY = e.Y;
            m_picMgr = (PictureMgr)sender;
            m_picMgr.IsInRWorkPicBox = true;
        }
        public override void Execute(Object sender, MouseEventArgs e, PictureBox picBox)
        {
            m_nCurX = e.X;
            m_nCurY = e.Y;
            // Recomputed on every move so that, after Invalidate, Paint outlines the current drag
            // area.
            m_chooseArea = Helper.RenderHelper.AdjustDrawRect(m_nCurX, m_nCurY, m_nStartX, m_nStartY);
            picBox.Invalidate();
        }
        public override void End(Object sender, MouseEventArgs e, PictureBox picBox)
        {
            picBox.Invalidate();
            TextBox tb = new TextBox();
            tb.AutoSize = false;
            tb.Multiline = true;
            tb.Name = @"TemTextBox";
            tb.Font = m_defaultFont;
            tb.ForeColor = m_defaultColor;
            tb.Location = new System.Drawing.Point(m_chooseArea.Left, m_chooseArea.Top);
            // Uses the same span as m_chooseArea, e.g. a start at 50,40 and an end at 10,90 give 40
            // by 50 at 10,40.
            tb.Size = new Size(Math.Abs(m_nStartX - m_nCurX), Math.Abs(m_nStartY - m_nCurY));
            tb.ImeMode = ImeMode.NoControl;
            // Leaving the box is the only path that turns its text into a layer and removes the
            // box.
            tb.Leave += TextBoxLeave;
            tb.PreviewKeyDown += TextBoxPreKeyDown;
            picBox.Controls.Add(tb);
            tb.Focus();
        }

        public override void Paint(Graphics graphics)
        {
            graphics.DrawRectangle(m_Pen, m_chooseArea);
        }

        /// <summary>
        /// Empty text, or a box of zero size (a click without a drag), adds no layer; the box is
        /// removed and disposed either way, so each drag yields at most one text layer.
        /// </summary>
        public void TextBoxLeave(object sender, EventArgs e)
        {
            var tb = (TextBox) sender;
            var text = tb.Text;
            if (text.Length > 0 && tb.Width > 0 && tb.Height > 0)
            {
                // The bitmap has the box's pixel size, so any text that does not fit the dragged
                // area is cut off.
                Bitmap bm2 = new Bitmap(tb.Width, tb.Height);
                Graphics g = Graphics.FromImage(bm2);
                using SolidBrush brush = new SolidBrush(tb.ForeColor);
                g.DrawString(text, tb.Font, brush, new Rectangle(0, 0, tb.Width, tb.Height));
                g.Dispose();
                var lyPic = new LayerPicture(m_picMgr.SetUpdate);
                lyPic.SrcImage = bm2;
                // The render and new images are separate clones of SrcImage, so later changes to
                // them leave the source bitmap untouched.
                lyPic.m_renderImg = (Image) lyPic.SrcImage.Clone();
                lyPic.NewImage = (Image) lyPic.SrcImage.Clone();
                lyPic.m_imgType = ImgType.NewPicture;
                lyPic.m_srcFileName = @"AnyWay";
                // The layer takes the box's position and size, in the coordinates of the picture
                // box that held it.
                lyPic.LpRect = new Rectangle(tb.Location.X, tb.Location.Y, tb.Width, tb.Height);
                m_picMgr.AddPicture(lyPic, m_picMgr.GetRWorkPictureBox());
                // The picture is already added at this point; the command is only recorded for
                // undo, not executed.
                var cmd = new RES.AddPictureCommand(m_picMgr, lyPic);
                m_picMgr.AddUndoCmd(cmd);
            }
            // The box is removed from the work picture box, so End must have been given that same
            // box for the removal to find it.
            m_picMgr.GetRWorkPictureBox().Controls.Remove(tb);
            tb.Dispose();
        }

        public void TextBoxPreKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Return appends a line break at the end of the text and moves the caret there,
            // whatever its position was before.
            if (e.KeyCode == Keys.Return)
            {
                var tb = (TextBox) sender;
                tb.Text += Environment.NewLine;
                tb.SelectionStart = tb.TextLength;
            }
        }

        int m_nStartX;
        int m_nStartY;
        int m_nCurX;
        int m_nCurY;
        Rectangle m_chooseArea;
        /// <summary>
        /// Outline pen for the drag rectangle; it is created once per state instance and reused on
        /// every Paint.
        /// </summary>
        Pen m_Pen = new Pen(Brushes.Blue, 1.5f);
        Font m_defaultFont;
        Color m_defaultColor;
        PictureMgr m_picMgr;
    }
}
