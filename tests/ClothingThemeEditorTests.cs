/*
 * Drives a MainEditor user control hosted in a real Form against a local Server that serves a
 * layout and its picture. The tests cover loading, teacher editing by mouse drags and keys,
 * deleting, saving with validation and upload, and the student answer flow. Open shows the form
 * inside Ui.Run, so the dialog texts raised while loading come back as strings. Graphics reads the
 * editor's private graphics list in order. Drag replays a hover, press, move and release, so
 * assertions see the state the mouse handlers built.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ClothingThemeEditor;
using Xunit;

namespace Tests
{
    public class ClothingThemeEditorTests
    {
        /// <summary>
        /// Holds one arrow, one 40×30 picture and one topic numbered 4, with zOrder 0, 1 and 2. The
        /// loading test expects the graphics list in that order. Other tests use number 4 to find
        /// the controls named Topic_4 and TopicPoint_4, and replace or re-serve shirt.png.
        /// </summary>
        const string Layout = "{\"arrowArray\":[{\"zOrder\":0,\"startPt\":{\"X\":150,\"Y\":60},\"endPt\":{\"X\":260,\"Y\":140}}]," +
            "\"pictureArray\":[{\"zOrder\":1,\"fileName\":\"shirt.png\",\"leftTopPt\":{\"X\":20,\"Y\":20},\"Width\":40,\"Height\":30}]," +
            "\"topicArray\":[{\"zOrder\":2,\"number\":4,\"description\":\"Collar\",\"score\":10,\"CorrectAnswer\":\"Round\",\"leftTopPt\":{\"X\":280,\"Y\":120},\"answerList\":[\"Round\",\"V-neck\"]}]}";

        /// <summary>
        /// EditorNumber 7 matches the layout_7.wrl name the server holds. With a null server the
        /// web fields stay unset, which is how the loading test gets its not-configured message.
        /// Dialog texts from the Show and Pump are appended to messages only when the caller passes
        /// a list.
        /// </summary>
        static MainEditor Open(Server server, MainEditor.StudyMode mode, string strLayoutFile, List<string> messages = null)
        {
            MainEditor editor = new MainEditor { mode = mode, EditorNumber = 7, LayoutFile = strLayoutFile };
            if (server != null)
            {
                // Files put under course/ are reached through WebRoot course on the loopback
                // address and the server's own port.
                editor.WebServer = "127.0.0.1";
                editor.WebRoot = "course";
                editor.WebPort = server.Port;
            }
            Form form = new Form { Width = 700, Height = 600 };
            form.Controls.Add(editor);
            List<string> texts = Ui.Run(() => { form.Show(); Ui.Pump(); });
            if (messages != null)
            {
                messages.AddRange(texts);
            }
            return editor;
        }

        static Server ServeLayout()
        {
            Server server = new Server();
            server.Put("course/layout_7.wrl", Encoding.UTF8.GetBytes(Layout));
            server.Put("course/shirt.png", Server.Png(40, 30));
            return server;
        }

        static List<VirtualGraphics> Graphics(MainEditor editor)
        {
            // Reads the private m_graphicsManager by reflection; the tests compare this list's
            // order and element types directly.
            return Ui.Field<GraphicsManager>(editor, "m_graphicsManager").ListGraphics;
        }

        static void Drag(MainEditor editor, Point from, Point to)
        {
            // A buttonless move to the start point comes first, as a real pointer would hover
            // there before pressing. A drag whose from and to are equal still sends all four
            // events, which is how a topic is placed with one click.
            editor.EditPictureBox_MouseMove(null, new MouseEventArgs(MouseButtons.None, 0, from.X, from.Y, 0));
            editor.EditPictureBox_MouseDown(null, new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
            editor.EditPictureBox_MouseMove(null, new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
            editor.EditPictureBox_MouseUp(null, new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
        }

        static ToolStripItem Tool(MainEditor editor, string strName)
        {
            // Single throws unless exactly one ToolStrip is a direct child of the editor; the item
            // is looked up by its Name.
            return editor.Controls.OfType<ToolStrip>().Single().Items[strName];
        }

        [Fact]
        public void Load_FetchesTheLayoutAndItsPictures_OrSaysTheServerIsNotSet()
        {
            using (Server server = ServeLayout())
            {
                MainEditor editor = Open(server, MainEditor.StudyMode.TEACH_EDIT, "layout_7.wrl");
                Assert.Equal(new[] { typeof(Arrow), typeof(Picture), typeof(Topic) }, Graphics(editor).Select(g => g.GetType()));
                Assert.Contains(editor.Controls.Find("Topic_4", true), c => c.Text == "Collar");
                // The save button is enabled once a layout has loaded in TEACH_EDIT mode.
                Assert.True(Tool(editor, "SaveButton").Enabled);
            }

            List<string> messages = new List<string>();
            // With no server, loading reports exactly one message and leaves the graphics list
            // empty.
            MainEditor unset = Open(null, MainEditor.StudyMode.TEACH_EDIT, "layout_7.wrl", messages);
            Assert.Equal(new[] { "未初始化服务器地址，端口等" }, messages);
            Assert.Empty(Graphics(unset));
        }

        [Fact]
        public void TeacherEdit_AddsArrowsAndTopics_MovesThem_AndDeleteRemovesThePicked()
        {
            using (Server server = new Server())
            {
                MainEditor editor = Open(server, MainEditor.StudyMode.TEACH_EDIT, "");

                Tool(editor, "ArrowButton").PerformClick();
                // The new arrow runs from (10,10) to (110,60), so its midpoint (60,35) lies on its
                // body.
                Drag(editor, new Point(10, 10), new Point(110, 60));
                Arrow arrow = Assert.IsType<Arrow>(Graphics(editor).Single());

                // a drag on the arrow's body moves it; one from its end point moves just that end
                Drag(editor, new Point(60, 35), new Point(70, 45));
                // After the body drag by (10,10) the arrow spans (20,20) to (120,70), so (120,70)
                // is now its end point for the next drag.
                Assert.True(arrow.IsPicked(new Point(20, 20)));
                // Only the end moves, to (200,70); the start stays at (20,20), and the next two
                // asserts check both handles.
                Drag(editor, new Point(120, 70), new Point(200, 70));
                Assert.True(arrow.IsInAdjustArea(new Point(200, 70)));
                Assert.True(arrow.IsInAdjustArea(new Point(20, 20)));

                Tool(editor, "TopicButton").PerformClick();
                // The topic placed at (300,200) becomes the second graphic, after the arrow.
                Drag(editor, new Point(300, 200), new Point(300, 200));
                Topic topic = Assert.IsType<Topic>(Graphics(editor)[1]);
                // A topic created in the editor takes its control names from the private
                // m_usIndex, not from a layout number.
                TextBox score = (TextBox)editor.Controls.Find("TopicPoint_" + Ui.Field<uint>(topic, "m_usIndex"), true).Single();
                KeyPressEventArgs letter = new KeyPressEventArgs('a'), digit = new KeyPressEventArgs('5');
                // The score box's key filter marks a letter handled, so it is swallowed, and
                // leaves a digit unhandled, so it is typed.
                Ui.Call(topic, "PointBox_OnlyNumberKeyPress", score, letter);
                Ui.Call(topic, "PointBox_OnlyNumberKeyPress", score, digit);
                Assert.True(letter.Handled);
                Assert.False(digit.Handled);
                // The answer button opens one dialog, and Ui.Run reports its title.
                List<string> dialogs = Ui.Run(() => Ui.Field<Button>(topic, "m_editAnswerButton").PerformClick());
                Assert.Equal(new[] { "字符串集合编辑器" }, dialogs);

                // the Delete key removes the picked graphic and its controls
                Ui.Call(editor, "EditPictureBox_KeyDown", null, new KeyEventArgs(Keys.Delete));
                // The topic was picked last, so Delete removes it and leaves only the arrow, and
                // its score box is gone from the control tree.
                Assert.Equal(new VirtualGraphics[] { arrow }, Graphics(editor));
                Assert.DoesNotContain(score, editor.Controls.Find(score.Name, true));
            }
        }

        [Fact]
        public void MissingFiles_AreReported_AndTheEditorGoesOnWithTheRest()
        {
            using (Server server = new Server())
            {
                // The layout now names gone.png, which the server does not hold, so only the
                // picture download fails.
                server.Put("course/layout_7.wrl", Encoding.UTF8.GetBytes(Layout.Replace("shirt.png", "gone.png")));
                List<string> messages = new List<string>();
                MainEditor editor = Open(server, MainEditor.StudyMode.TEACH_EDIT, "layout_7.wrl", messages);
                Assert.Equal(new[] { "题目配图下载失败" }, messages);
                Assert.Equal(new[] { typeof(Arrow), typeof(Topic) }, Graphics(editor).Select(g => g.GetType()));
                // (200,100) lies near the arrow's line from (150,60) to (260,140). The drag moves
                // the arrow by (10,10), showing editing still works without the picture.
                Drag(editor, new Point(200, 100), new Point(210, 110));
                Assert.True(Graphics(editor)[0].IsPicked(new Point(210, 110)));

                messages.Clear();
                // layout_8.wrl is not on the server, so the whole load fails with a message naming
                // the file and no graphics are created.
                MainEditor missing = Open(server, MainEditor.StudyMode.TEACH_EDIT, "layout_8.wrl", messages);
                Assert.Equal(new[] { "布局文件 layout_8.wrl 下载失败" }, messages);
                Assert.Empty(Graphics(missing));
            }
        }

        [Fact]
        public void Save_RefusesAnIncompleteTopic_AndUploadsACompleteLayout()
        {
            using (Server server = ServeLayout())
            {
                // the layout shows the picture larger than the file is
                server.Put("course/shirt.png", Server.Png(20, 15));
                MainEditor editor = Open(server, MainEditor.StudyMode.TEACH_EDIT, "layout_7.wrl");
                // Deleting the served layout after loading means the file can reappear only
                // through a successful save.
                File.Delete(Path.Combine(server.Folder, "course/layout_7.wrl"));
                string strSql = null;
                // strSql stays null while a save is refused, which proves the event was not
                // raised.
                editor.UpdateSqlData += s => strSql = s;

                TextBox name = (TextBox)editor.Controls.Find("Topic_4", true).Single();
                // An empty topic name blocks the save: one message, no event and no upload.
                name.Text = "";
                List<string> messages = Ui.Run(() => Tool(editor, "SaveButton").PerformClick());
                Assert.Equal(new[] { "请填写题目名字" }, messages);
                Assert.Null(strSql);
                Assert.False(File.Exists(Path.Combine(server.Folder, "course/layout_7.wrl")));

                name.Text = "Sleeve";
                TextBox score = (TextBox)editor.Controls.Find("TopicPoint_4", true).Single();
                // A score written in full-width digits is refused the same way as a missing one.
                score.Text = "１０";
                Assert.Equal(new[] { "请填写分数" }, Ui.Run(() => Tool(editor, "SaveButton").PerformClick()));
                Assert.Null(strSql);
                score.Text = "10";
                Assert.Empty(Ui.Run(() => Tool(editor, "SaveButton").PerformClick()));
                string strSaved = File.ReadAllText(Path.Combine(server.Folder, "course/layout_7.wrl"));
                Assert.Contains("\"description\":\"Sleeve\"", strSaved);
                // The saved layout keeps the layout's 40×30 size even though the served file is
                // now 20×15, so the stored size is not taken from the image.
                Assert.Contains("\"fileName\":\"shirt.png\",\"leftTopPt\":{\"X\":20,\"Y\":20},\"Width\":40,\"Height\":30", strSaved);
                Assert.True(File.Exists(Path.Combine(server.Folder, "course/shirt.png")));
                // The payload holds the editor number, layout file, picture names, and each
                // topic's number, correct answer and score. Positions, zOrder and description are
                // left out.
                Assert.Equal("{\"editorNumber\":7,\"layoutFile\":\"layout_7.wrl\",\"pictureArray\":[{\"fileName\":\"shirt.png\"}],\"topicArray\":[{\"number\":4,\"correctAnswer\":\"Round\",\"score\":10}]}", strSql);

                // a page that does not listen to UpdateSqlData can still save
                MainEditor unheard = Open(server, MainEditor.StudyMode.TEACH_EDIT, "layout_7.wrl");
                Assert.Empty(Ui.Run(() => Tool(unheard, "SaveButton").PerformClick()));
            }
        }

        [Fact]
        public void StudentMode_ShowsTopicsReadOnly_SubmitsAnswers_AndMarksWrongOnesRed()
        {
            using (Server server = ServeLayout())
            {
                // In TEACH mode the toolbar is hidden and the topic's description box is
                // read-only.
                MainEditor editor = Open(server, MainEditor.StudyMode.TEACH, "layout_7.wrl");
                Assert.False(editor.Controls.OfType<ToolStrip>().Single().Visible);
                Topic topic = Graphics(editor).OfType<Topic>().Single();
                Assert.True(Ui.Field<TextBox>(topic, "m_descriptionBox").ReadOnly);
                // Before any choice the answer is sent as an empty string rather than left out.
                Assert.Equal("{\"editorNumber\":7,\"AnswerArray\":[{\"number\":4,\"answer\":\"\"}]}", editor.SubmitAnswerResult());

                Ui.Field<ComboBox>(topic, "m_answerCB").SelectedItem = "V-neck";
                Assert.Contains("{\"number\":4,\"answer\":\"V-neck\"}", editor.SubmitAnswerResult());

                // The argument lists wrong topic numbers separated by commas. "1,3" leaves topic 4
                // green, and "2,4" turns its pen red.
                editor.WrongAnswerResult("1,3");
                Assert.Equal(Color.Green.ToArgb(), Ui.Field<Pen>(topic, "m_ErrorPen").Color.ToArgb());
                editor.WrongAnswerResult("2,4");
                Assert.Equal(Color.Red.ToArgb(), Ui.Field<Pen>(topic, "m_ErrorPen").Color.ToArgb());
            }
        }
    }
}
