/*
 * Drives PPTEditorCtrl against a local file server, with PowerPoint hosted inside the control. The
 * tests cover opening through the local cache and PPTCache.ini, creating presentations, inserting
 * resources by extension, playing, saving, releasing with upload, import, export and the language
 * of the boxes. Each test builds a fresh Editor, calls the control, answers modal boxes through
 * Ui.Run, and reads private fields such as CurPresent and PPTApp by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using PPTEditor;
using Xunit;

namespace Tests
{
    public class PPTEditorTests
    {
        /// <summary>
        /// Returns a window's parent; used to confirm that PowerPoint's window was placed inside
        /// the control.
        /// </summary>
        [DllImport("user32.dll")]
        static extern IntPtr GetParent(IntPtr hWnd);

        /// <summary>
        /// Content served as lesson.ppt. The tests expect one slide per slide line, so Lesson opens
        /// with one slide and Lesson with a second slide line opens with two.
        /// </summary>
        const string Lesson = "PPT-STAND-IN 1\nslide\n";

        sealed class Editor : IDisposable
        {
            public readonly Server Server = new Server();
            public readonly PPTEditorCtrl Ctrl;
            readonly System.Windows.Forms.Form m_form = new System.Windows.Forms.Form { Width = 700, Height = 500 };

            public Editor()
            {
                Server.Put("lesson.ppt", Encoding.ASCII.GetBytes(Lesson));
                Server.Put("shirt.png", Server.Png(8, 8));
                Ctrl = new PPTEditorCtrl { WebServer = "127.0.0.1", WebRoot = "", WebPort = Server.Port, IsVisible = true, Dock = DockStyle.Fill };
                m_form.Controls.Add(Ctrl);
                m_form.Show();
                Ui.Pump();
            }

            /// <summary>
            /// These fields are private, so they are read by reflection. ModelPath is the local
            /// cache folder, and the tests append file names to it directly.
            /// </summary>
            public Presentation Pres { get { return Ui.Field<Presentation>(Ctrl, "CurPresent"); } }
            public string ModelPath { get { return Ui.Field<INSTALLLib.InstallCtl>(Ctrl, "install").ModelPath; } }

            public void Dispose()
            {
                // Release runs first and inside Ui.Run, since it may ask whether to save and may
                // still upload. The form and the server are taken down only afterwards.
                Ui.Run(() => Ctrl.ReleasePPT());
                m_form.Dispose();
                Server.Dispose();
            }
        }

        /// <summary>
        /// Lower-case hex MD5 of the ASCII bytes, the form in which a PPTCache.ini line stores two
        /// hashes after the file name.
        /// </summary>
        static string MD5(string strText)
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.ASCII.GetBytes(strText))).Replace("-", "").ToLower();
            }
        }

        [Fact]
        public void PowerPoint_IsDockedInTheControl_AndOpenFileFetchesWhenTheCacheOrTheServerDiffers()
        {
            using (Editor editor = new Editor())
            {
                Assert.Equal(editor.Ctrl.Handle, GetParent(Ui.Field<IntPtr>(editor.Ctrl, "PptWindow")));

                string strCache = editor.ModelPath + "lesson.ppt";
                File.Delete(strCache);
                // With the cached copy deleted, a read-only open downloads the file and opens it
                // from the cache path without write access.
                editor.Ctrl.OpenFile("lesson.ppt", true);
                Assert.Equal(Lesson, File.ReadAllText(strCache));
                Assert.Equal(strCache, editor.Pres.FullName);
                Assert.Equal(MsoTriState.msoTrue, editor.Pres.ReadOnly);

                // PPTCache.ini agrees with the cache, but the server has a newer copy
                File.WriteAllText(editor.ModelPath + "PPTCache.ini", "lesson.ppt;" + MD5(Lesson) + ";" + MD5(Lesson) + "\n");
                string strNewer = Lesson + "slide\n";
                editor.Server.Put("lesson.ppt", Encoding.ASCII.GetBytes(strNewer));
                editor.Ctrl.OpenFile("lesson.ppt", false);
                Assert.Equal(strNewer, File.ReadAllText(strCache));
                Assert.Equal(2, editor.Pres.Slides.Count);

                // the cache was changed behind PPTCache.ini's back
                File.WriteAllText(strCache, "changed");
                // Here the server copy is unchanged, but the cache no longer matches its ini
                // entry, and the download restores the server's content.
                editor.Ctrl.OpenFile("lesson.ppt", false);
                Assert.Equal(strNewer, File.ReadAllText(strCache));

                // A name the server lacks leaves no local file when opened read-only, but produces
                // a new presentation saved at the cache path when opened writable.
                editor.Ctrl.OpenFile("draft.ppt", true);
                Assert.False(File.Exists(editor.ModelPath + "draft.ppt"));
                editor.Ctrl.OpenFile("new.ppt", false);
                Assert.Equal(editor.ModelPath + "new.ppt", editor.Pres.FullName);
                Assert.True(File.Exists(editor.ModelPath + "new.ppt"));
            }
        }

        [Fact]
        public void OpenFileWithoutShow_GivesANewFileASlide_AndLoadFileOpensOnlyTheOpenFile()
        {
            using (Editor editor = new Editor())
            {
                // A unique name keeps an earlier run's file out of the cache, so the control must
                // create it; the new presentation gets one slide and is written to disk.
                editor.Ctrl.OpenFileWithoutShow("blank_" + Guid.NewGuid().ToString("N") + ".ppt");
                Assert.Equal(1, editor.Pres.Slides.Count);
                Assert.True(File.Exists(editor.Pres.FullName));

                editor.Ctrl.OpenFile("lesson.ppt", true);
                Presentation opened = editor.Pres;
                // LoadFile with a name other than the open one keeps the same Presentation object.
                // With the open name it reopens the file, again read-only.
                editor.Ctrl.LoadFile("other.ppt");
                Assert.Same(opened, editor.Pres);
                editor.Ctrl.LoadFile("lesson.ppt");
                Assert.NotSame(opened, editor.Pres);
                Assert.Equal(MsoTriState.msoTrue, editor.Pres.ReadOnly);
            }
        }

        [Fact]
        public void InsertRes_AddsWhatTheExtensionNames_OnAFirstSlide_AndNothingWhenReadOnly()
        {
            using (Editor editor = new Editor())
            {
                // A file with only the header line has no slide line, so the first insert must add
                // a slide to hold its shape.
                editor.Server.Put("empty.ppt", Encoding.ASCII.GetBytes("PPT-STAND-IN 1\n"));
                editor.Ctrl.OpenFile("empty.ppt", false);
                // Ui.Run returns the texts of any boxes shown, and none is expected. Of the six
                // inserts, the .txt adds no shape, leaving five in call order; for the model, the
                // text after the semicolon stays in ModelFile.
                Assert.Empty(Ui.Run(() =>
                {
                    editor.Ctrl.InsertRes("http://127.0.0.1:" + editor.Server.Port + "/shirt.png", 5, 5);
                    editor.Ctrl.InsertRes(Path.Combine(editor.Server.Folder, "shirt.png"), 5, 5);
                    editor.Ctrl.InsertRes("/media/song.mp3", 5, 5);
                    editor.Ctrl.InsertRes("/media/intro.swf", 5, 5);
                    editor.Ctrl.InsertRes("/models/shirt.wrl;Shirt", 5, 5);
                    editor.Ctrl.InsertRes("/notes/readme.txt", 5, 5);
                }));

                Assert.Equal(1, editor.Pres.Slides.Count);
                Shapes shapes = editor.Pres.Slides[1].Shapes;
                Assert.Equal(5, shapes.Count);
                Assert.Equal(new[] { "Picture", "Picture" }, new[] { shapes[1].Name, shapes[2].Name });
                Assert.Equal("/media/song.mp3", ((WMPLib.WindowsMediaPlayer)shapes[3].OLEFormat.Object).URL);
                Assert.Equal("/media/intro.swf", ((ShockwaveFlashObjects.ShockwaveFlash)shapes[4].OLEFormat.Object).Movie);
                Assert.Equal("/models/shirt.wrl;Shirt", ((ModelShower.ShowModelCtrl)shapes[5].OLEFormat.Object).ModelFile);

                editor.Ctrl.OpenFile("lesson.ppt", true);
                // The read-only lesson's one slide stays empty after the insert.
                editor.Ctrl.InsertRes("/media/song.mp3", 5, 5);
                Assert.Equal(0, editor.Pres.Slides[1].Shapes.Count);
            }
        }

        [Fact]
        public void Play_StartsTheSlideShow_AndEndPlayEndsIt()
        {
            using (Editor editor = new Editor())
            {
                Func<bool> showing = () => System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Any(f => f.Text.StartsWith("PowerPoint Slide Show"));
                editor.Ctrl.OpenFile("lesson.ppt", false);
                editor.Ctrl.Play(false);
                Assert.True(showing());
                editor.Ctrl.EndPlay();
                // The show window goes away through the message loop, so its disappearance is
                // polled rather than checked at once.
                Assert.True(Ui.Wait(() => !showing()));
            }
        }

        [Fact]
        public void SavePPT_AsksAndSendsCtrlS_AndTheSharedMemoryFollowsTheSavedState()
        {
            using (Editor editor = new Editor())
            {
                // Opens the same named block the control writes its state record into; 0 from Init
                // means success.
                ShareMem mem = new ShareMem();
                Assert.Equal(0, mem.Init("PPTEditorShareMem", 4096));
                Func<bool> saved = () => { PPTEditorCtrl.MeMShareInfo info = new PPTEditorCtrl.MeMShareInfo(); mem.ReadMemInfo(ref info); return info.bSaved; };
                editor.Ctrl.OpenFile("lesson.ppt", false);
                // A default record clears bSaved, so the true value seen later can only come from
                // the control.
                mem.WriteMemInfo(new PPTEditorCtrl.MeMShareInfo());
                editor.Ctrl.InsertRes("/media/song.mp3", 5, 5);
                Assert.True(Ui.Wait(() => !saved()));

                // The only box is the save question. After answering Yes, the saved state, the
                // file content and the shared record are all awaited, since they arrive after
                // SavePPT returns.
                Assert.Equal(new[] { "Whether to save the document？" }, Ui.Run(() => editor.Ctrl.SavePPT(), form => { form.DialogResult = DialogResult.Yes; }));
                Assert.True(Ui.Wait(() => editor.Pres.Saved == MsoTriState.msoTrue));
                Assert.Contains("song.mp3", File.ReadAllText(editor.ModelPath + "lesson.ppt"));
                Assert.True(Ui.Field<bool>(editor.Ctrl, "bUpload"));
                Assert.True(Ui.Wait(() => saved()));
                mem.Close();
            }
        }

        [Fact]
        public void ReleasePPT_SavesClosesAndQuits_WritesTheMD5s_AndUploadsTheChangedFile()
        {
            using (Editor editor = new Editor())
            {
                editor.Ctrl.OpenFile("lesson.ppt", false);
                editor.Ctrl.InsertRes(Path.Combine(editor.Server.Folder, "shirt.png"), 5, 5);
                // PPTApp is fetched before release so its Presentations can still be counted
                // afterwards.
                Microsoft.Office.Interop.PowerPoint.Application app = Ui.Field<Microsoft.Office.Interop.PowerPoint.Application>(editor.Ctrl, "PPTApp");
                Assert.Equal(new[] { "Whether to save the document？" }, Ui.Run(() => editor.Ctrl.ReleasePPT(), form => { form.DialogResult = DialogResult.Yes; }));
                Assert.Equal(0, app.Presentations.Count);

                string strLocal = File.ReadAllText(editor.ModelPath + "lesson.ppt");
                Assert.Contains("picture", strLocal);
                // After release, the ini line holds the saved file's hash twice, the same form the
                // first test writes by hand.
                Assert.Contains("lesson.ppt;" + MD5(strLocal) + ";" + MD5(strLocal), File.ReadAllLines(editor.ModelPath + "PPTCache.ini"));
                // The upload ends after ReleasePPT returns, so the server copy is polled until it
                // equals the local file.
                Assert.True(Ui.Wait(() => File.ReadAllText(Path.Combine(editor.Server.Folder, "lesson.ppt")) == strLocal));
            }
            using (Editor editor = new Editor())
            {
                int nDisposed = 0;
                editor.Ctrl.OnPPTDisposed += () => nDisposed++;
                editor.Ctrl.OpenFile("lesson.ppt", true);
                // A read-only presentation is released without any box, fires OnPPTDisposed once,
                // and clears CurPresent.
                Assert.Empty(Ui.Run(() => editor.Ctrl.ReleasePPTWithoutShow()));
                Assert.Equal(1, nDisposed);
                Assert.Null(editor.Pres);
            }
        }

        [Fact]
        public void Import_OpensAndUploads_AndExportRefusesAReadOnlyFile()
        {
            using (Editor editor = new Editor())
            {
                Assert.Equal(new[] { "Unable to import the file, please fill out the legal import path and name!" }, Ui.Run(() => editor.Ctrl.Import("")));

                string strName = "import_" + Guid.NewGuid().ToString("N") + ".ppt";
                // The import creates and opens the presentation in the cache, then uploads it. The
                // wait covers the upload, and the extra pump lets the completion box open before
                // Ui.Run returns.
                List<string> messages = Ui.Run(() =>
                {
                    editor.Ctrl.Import(strName);
                    Ui.Wait(() => File.Exists(Path.Combine(editor.Server.Folder, strName)));
                    Ui.Pump(300);
                });
                Assert.Equal(new[] { "上传完成！" }, messages);
                Assert.Equal(editor.ModelPath + strName, editor.Pres.FullName);

                editor.Ctrl.OpenFile("lesson.ppt", true);
                Assert.Equal(new[] { "Open files in read-only mode, unable to export!" }, Ui.Run(() => editor.Ctrl.Export()));
            }
        }

        [Fact]
        public void Language_SetsTheButtonCaptionsAndTheTexts_AndShowTipShowsItsDialog()
        {
            using (Editor editor = new Editor())
            {
                List<string> buttons = new List<string>();
                // Records each box's button captions before closing it, so the two runs below can
                // be compared.
                Action<System.Windows.Forms.Form> answer = form => { buttons.AddRange(form.Controls.OfType<Button>().Select(b => b.Text)); form.Close(); };
                editor.Ctrl.Language = 'C';
                Assert.Equal(new[] { "无法导入文件，请填写合法的导入路径和名称!" }, Ui.Run(() => editor.Ctrl.Import(""), answer));
                Assert.Equal('C', editor.Ctrl.Language);
                editor.Ctrl.Language = 'E';
                Ui.Run(() => editor.Ctrl.Import(""), answer);
                // The first caption comes from the run with Language 'C' and the second from the
                // run with 'E', so Language changes the buttons as well as the message.
                Assert.Equal(new[] { "确定", "OK" }, buttons);

                Assert.Equal(new[] { "提示" }, Ui.Run(() => editor.Ctrl.ShowTip()));
                // Undoes the caption change made through Language so it does not carry into later
                // tests.
                MessageBoxManager.Unregister();
            }
        }
    }
}
