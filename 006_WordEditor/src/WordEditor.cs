/*
 * Hosts Microsoft Word inside a COM-visible WinForms control and moves documents and the media
 * they embed between Word and a platform file client. The constructor starts one Word instance and
 * hooks the shared upload and download queues; on Load, InitWord creates a blank document and
 * EnumWindows finds Word's top-level window by title so that ShiftWindow can reparent it into the
 * control. OpenFile fetches a file through the install client and opens or creates it, while
 * Import and Export add entries to the queues and count them under a lock. The queue callbacks
 * count down and report when everything is finished. The bExported flag decides whether a Word
 * save also uploads the document, and the late-bound helpers at the end carry every call made to
 * the ActiveX objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using Microsoft.Win32;

namespace WordEditor
{
    //Specify the class guid to register in .Net

    [Guid("4CB7867F-F2F0-4BDD-9C64-A1AFAA6A9ABC")]
    [ComVisible(true)]
    public partial class WordEditorCtrl : UserControl,IObjectSafety
    {
        /// <summary>
        /// Win32 index for the window-style slot read and written by GetWindowLong and
        /// SetWindowLong.
        /// </summary>
        const int GWL_STYLE = (-16);

        /// <summary>
        /// Win32 style and message flags; style values are combined with bitwise OR into one int.
        /// </summary>
        const int WS_CHILD = 0x40000000; 
        const int WS_VISIBLE = 0x10000000; 
        const int WS_CAPTION = 0x00C00000;
        const int WS_MINIMIZEBOX = 0x00020000;
        const int WS_MAXIMIZEBOX = 0x00010000;
        const int WS_MAXIMIZE = 0x01000000;
        const int WS_SYSMENU = 0x00080000;
        const int WS_THICKFRAME = 0x00040000;
        const int CS_NOCLOSE = 0x00000200;
        const int WM_CLOSE = 0x0010;
        const int SM_CYCAPTION = 4;


        /// <summary>
        /// user32 imports: SetParent and MoveWindow embed and size the Word window, and EnumWindows
        /// with GetWindowText finds it.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        [DllImport("user32.dll", EntryPoint = "SetParent", SetLastError = true)]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
        [DllImport("user32.dll", EntryPoint = "GetParent", ExactSpelling = true, CharSet = CharSet.Auto)]
        public static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "GetWindowLong", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll", EntryPoint = "MoveWindow", SetLastError = true)]
        internal static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);
        [DllImport("user32.dll", EntryPoint = "ScreenToClient")]
        static extern bool ScreenToClient(IntPtr hWnd, ref POINT lpPoint);

        [DllImport("user32.dll", EntryPoint = "ShowWindow", CharSet = CharSet.Auto)]
        public static extern int ShowWindow(IntPtr hwnd, int nCmdShow);

        /// <summary>
        /// Takes the handle as int because EnumWindows hands each handle to CallBack as int; at
        /// most nMaxCount characters, terminator included, are written into lptrString.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowText")]
        public static extern int GetWindowText(int hwnd, System.Text.StringBuilder lptrString, int nMaxCount);
        [DllImport("user32.dll", EntryPoint = "FindWindow", CharSet = CharSet.Auto)]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Calls lpfn once for each top-level window and stops early only if the callback returns
        /// false; lParam is passed through to each call unchanged.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "EnumWindows")]
        public static extern int EnumWindows(CallBack lpfn, int lParam);

        [DllImport("user32.dll", EntryPoint = "GetDesktopWindow", CharSet = CharSet.Auto)]
        public static extern int GetDesktopWindow();
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll")]
        static extern int GetSystemMetrics(int nIndex);

        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        public static extern IntPtr SetFocus(IntPtr hWnd);
        [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
        public static extern int GetWindowRect(IntPtr hWnd, out RECT lpRect);

        //检索位于调用线程的 前台能的 Windows 窗口的句柄。
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        public static extern IntPtr GetForegroundWindow();

        /// <summary> 
        /// 返回拥有指定窗口的线程，该线程创建窗口 
        /// </summary> 
        /// <param name="hwnd">窗口句柄</param> 
        /// <param name="pid"> 
        /// 检索创建窗口的进程的标识符的地址。 
        /// 如果此参数不为NULL，则GetWindowThreadProcessId将进程的标识符复制到此参数指向的32位值 
        /// 否则不会复制进程标识符。 
        /// </param> 
        [DllImport("user32")]
        private static extern int GetWindowThreadProcessId(IntPtr hwnd, out int pid);
        [DllImport("user32.dll")]
        public static extern int GetClientRect(IntPtr hWnd, out RECT lpRect);
        //Function prototypes
        public delegate bool CallBack(int hWnd, int lParam);
        /// <summary>
        /// Same field order as the Win32 RECT (left, top, right, bottom), which C# structs keep by
        /// default for marshaling.
        /// </summary>
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        /// <summary>
        /// Point for ScreenToClient, laid out X then Y like the Win32 POINT.
        /// </summary>
        private struct POINT 
        {
            public int X;
            public int Y;
        } 

        //Fields
        private object oMissing;
        /// <summary>
        /// Platform file client created in the constructor and reached only through RunMethod,
        /// GetProperty and SetProperty; each use is guarded by a null check.
        /// </summary>
        private object install;
        /// <summary>
        /// The one Word instance, created in the constructor and quit in ReleaseWord; its main
        /// window is reparented into this control.
        /// </summary>
        private Microsoft.Office.Interop.Word.Application WordApp;
        /// <summary>
        /// Document being edited; null after OpenFile closes it and before a new one opens, after
        /// OpenFile with an empty name, and after ReleaseWord.
        /// </summary>
        private Microsoft.Office.Interop.Word.Document WordDoc;
        /// <summary>
        /// Set by OpenFile only when an existing file is opened; Export refuses to run while it is
        /// true.
        /// </summary>
        private bool bReadOnly;
        /// <summary>
        /// When true, every Word save also uploads the document through install; set only when
        /// OpenFile opens an existing file, and cleared for newly created files and before Export's
        /// SaveAs.
        /// </summary>
        private bool bExported;
        /// <summary>
        /// Name of the document before Export's SaveAs renames it; the download completion handler
        /// reopens this name through OpenFile.
        /// </summary>
        private string CurFileName;
        /// <summary>
        /// Guards nDownloadFile and IsDownloadFinish; Uploadlockobj guards the upload pair in the
        /// same way.
        /// </summary>
        private object Downloadlockobj ;
        private object Uploadlockobj;

        /// <summary>
        /// Downloads queued by Export and not yet reported complete; Export refuses to start while
        /// this is above zero.
        /// </summary>
        private int nDownloadFile = 0;
        /// <summary>
        /// Set only after Export has queued every resource, so the completion message cannot fire
        /// when the count touches zero while the loop is still queueing.
        /// </summary>
        private bool IsDownloadFinish = false;
        private bool IsUploadFinish = false;
        private int nUploadFile = 0;

        /// <summary>
        /// Handle of the Word window that ShiftWindow found; zero until then, and used by the
        /// SizeChanged handler.
        /// </summary>
        private IntPtr ptrHwnd;
        
        /// <summary>
        /// Both this and oMissing hold Missing.Value and are passed by ref for optional COM
        /// parameters that are left unset.
        /// </summary>
        private object missing = System.Reflection.Missing.Value;
        /// <summary>
        /// Backing fields for the public properties; the WebRoot, WebServer and Port setters also
        /// forward their value to install.
        /// </summary>
        private string _webroot;
        private string _webserver;
        private int _webport;
        private int _port;
        private string _baseurl;
        private int _dongleId;
        private int _courseId;
        bool _isVisible;
        private string _fileName;

        /// <summary>
        /// The lock objects are created before the queue events are hooked. m_fileClient and the
        /// events are accessed through the type name, so they are static: each new control replaces
        /// the clients and adds its handlers to the same events. InitWord is deferred to Load so
        /// that IsVisible set by the host takes effect.
        /// </summary>
        public WordEditorCtrl()
        {
            InitializeComponent();
            oMissing = Missing.Value;
            Downloadlockobj = new object();
            Uploadlockobj = new object();
            //平台文件客户端，上传队列经它上传；三维模型控件供导出模型图片
            install = new INSTALLLib.InstallCtl();
            UploadFileQueue.m_fileClient = install;
            DownloadFileQueue.m_fileClient = new ModelShower.ShowModelCtrl();
            DownloadFileQueue.OnComplate += DownloadFileQueue_OnComplate;
            UploadFileQueue.OnComplate += UploadFileQueue_OnComplate;
            UploadFileQueue.OnFail += UploadFileQueue_OnFail;
            WordApp = new Microsoft.Office.Interop.Word.Application();
            WordApp.DocumentBeforeSave += WordApp_DocumentBeforeSave;
            //网页设置完参数后再启动Word窗口
            Load += delegate { InitWord(); };
        }

        /// <summary>
        /// EnumWindows callback. It matches a window whose title equals the document name plus " -
        /// Microsoft Word" (for example "Document1 - Microsoft Word"), reparents it into this
        /// control and fits it to the control's size. Titles longer than the 256-character buffer
        /// are truncated and cannot match. WordDoc must be non-null. Both branches return true, so
        /// enumeration visits every window and a later match would overwrite ptrHwnd.
        /// </summary>
        public bool ShiftWindow(int hWnd, int lParam)
        {
            StringBuilder sb = new StringBuilder(256);
            GetWindowText(hWnd, sb, 256);
            string windowname = WordDoc.Name + " - Microsoft Word";
            if (windowname == sb.ToString())
            {
                //标题与Word文档标题名相同时，将word程序窗口停靠在window控件

                ptrHwnd = new IntPtr(hWnd);
                SetParent(ptrHwnd, this.Handle);
                WordDoc.ActiveWindow.Width = this.Width;
                WordDoc.ActiveWindow.Height = this.Height;
                
                
                // Places the reparented window at the control's origin; the SizeChanged handler
                // repeats this move on resize.
                MoveWindow(ptrHwnd, 0, 0, this.Width, this.Height, true);
                
                return true;

            }
            return true;
        }

        /// <summary>
        /// Runs on Load. A blank document is added only when Word has none, which gives WordDoc a
        /// name for ShiftWindow to match; otherwise WordDoc keeps its current value.
        /// </summary>
        void InitWord()
        {

            WordApp.Visible = _isVisible;
            if (WordApp.Documents.Count == 0)
            {
                WordDoc = WordApp.Documents.Add(ref oMissing, ref oMissing, ref oMissing, ref oMissing);
                WordDoc.Activate();
            }
            // Needs this.Handle, so it must run after the control's window exists, which is the
            // case during Load.
            EnumWindows(ShiftWindow, 0);             //枚举所有顶层窗口
        }

        /// <summary>
        /// Closes the current document, then fetches filename through install and opens it from the
        /// folder reported by ModelPath, or creates it there if it is absent.
        /// </summary>
        public void OpenFile(string filename, bool ReadOnly =false )
        {
            
            
            if (WordDoc != null)
            {
                // Prompts only for a writable document with unsaved changes; Close then always
                // uses wdDoNotSaveChanges because the save has already happened or been declined.
                if (!WordDoc.ReadOnly && !WordDoc.Saved && (DialogResult.Yes == MessageBox.Show("是否保存对当前文档的更改？", "提示", MessageBoxButtons.YesNo)))
                {
                    WordDoc.Save();
                }
                object SaveOption = WdSaveOptions.wdDoNotSaveChanges;
                WordDoc.Close(ref SaveOption, ref missing, ref missing);
                WordDoc = null;
            }

            // An empty name only closes the current document and leaves WordDoc null.
            if (string.IsNullOrEmpty(filename))
            {
                return;
            }

            try
            {
                if (!string.IsNullOrEmpty(filename))
                {
                    string filepath = "";
                    if (install != null)
                    {
                        // GetFile asks the client to fetch the file, and ModelPath gives the local
                        // folder. That folder is joined by plain concatenation, so it must end
                        // with a separator: "C:\models\" + "a.doc". Without install, filepath
                        // stays "" and the name resolves against the current directory.
                        RunMethod(install, "GetFile", filename);
                        filepath = GetProperty(install, "ModelPath") as string;
                    }
                    // The combined path must resolve inside filepath; "..\x.doc", for example,
                    // resolves above it and the method returns with WordDoc still null.
                    if (!IsWithinFolder(filepath, filepath + filename))
                    {
                        return;
                    }
                    if (System.IO.File.Exists(filepath + filename))
                    {
                        if (WordApp != null)
                        {
                            if (!ReadOnly)
                            {
                                WordDoc = WordApp.Documents.Open(filepath + filename, Missing.Value, Missing.Value,
                                    Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                                    Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                                    Missing.Value, Missing.Value, Missing.Value);
                            }
                            else
                            {
                                // msoTrue goes into the third positional argument of
                                // Documents.Open, its ReadOnly parameter.
                                WordDoc = WordApp.Documents.Open(filepath + filename, Missing.Value,
                                    Microsoft.Office.Core.MsoTriState.msoTrue, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                                    Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                                    Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                            }
                            // Only this branch sets bReadOnly and turns bExported on, so saves of
                            // a fetched document are uploaded.
                            bReadOnly = ReadOnly;
                            bExported = true;
                        }
                    }
                    else
                    {
                        // A file that does not exist yet becomes a blank document saved under that
                        // path unless read-only. bExported is off so its saves are not uploaded,
                        // and bReadOnly keeps its previous value.
                        WordDoc = WordApp.Documents.Add(ref oMissing, ref oMissing, ref oMissing, ref oMissing);
                        bExported = false; 
                        if (!ReadOnly)
                        {
                            WordDoc.SaveAs(filepath + filename, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                                Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value,
                                Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                            
                            

                        }
                    }
                }
            }
            catch (Exception e)
            {
                // COM and IO failures are shown to the user, and WordDoc may then be null.
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Opens the file and queues it for upload, then shows each hyperlink address of the
        /// document in turn. Refuses to start while an earlier upload is still counted.
        /// </summary>
        public void Import(string filename)
        {

            lock (Uploadlockobj)
            {
                if (nUploadFile > 0)
                {
                    MessageBox.Show("当前有其他文件正在导入！", "提示");
                    return;
                }
            }

            if (string.IsNullOrEmpty(filename))
            {
                MessageBox.Show("无法导入文件，请填写合法的导入路径和名称!");
                return;
            }
            
            
            OpenFile(filename);
            if (WordDoc != null)
            {
                lock (Uploadlockobj)
                {
                    // Queueing and counting happen under one lock so a completion callback cannot
                    // decrement before the increment.
                    UploadFileQueue.Queue(filename,"");
                    nUploadFile++;
                }
                foreach (Microsoft.Office.Interop.Word.Hyperlink link in WordDoc.Hyperlinks)
                {
                    MessageBox.Show(link.Address);
                }
            }
            // Marks queueing as done, then calls the handler with an empty file, which does not
            // decrement but shows the message if the upload has already finished. When WordDoc was
            // null nothing was queued, so the message appears at once.
            IsUploadFinish = true;
            UploadFileQueue_OnComplate("", "");
        }

        /// <summary>
        /// Copies the document to a local path chosen by the user and queues downloads of its
        /// embedded models, Flash movies and media next to it. Each object is repointed at its
        /// local copy, and when all downloads finish the original is reopened.
        /// </summary>
        public void Export()
        {
            lock (Downloadlockobj)
            {
                if (nDownloadFile > 0)
                {
                    MessageBox.Show("当前有其他文件正在导出！", "提示");
                    return;
                }
            }

            if (bReadOnly)
            {
                MessageBox.Show("文件是以只读方式打开,无法导出！", "提示");
                return;
            }
            
            // A never-saved document has a FullName without a folder, such as "Document1", so
            // File.Exists is false; a null WordDoc gives File.Exists(null), also false.
            if (!System.IO.File.Exists(WordDoc?.FullName))
            {
                MessageBox.Show("当前打开文档为本地文档,无需导出！","提示");
                return;
            }
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Word files (*.doc)|*.doc|All files (*.*)|*.*";
            // FilterIndex is 1-based, so 2 preselects "All files".
            dlg.FilterIndex = 2 ;
            dlg.RestoreDirectory = true ;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string filename = dlg.FileName;
                if (string.IsNullOrEmpty(filename))
                {
                    MessageBox.Show("无法导出文件，请填写合法的导出路径和名称!");
                    return;
                }
                // A local or UNC path parses with the "file" scheme; other schemes are rejected.
                Uri uri = new Uri(filename);
                if (!"file".Equals(uri.Scheme, StringComparison.CurrentCultureIgnoreCase))
                {
                    MessageBox.Show("无法导出文件，请填写合法的导出路径和名称!");
                    return;
                }
                if (WordDoc != null)
                {
                    // Recorded before SaveAs renames the document, so the completion handler can
                    // reopen the original.
                    CurFileName = WordDoc.Name;
                    // Save raises DocumentBeforeSave, which uploads the current document when
                    // bExported is true, before any resource paths are rewritten.
                    WordDoc.Save();

                    // Folder of the chosen file with its trailing separator, cut at whichever of
                    // '\' or '/' comes last: "D:\out\doc.doc" gives "D:\out\".
                    String localpath = filename.Substring(0, (filename.LastIndexOf("\\") > filename.LastIndexOf("/") ? filename.LastIndexOf("\\") : filename.LastIndexOf("/")) + 1);
                    InlineShapes oInlineShapes = WordDoc.InlineShapes;
                    int len =  oInlineShapes.Count;
                    // InlineShapes is a 1-based COM collection; the count is read once before the
                    // loop.
                    for (int i = 1; i <= len; i++)
                    {
                        InlineShape shape = oInlineShapes[i];
                        if (shape.OLEFormat != null)
                        {
                            
                            string ctype = shape.OLEFormat.ClassType ;
                            // ClassType is matched by substring to choose how the resource path is
                            // read and rewritten.
                            if (ctype.Contains("ShowModelCtl") || ctype.Contains("ShowModelCtrl"))
                            {
                                string file = GetProperty(shape.OLEFormat.Object, "ModelFile") as string;
                                string url = GetProperty(shape.OLEFormat.Object, "BaseUrl")as string;

                                if (!string.IsNullOrEmpty(file))
                                {

                                    // The shared download client takes the object's BaseUrl and
                                    // writes an image of the model into localpath before the model
                                    // file itself is queued.
                                    SetProperty(DownloadFileQueue.m_fileClient, "BaseUrl", url);
                                    RunMethod(DownloadFileQueue.m_fileClient, "ExportImage", file, localpath);

                                    // Position of the last separator of either kind; when there is
                                    // none both searches return -1 and Substring(0) keeps the
                                    // whole name. "models/car.wrl" with localpath "D:\out\" gives
                                    // "D:\out\car.wrl".
                                    int index = file.LastIndexOf("\\") > file.LastIndexOf("/") ? file.LastIndexOf("\\") : file.LastIndexOf("/");

                                    string filename_new = file.Substring(index + 1);
                                    string newname = localpath + filename_new;

                                    lock (Downloadlockobj)
                                    {
                                        nDownloadFile++;
                                        DownloadFileQueue.Queue(newname, file);
                                    }

                                    // The object is repointed at the local copy and BaseUrl is
                                    // cleared, so the exported document refers to the file on
                                    // disk.
                                    SetProperty(shape.OLEFormat.Object, "ModelFile", newname);
                                    SetProperty(shape.OLEFormat.Object, "BaseUrl", "");
                                }
                            }
                            else if (ctype.Contains("ShockwaveFlash"))
                            {
                                // Flash objects keep their source in Movie; the same renaming and
                                // queueing apply.
                                string file = GetProperty(oInlineShapes[i].OLEFormat.Object, "Movie") as string;
                                if (!string.IsNullOrEmpty(file))
                                {
                                    int index = file.LastIndexOf("\\") > file.LastIndexOf("/") ? file.LastIndexOf("\\") : file.LastIndexOf("/");

                                    string filename_new = file.Substring(index + 1);
                                    string newname = localpath + filename_new;

                                    lock (Downloadlockobj)
                                    {
                                        nDownloadFile++;
                                        DownloadFileQueue.Queue(newname, file);
                                    }
                                    SetProperty(oInlineShapes[i].OLEFormat.Object, "Movie", newname);

                                }
                            }
                            else if (ctype.Contains("WindowsMediaPlayer") || ctype.Contains("WMPlayer.OCX"))
                            {
                                // Media player objects keep their source in URL; it is rewritten
                                // the same way.
                                string file = GetProperty(oInlineShapes[i].OLEFormat.Object, "URL") as string;

                                if (!string.IsNullOrEmpty(file))
                                {
                                    int index = file.LastIndexOf("\\") > file.LastIndexOf("/") ? file.LastIndexOf("\\") : file.LastIndexOf("/");

                                    string filename_new = file.Substring(index + 1);
                                    string newname = localpath + filename_new;

                                    lock (Downloadlockobj)
                                    {
                                        nDownloadFile ++;
                                        DownloadFileQueue.Queue(newname , file);
                                    }

                                    SetProperty(oInlineShapes[i].OLEFormat.Object, "URL", newname);
                                }
                            }

                        }


                    }
                    // bReadOnly is already false here because of the early return. bExported is
                    // cleared before SaveAs, so the save it triggers does not upload the exported
                    // copy, and WordDoc now refers to the new path.
                    if (!bReadOnly)
                    {
                        bExported = false;//导出的另存不保存、不上传服务器上的文档
                        WordDoc.SaveAs(filename);
                    }
                    // Same final check as Import: if nothing was queued or every download already
                    // finished, the completion handler reports and reopens CurFileName right away.
                    IsDownloadFinish = true;
                    DownloadFileQueue_OnComplate("", "");
                }
                
            }
        }

        //插入媒体资源
        public void InsertRes(string url)
        {
            ///操作插入3Dmodel wrl
            ///操作插入media wmv,rmvb,mp3,avi
            ///操作插入flash swf
            ///操作插入图片 jpg,png,bmp,
            
            //切除标题
            string filename = "" ;
            String[] list = url.Split(';');//以;号进行分割，分割后赋给String数组  
            if (list != null && list.Length >= 2)
            {
                filename = list[0];
            }
            else
            {
                filename = url;
            }

            // The extension picks the insert helper; type -1 matches no case and nothing is
            // inserted. The objects are placed at Word's current selection.
            int iType = GetObjectType(filename);
            object objRange = WordApp.Selection.Range;
            switch (iType)
            {
                case 0:
                    AddPicture(filename, false, true, objRange);
                    break;
                case 1:
                    AddOleMedia(filename,objRange);
                    break;
                case 2:
                    AddFlashObj(filename,objRange);
                    break;
                case 3:
                    Add3DModelObj(filename,objRange);
                    break;
            }
            
        }

        /// <summary>
        /// Maps the text after the last '.' to 0 picture, 1 media, 2 Flash (flv included), 3 model,
        /// -1 anything else. With no dot the index is -1 and the whole name is taken as the
        /// extension.
        /// </summary>
        private int GetObjectType(string filename)
        {
            int index = filename.LastIndexOf('.');
            string ext = filename.Substring(index+1);

            switch (ext.ToLower())
            {
                case "jpg":
                case "jpeg":
                case "bmp":
                case "png":
                case "gif":
                case "tif":
                case "tiff":
                    return 0;
                case "wmv":
                case "avi":
                case "rm":
                case "wma":
                case "mp3":
                case "asf":
                case "wm":
                    return 1;
                case "flv":
                case "swf":
                    return 2;
                case "wrl":
                    return 3;
                default:
                    break;
            }
            return -1;
        }

        ///添加图片资源
        private object AddPicture(string filePath, object linkToFile, object saveWithDocument, object range)
        {
            try
            {
                // Files on the "http" scheme are downloaded into the TMP folder under their last
                // path segment, inserted, then deleted. Any other scheme, "https" included, is
                // passed straight to Word. The linkToFile and saveWithDocument arguments are
                // overwritten, so the picture is always embedded.
                string temp = System.Environment.GetEnvironmentVariable("TMP");
                
                Uri uri = new Uri(filePath);
                if ("http".Equals(uri.Scheme, StringComparison.CurrentCultureIgnoreCase))
                {
                    ///创建临时文件
                    int index = filePath.LastIndexOf("\\") > filePath.LastIndexOf("/") ? filePath.LastIndexOf("\\") : filePath.LastIndexOf("/");
                    
                    string new_filePath = temp+"\\"+ filePath.Substring(index+1);
                    using System.Net.WebClient client = new System.Net.WebClient();
                    //从Web取得图片,存入内存
                    using (MemoryStream memoryStream = new MemoryStream(client.DownloadData(uri)))
                    {
                        // Copies the downloaded bytes to the temporary file in 1 KB chunks.
                        byte[] b = new byte[1024];
                        //写入临时文件
                        using FileStream fileStream = new FileStream(new_filePath, FileMode.Create);
                        int i = 0;
                        while ((i = memoryStream.Read(b, 0, b.Length)) > 0)
                            fileStream.Write(b, 0, i);
                        fileStream.Close();
                    }
                    linkToFile = false;
                    saveWithDocument = true;
                    //在光标处插入临时文件
                    Microsoft.Office.Interop.Word.InlineShape shape = WordDoc.InlineShapes.AddPicture(new_filePath, ref linkToFile, ref saveWithDocument, ref range);
                    shape.AlternativeText = "Picture";
                    // The temporary file can be deleted because the picture was embedded rather
                    // than linked.
                    System.IO.File.Delete(new_filePath);
                    return shape;
                }
                else
                {
                    linkToFile = false;
                    saveWithDocument = true;
                    Microsoft.Office.Interop.Word.InlineShape shape = WordDoc.InlineShapes.AddPicture(filePath, ref linkToFile, ref saveWithDocument, ref range);
                    shape.AlternativeText = "Picture";
                    return shape;
                }

            }
            catch (Exception e)
            {
                // A parse, download or insert failure is shown to the user, and the method returns
                // null.
                MessageBox.Show(e.Message);
            }
            return null;
        }
        ///添加媒体播放资源
        private object AddOleMedia(string fileName,object range)
        {
            try
            {
                // Inserts the Windows Media Player control by ProgID, neither linked nor shown as
                // an icon, then sets Enabled and Url on it late-bound.
                object OleClass = "WMPlayer.OCX.7";
                object link = missing;
                object saveWithSource = false;
                object displayAsIcon = false;
                object iconFileName = missing;
                object iconIndex = missing;
                object iconLabel = missing;
                object objRange = range;

                InlineShape shape = WordDoc.InlineShapes.AddOLEObject(ref OleClass, ref link,
                                           ref saveWithSource, ref displayAsIcon, ref iconFileName, ref iconIndex,
                                           ref iconLabel, ref objRange);

                object oleObj = shape.OLEFormat.Object;

                //启用播放器
                Type type = oleObj.GetType();
                // InvokeMember with SetProperty reaches the control's properties through the
                // runtime type of the COM wrapper.
                type.InvokeMember("Enabled",
                                    System.Reflection.BindingFlags.SetProperty, null,
                                    oleObj, new object[] { true });
                //播放文件
                type.InvokeMember("Url",
                                    System.Reflection.BindingFlags.SetProperty, null,
                                    oleObj, new object[] { fileName });

                return oleObj;

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            return null;
        }
        ///添加flash动画资源
        private object AddFlashObj(string fileName,object range)
        {
            try
            {
                // Inserts a Flash control by ProgID, then sets EmbedMovie and Playing before
                // Movie, and finally sets the scaling properties.
                object OleClass = "ShockwaveFlash.ShockwaveFlash";
                object link = missing;
                object saveWithSource = false;
                object displayAsIcon = false;
                object iconFileName = missing;
                object iconIndex = missing;
                object iconLabel = missing;
                object objRange = range;

                InlineShape shape = WordDoc.InlineShapes.AddOLEObject(ref OleClass, ref link,
                            ref saveWithSource, ref displayAsIcon, ref iconFileName, ref iconIndex,
                            ref iconLabel, ref objRange);

                object oleObj = shape.OLEFormat.Object;

                Type type = oleObj.GetType();

                //自动播放
                type.InvokeMember("EmbedMovie",
                                    System.Reflection.BindingFlags.SetProperty, null,
                                    oleObj, new object[] { true });
                type.InvokeMember("Playing",
                                    System.Reflection.BindingFlags.SetProperty, null,
                                    oleObj, new object[] { true });
                //播放文件
                type.InvokeMember("Movie",
                                    System.Reflection.BindingFlags.SetProperty, null,
                                    oleObj, new object[] { fileName });
                type.InvokeMember("Scale",
                                    System.Reflection.BindingFlags.SetProperty, null,
                                    oleObj, new object[] { "ExactFit" });
                type.InvokeMember("ScaleMode",
                                    System.Reflection.BindingFlags.SetProperty, null,
                                    oleObj, new object[] { 2 });
                return oleObj;

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            return null;
        }
        ///添加3DModel资源
        private object Add3DModelObj(string fileName,object range)
        {
            try
            {
                // Inserts the model viewer by ProgID and sets ModelFile plus BaseUrl from the
                // BaseUrl property; Export later reads these same two properties to fetch the
                // model.
                object OleClass = "ModelShower.ShowModelCtrl.1";
                object link = missing;
                object saveWithSource = false;
                object displayAsIcon = false;
                object iconFileName = missing;
                object iconIndex = missing;
                object iconLabel = missing;
                object objRange = range;

                InlineShape shape = WordDoc.InlineShapes.AddOLEObject(ref OleClass, ref link,
                            ref saveWithSource, ref displayAsIcon, ref iconFileName, ref iconIndex,
                            ref iconLabel, ref objRange);

                object oleObj = shape.OLEFormat.Object;

                Type type = oleObj.GetType();
                //播放文件
                type.InvokeMember("ModelFile",
                                    System.Reflection.BindingFlags.SetProperty, null,
                                    oleObj, new object[] { fileName });
                type.InvokeMember("BaseUrl",
                                    System.Reflection.BindingFlags.SetProperty, null,
                                    oleObj, new object[] { _baseurl });
                return oleObj;

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            return null;
        }
        
        //释放Word资源
        public void ReleaseWord()
        {
            try
            {

                if (WordDoc != null)
                {
                    if (!WordDoc.ReadOnly && !WordDoc.Saved && (DialogResult.Yes == MessageBox.Show("是否保存对当前文档的更改？", "提示", MessageBoxButtons.YesNo)))
                    {
                        WordDoc.Save();
                    }
                    object SaveOption = WdSaveOptions.wdDoNotSaveChanges;
                    WordDoc.Close(ref SaveOption, ref missing, ref missing);
                    WordDoc = null;

                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            finally
            {
                if (WordApp != null)
                {
                    object SaveOption = WdSaveOptions.wdDoNotSaveChanges;
                    WordApp.Quit(ref SaveOption, ref missing, ref missing);
                }
                System.GC.Collect();

            }
        }
        /// <summary>
        /// Keeps the embedded Word window filling the control; until ShiftWindow has found the
        /// window, ptrHwnd is zero.
        /// </summary>
        private void WordEditorCtrl_SizeChanged(object sender, EventArgs e)
        {
            MoveWindow(ptrHwnd, 0, 0, this.Width, this.Height, true);

        }

        /// <summary>
        /// Real completions pass a non-empty file and decrement; Export passes "" only to check. At
        /// zero with the finish flag set, it reports once, clears the flag and reopens CurFileName,
        /// which closes the exported copy and fetches the original again through install.
        /// Exceptions are discarded.
        /// </summary>
        private void DownloadFileQueue_OnComplate(string file, string url)
        {
            try
            {
                lock (Downloadlockobj)
                {
                    if (file != "")
                    {
                        nDownloadFile--;
                    }
                    if (nDownloadFile == 0 && IsDownloadFinish)
                    {
                        MessageBox.Show("导出完成！");
                        IsDownloadFinish = false;
                        OpenFile(CurFileName, false);
                    }
                }
            }
            catch (System.Exception ex)
            {

            }
        }

        /// <summary>
        /// Same counting as the download handler, but with no reopen at the end.
        /// </summary>
        private void UploadFileQueue_OnComplate(string file, string url)
        {
            try
            {
                lock (Uploadlockobj)
                {
                    if (file != "")
                    {
                        nUploadFile--;
                    }
                    if (nUploadFile == 0 && IsUploadFinish)
                    {
                        MessageBox.Show("上传完成！");
                        IsUploadFinish = false;
                    }
                }
            }
            catch (System.Exception ex)
            {

            }
        }
        /// <summary>
        /// The queue and its events are shared by every control. A control with nothing counted
        /// returns without a message; otherwise it decrements and clears IsUploadFinish, so no
        /// "complete" message follows the failure message.
        /// </summary>
        private void UploadFileQueue_OnFail(string url)
        {
            lock (Uploadlockobj)
            {
                //上传队列是所有控件共用的，只处理本控件导入的文件
                if (nUploadFile <= 0)
                {
                    return;
                }
                nUploadFile--;
                IsUploadFinish = false;
            }
            MessageBox.Show("上传失败！");
        }

        /// <summary>
        /// Hands the saved document's full path to the install client for upload, but only while
        /// bExported is set.
        /// </summary>
        private void WordApp_DocumentSave(Microsoft.Office.Interop.Word.Document Doc)
        {
            if (install != null && !string.IsNullOrEmpty(WordDoc.FullName) && bExported)
            {
                RunMethod(install, "UploadFile", Doc.FullName);
            }
        }

        /// <summary>
        /// Word raises this before each save, autosave included. For a writable document with
        /// bExported set, it saves at once and uploads; SaveAsUI and Cancel are left unchanged.
        /// </summary>
        private void WordApp_DocumentBeforeSave(Microsoft.Office.Interop.Word.Document Doc, ref bool SaveAsUI, ref bool Cancel)
        {
            ///自动保存时调用对应接口方法.
            if (Doc != null  && !Doc.ReadOnly && bExported)
            {
                Doc.Save();
                WordApp_DocumentSave(Doc);
            }

        }
        
        /// <summary>
        /// Stored locally and also forwarded to install under the name WebPort.
        /// </summary>
        public int Port
        {
            get
            {
                return _port;
            }
            set
            {
                _port = value;
                if (install != null)
                {
                    SetProperty(install, "WebPort", value);
                }
            }
        }
        /// <summary>
        /// Read only by InitWord on Load; changing it later does not change Word's visibility.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value ;
            }
        }
        /// <summary>
        /// Stored and forwarded to install's WebRoot.
        /// </summary>
        public string WebRoot
        {
            get
            {
                return _webroot;
            }
            set
            {
                _webroot = value;
                if (install != null)
                {
                    SetProperty(install, "WebRoot", value);
                }
            }
        }
        /// <summary>
        /// Stored and forwarded to install's WebServer.
        /// </summary>
        public string WebServer
        {
            get
            {
                return _webserver;
            }
            set
            {
                _webserver = value;
                if (install != null)
                {
                    SetProperty(install, "WebServer", value);
                }
            }
        }
        /// <summary>
        /// The setter only stores the value and, unlike Port, forwards nothing to install.
        /// </summary>
        public int WebPort
        {
            get
            {
                return _webport;
            }
            set
            {
                _webport = value;
            }
        }
        /// <summary>
        /// The setter only stores the value.
        /// </summary>
        public int DongleID
        {
            get
            {
                return _dongleId;
            }
            set
            {
                _dongleId = value;
            }
        }
        /// <summary>
        /// The setter only stores the value.
        /// </summary>
        public int CourseID
        {
            get
            {
                return _courseId;
            }
            set
            {
                _courseId = value;

            }
        }
        /// <summary>
        /// Read by Add3DModelObj and written into each newly inserted model object.
        /// </summary>
        public string BaseUrl
        {
            get
            {
                return _baseurl;
            }
            set
            {
                _baseurl = value ;
            }
        }
        /// <summary>
        /// The setter only stores the value.
        /// </summary>
        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
            }
        }
        #region helper method

        /// <summary>
        /// Resolves a CLSID to a type and creates an instance; returns null only when the type
        /// lookup yields null.
        /// </summary>
        object GetActiveXObject(System.Guid clsid)
        {
            Type type = Type.GetTypeFromCLSID(clsid);
            if (type == null)
            {
                return null;
            }

            return System.Activator.CreateInstance(type);
        }

        /// <summary>
        /// Both paths are resolved with GetFullPath, which collapses ".." segments; an empty base
        /// means the current directory. A trailing separator is appended, so base "C:\models"
        /// matches "C:\models\a.doc" but not "C:\models2\a.doc". The comparison ignores case.
        /// </summary>
        private static bool IsWithinFolder(string basePath, string path)
        {
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Late-bound call by name. A null target returns null silently; a failure shows the inner
        /// exception's message, because InvokeMember wraps callee errors, and returns null. Setting
        /// obj to null affects only the local parameter.
        /// </summary>
        object RunMethod(object obj, string method, params object[] args)
        {
            try
            {
                if (obj != null)
                {
                    return obj.GetType().InvokeMember(method, System.Reflection.BindingFlags.InvokeMethod, null, obj, args);
                }
            }
            catch (Exception e)
            {
                obj = null;
                MessageBox.Show((e.InnerException ?? e).Message);
            }
            return null;
        }

        /// <summary>
        /// Reads a field or property by name; null target or any failure gives null, and callers
        /// using "as string" also get null for non-string values.
        /// </summary>
        object GetProperty(object obj, string name)
        {
            try
            {
                if (obj != null)
                    return obj.GetType().InvokeMember(name, System.Reflection.BindingFlags.GetField | System.Reflection.BindingFlags.GetProperty,
                        null, obj, null);
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Writes a property by name; params wraps a single value into the argument array, and
        /// failures are silently ignored.
        /// </summary>
        void SetProperty(object obj, string name, params object[] args)
        {
            try
            {
                if (obj != null)
                {
                    obj.GetType().InvokeMember(name, System.Reflection.BindingFlags.SetProperty,
                        null, obj, args);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
        #region IObjectSafety 接口实现

        /// <summary>
        /// Reports the untrusted-caller flag as supported and the untrusted-data flag as enabled,
        /// whatever interface riid names.
        /// </summary>
        public void GetInterfaceSafetyOptions(int riid, out int pdwSupportedOptions, out int pdwEnabledOptions)
        {
            pdwEnabledOptions = (int)CONST_OBJECTSAFETYCS.INTERFACESAFE_FOR_UNTRUSTED_DATA;
            pdwSupportedOptions = (int)CONST_OBJECTSAFETYCS.INTERFACESAFE_FOR_UNTRUSTED_CALLER;
        }
        //实现该接口声明的方法  
        public void SetInterfaceSafetyOptions(int riid, int dwOptionsSetMask, int dwEnabledOptions)
        {

        }

        #endregion
    }

    //IObjectSafety interface - to make this as a safe control
    [ComImport(), Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectSafety
    {
        /// <summary>
        /// PreserveSig keeps the method as declared instead of the runtime's HRESULT-to-exception
        /// rewriting.
        /// </summary>
        [PreserveSig()]
        void GetInterfaceSafetyOptions(int riid, out int pdwSupportedOptions, out int pdwEnabledOptions);
        [PreserveSig()]
        void SetInterfaceSafetyOptions(int riid, int dwOptionsSetMask, int dwEnabledOptions);
    }
}
