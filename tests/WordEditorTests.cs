/*
 * Drives WordEditorCtrl against a local file server, with Word hosted inside the control. The
 * tests cover opening, creating and refusing documents, inserting resources by extension,
 * importing with upload, exporting with media fetched beside the output, releasing with the save
 * question, and the shared download queue. Editor mirrors the PowerPoint one, reading WordDoc,
 * ptrHwnd and WordApp by reflection while Ui.Run answers the boxes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using WordEditor;
using Xunit;

namespace Tests
{
    public class WordEditorTests
    {
        [DllImport("user32.dll")]
        static extern IntPtr GetParent(IntPtr hWnd);

        /// <summary>
        /// One control per test, on a fresh server holding lesson.doc and a picture; on this
        /// control the port property is named Port.
        /// </summary>
        sealed class Editor : IDisposable
        {
            public readonly Server Server = new Server();
            public readonly WordEditorCtrl Ctrl;
            readonly System.Windows.Forms.Form m_form = new System.Windows.Forms.Form { Width = 700, Height = 500 };

            public Editor()
            {
                Server.Put("lesson.doc", Encoding.ASCII.GetBytes("WORD-STAND-IN 1\n"));
                Server.Put("shirt.png", Server.Png(8, 8));
                Ctrl = new WordEditorCtrl { WebServer = "127.0.0.1", WebRoot = "", Port = Server.Port, IsVisible = true, Dock = DockStyle.Fill };
                m_form.Controls.Add(Ctrl);
                m_form.Show();
                Ui.Pump();
            }

            public Document Doc { get { return Ui.Field<Document>(Ctrl, "WordDoc"); } }
            public string ModelPath { get { return Ui.Field<INSTALLLib.InstallCtl>(Ctrl, "install").ModelPath; } }

            public void Dispose()
            {
                // Release goes through Ui.Run, because it may ask whether to save, and runs before
                // the server stops.
                Ui.Run(() => Ctrl.ReleaseWord());
                m_form.Dispose();
                Server.Dispose();
            }
        }

        [Fact]
        public void Word_IsDockedInTheControl_AndOpenFileFetchesOpensOrCreates()
        {
            using (Editor editor = new Editor())
            {
                // ptrHwnd holds Word's window handle, whose parent must be the control.
                IntPtr word = Ui.Field<IntPtr>(editor.Ctrl, "ptrHwnd");
                Assert.Equal(editor.Ctrl.Handle, GetParent(word));

                editor.Ctrl.OpenFile("lesson.doc", true);
                Assert.Equal(editor.ModelPath + "lesson.doc", editor.Doc.FullName);
                Assert.True(editor.Doc.ReadOnly);

                // A name the server lacks, opened writable, is created in the cache and opened for
                // editing.
                editor.Ctrl.OpenFile("new.doc", false);
                Assert.True(File.Exists(editor.ModelPath + "new.doc"));
                Assert.False(editor.Doc.ReadOnly);

                editor.Ctrl.OpenFile("draft.doc", true);
                Assert.False(File.Exists(editor.ModelPath + "draft.doc"));

                // A name that climbs out of the cache folder opens nothing.
                editor.Ctrl.OpenFile("../outside.doc", false);
                Assert.Null(editor.Doc);

                // a damaged document is reported, not dropped in silence
                editor.Server.Put("broken.doc", Encoding.ASCII.GetBytes("WORD-STAND-IN 1\npicture\n"));
                Assert.Single(Ui.Run(() => editor.Ctrl.OpenFile("broken.doc", true)));
                Assert.Null(editor.Doc);
            }
        }

        [Fact]
        public void InsertRes_AddsThePictureOrControlThatTheExtensionNames()
        {
            using (Editor editor = new Editor())
            {
                editor.Ctrl.OpenFile("lesson.doc", false);
                // BaseUrl is passed on to each model control inserted after it is set.
                editor.Ctrl.BaseUrl = "http://models/";
                editor.Ctrl.InsertRes("http://127.0.0.1:" + editor.Server.Port + "/shirt.png");
                editor.Ctrl.InsertRes(Path.Combine(editor.Server.Folder, "shirt.png"));
                editor.Ctrl.InsertRes("/media/song.mp3");
                editor.Ctrl.InsertRes("/media/intro.swf");
                editor.Ctrl.InsertRes("/models/shirt.wrl;Shirt");
                editor.Ctrl.InsertRes("/notes/readme.txt");
                // The ;Shirt suffix does not stop the .png from being taken as a picture, so this
                // adds the sixth shape as a picture rather than a model.
                editor.Ctrl.InsertRes("http://127.0.0.1:" + editor.Server.Port + "/shirt.png;Shirt");

                InlineShapes shapes = editor.Doc.InlineShapes;
                // Seven inserts give six shapes: the .txt adds none, and the shapes follow the
                // order of the calls.
                Assert.Equal(6, shapes.Count);
                Assert.Equal("Picture", shapes[6].AlternativeText);
                // The picture fetched by URL is checked only as having no OLE object, unlike the
                // media, Flash and model controls.
                Assert.Null(shapes[1].OLEFormat);
                Assert.Equal("Picture", shapes[2].AlternativeText);
                Assert.Equal("/media/song.mp3", ((WMPLib.WindowsMediaPlayer)shapes[3].OLEFormat.Object).URL);
                Assert.Equal("/media/intro.swf", ((ShockwaveFlashObjects.ShockwaveFlash)shapes[4].OLEFormat.Object).Movie);
                ModelShower.ShowModelCtrl model = (ModelShower.ShowModelCtrl)shapes[5].OLEFormat.Object;
                Assert.Equal(new[] { "/models/shirt.wrl", "http://models/" }, new[] { model.ModelFile, model.BaseUrl });
                Assert.False(editor.Doc.Saved);
            }
        }

        [Fact]
        public void Import_UploadsTheDocument_AndRefusesAnEmptyNameOrASecondImport()
        {
            using (Editor editor = new Editor())
            {
                // This control reports in Chinese without any Language setting.
                Assert.Equal(new[] { "无法导入文件，请填写合法的导入路径和名称!" }, Ui.Run(() => editor.Ctrl.Import("")));

                List<string> messages = Ui.Run(() =>
                {
                    // The second import starts while the first is still uploading and is refused
                    // at once, so its box comes before the first one's completion box.
                    editor.Ctrl.Import("report.doc");
                    editor.Ctrl.Import("other.doc");
                    Ui.Wait(() => File.Exists(Path.Combine(editor.Server.Folder, "report.doc")));
                    Ui.Pump(300);
                });
                Assert.True(File.Exists(Path.Combine(editor.Server.Folder, "report.doc")));
                Assert.Equal(new[] { "当前有其他文件正在导入！", "上传完成！" }, messages);

                // a failed upload is reported as such, and the user can import again
                int nPort = editor.Ctrl.Port;
                using (Server closed = new Server())
                {
                    editor.Ctrl.Port = closed.Port;
                }
                Assert.Equal(new[] { "上传失败！" }, Ui.Run(() => { editor.Ctrl.Import("offline.doc"); Ui.Pump(1500); }));
                editor.Ctrl.Port = nPort;
                // The same name imports fine afterwards, so the failure left the control free for
                // another import.
                Assert.Equal(new[] { "上传完成！" }, Ui.Run(() => { editor.Ctrl.Import("offline.doc"); Ui.Wait(() => File.Exists(Path.Combine(editor.Server.Folder, "offline.doc"))); Ui.Pump(300); }));
            }
        }

        [Fact]
        public void Export_RefusesAReadOnlyDocument_AndSavesWhereTheUserChooses()
        {
            using (Editor editor = new Editor())
            {
                // An empty name opens a local document, which Export declines.
                editor.Ctrl.OpenFile("", false);
                Assert.Equal(new[] { "当前打开文档为本地文档,无需导出！" }, Ui.Run(() => editor.Ctrl.Export()));
                editor.Ctrl.OpenFile("lesson.doc", true);
                Assert.Equal(new[] { "文件是以只读方式打开,无法导出！" }, Ui.Run(() => editor.Ctrl.Export()));

                editor.Ctrl.OpenFile("lesson.doc", false);
                editor.Ctrl.InsertRes(Path.Combine(editor.Server.Folder, "shirt.png"));
                string strMedia = "http://127.0.0.1:" + editor.Server.Port + "/talk.wmv";
                // The media file is served so the export can download it next to the exported
                // document.
                editor.Server.Put("talk.wmv", Encoding.ASCII.GetBytes("WMV"));
                editor.Ctrl.InsertRes(strMedia);
                string strFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "export_" + Guid.NewGuid().ToString("N"))).FullName;
                string strTarget = Path.Combine(strFolder, "lesson_export.doc");
                List<string> messages = Ui.Run(() =>
                {
                    editor.Ctrl.Export();
                    Ui.Wait(() => File.Exists(Path.Combine(strFolder, "talk.wmv")));
                    Ui.Pump(300);
                }, Ui.SaveAs(strTarget));
                Assert.Equal(new[] { "Save As", "导出完成！" }, messages);
                // The output starts with the header and the picture entry, and refers to the media
                // by its escaped local path in the target folder.
                Assert.StartsWith("WORD-STAND-IN 1\npicture\tshirt.png", File.ReadAllText(strTarget));
                Assert.Contains(Uri.EscapeDataString(Path.Combine(strFolder, "talk.wmv")), File.ReadAllText(strTarget));
                Assert.Equal("WMV", File.ReadAllText(Path.Combine(strFolder, "talk.wmv")));
                // saving before the export sent the changed document to the platform too, and the export's own save did not
                string strServerCopy = File.ReadAllText(Path.Combine(editor.Server.Folder, "lesson.doc"));
                Assert.Contains("picture", strServerCopy);
                Assert.Contains(Uri.EscapeDataString(strMedia), strServerCopy);
            }
        }

        [Fact]
        public void ReleaseWord_AsksToSaveAChangedDocument_ThenClosesAndQuits()
        {
            using (Editor editor = new Editor())
            {
                editor.Ctrl.OpenFile("lesson.doc", false);
                editor.Ctrl.InsertRes(Path.Combine(editor.Server.Folder, "shirt.png"));
                // The document is kept before release so its Saved state can still be read
                // afterwards.
                Document doc = editor.Doc;
                List<string> messages = Ui.Run(() => editor.Ctrl.ReleaseWord(), form => { form.DialogResult = DialogResult.Yes; });
                // The save question is the only box; answering Yes saves before closing, so the
                // cache copy holds the picture.
                Assert.Equal(new[] { "是否保存对当前文档的更改？" }, messages);
                Assert.True(doc.Saved);
                Assert.Contains("picture", File.ReadAllText(editor.ModelPath + "lesson.doc"));
                Assert.Equal(0, Ui.Field<Microsoft.Office.Interop.Word.Application>(editor.Ctrl, "WordApp").Documents.Count);
            }
        }
    
        [Fact]
        public void DownloadQueue_FetchesOrCopies_AndReportsFailures()
        {
            using (Server server = new Server())
            {
                server.Put("model.wrl", Encoding.ASCII.GetBytes("#VRML"));
                string strTarget = Path.Combine(server.Folder, "copy.wrl");
                List<string> done = new List<string>(), failed = new List<string>();
                // The queue's events are static, so these handlers are removed in finally to leave
                // no callbacks behind. The lists are locked in case callbacks arrive on other
                // threads.
                DownloadFileQueue.ComplateDelegate onDone = (file, url) => { lock (done) done.Add(file); };
                DownloadFileQueue.FailDelegate onFail = url => { lock (failed) failed.Add(url); };
                DownloadFileQueue.OnComplate += onDone;
                DownloadFileQueue.OnFail += onFail;
                try
                {
                    DownloadFileQueue.Queue(strTarget, "http://127.0.0.1:" + server.Port + "/model.wrl");
                    // A file missing on the server and an address that does not parse both end in
                    // OnFail with their URL, expected in queue order.
                    DownloadFileQueue.Queue(strTarget + "2", "http://127.0.0.1:" + server.Port + "/missing.wrl");
                    DownloadFileQueue.Queue(strTarget + "3", "not an address");
                    // the failure boxes of PPTEditorCtrls, which hook the same queue, are closed
                    Ui.Run(() => Assert.True(Ui.Wait(() => done.Count + failed.Count == 3)));
                    Assert.Equal(new[] { strTarget }, done);
                    Assert.Equal("#VRML", File.ReadAllText(strTarget));
                    Assert.Equal(new[] { "http://127.0.0.1:" + server.Port + "/missing.wrl", "not an address" }, failed);
                }
                finally
                {
                    DownloadFileQueue.OnComplate -= onDone;
                    DownloadFileQueue.OnFail -= onFail;
                }
            }
        }
    }
}
