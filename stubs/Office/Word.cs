// Stand-in for Microsoft Word's interop (Microsoft.Office.Interop.Word), the host program that
// these machines lack: only the members WordEditorCtrl calls. Documents are files: a plain text
// format with one line per inline shape (a picture's bytes, or an OLE object's class and
// properties). Open needs the file, Add makes an empty document, Save and SaveAs write it, and
// DocumentBeforeSave fires before each save (not again for a save its handler makes). The
// application's window is a form titled "<document> - Microsoft Word" listing the shapes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using OleControls;

namespace Microsoft.Office.Interop.Word
{
    public enum WdSaveOptions
    {
        wdDoNotSaveChanges = 0,
        wdPromptToSaveChanges = -2,
        wdSaveChanges = -1,
    }

    public delegate void ApplicationEvents4_DocumentBeforeSaveEventHandler(Document Doc, ref bool SaveAsUI, ref bool Cancel);

    public class Application
    {
        readonly Form m_window = new Form { Width = 600, Height = 400 };
        readonly ListBox m_shapes = new ListBox { Dock = DockStyle.Fill };

        public Application()
        {
            Documents = new Documents(this);
            Selection = new Selection();
            m_window.Controls.Add(m_shapes);
            m_window.CreateControl();
            Refresh();
        }

        public event ApplicationEvents4_DocumentBeforeSaveEventHandler DocumentBeforeSave;

        public Documents Documents { get; private set; }
        public Selection Selection { get; private set; }

        public bool Visible
        {
            get { return m_window.Visible; }
            set { m_window.Visible = value; }
        }

        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            foreach (Document doc in Documents.ToList())
            {
                doc.Close(ref SaveChanges, ref OriginalFormat, ref RouteDocument);
            }
            m_window.Dispose();
        }

        internal bool BeforeSave(Document doc)
        {
            bool bSaveAsUI = false, bCancel = false;
            if (DocumentBeforeSave != null)
                DocumentBeforeSave(doc, ref bSaveAsUI, ref bCancel);
            return !bCancel;
        }

        /// <summary>
        /// The window shows the active document's name and its shapes.
        /// </summary>
        internal void Refresh()
        {
            Document doc = Documents.LastOrDefault();
            m_window.Text = (doc == null ? "Word" : doc.Name) + " - Microsoft Word";
            m_shapes.Items.Clear();
            if (doc != null)
                m_shapes.Items.AddRange(doc.InlineShapes.Cast<InlineShape>().Select(s => (object)s.Describe()).ToArray());
        }
    }

    public class Documents : IEnumerable<Document>
    {
        readonly Application m_app;
        readonly List<Document> m_docs = new List<Document>();
        int m_nNew;

        internal Documents(Application app)
        {
            m_app = app;
        }

        public int Count { get { return m_docs.Count; } }

        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            return Track(new Document(m_app, null, "文档" + (++m_nNew), false));
        }

        public Document Open(object FileName, object ConfirmConversions = null, object ReadOnly = null, object AddToRecentFiles = null,
            object PasswordDocument = null, object PasswordTemplate = null, object Revert = null, object WritePasswordDocument = null,
            object WritePasswordTemplate = null, object Format = null, object Encoding = null, object Visible = null,
            object OpenAndRepair = null, object DocumentDirection = null, object NoEncodingDialog = null, object XMLTransform = null)
        {
            string strPath = (string)FileName;
            if (!File.Exists(strPath))
                throw new FileNotFoundException("Word cannot find the file", strPath);
            bool bReadOnly = ReadOnly is Microsoft.Office.Core.MsoTriState
                ? (Microsoft.Office.Core.MsoTriState)ReadOnly == Microsoft.Office.Core.MsoTriState.msoTrue
                : ReadOnly is bool && (bool)ReadOnly;
            Document doc = new Document(m_app, Path.GetFullPath(strPath), Path.GetFileName(strPath), bReadOnly);
            doc.Load();
            return Track(doc);
        }

        Document Track(Document doc)
        {
            m_docs.Add(doc);
            m_app.Refresh();
            return doc;
        }

        internal void Remove(Document doc)
        {
            m_docs.Remove(doc);
            m_app.Refresh();
        }

        public IEnumerator<Document> GetEnumerator() { return m_docs.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_docs.GetEnumerator(); }
    }

    public class Document
    {
        const string Header = "WORD-STAND-IN 1";
        readonly Application m_app;
        bool m_bSaving;

        internal Document(Application app, string strFullName, string strName, bool bReadOnly)
        {
            m_app = app;
            FullName = strFullName ?? strName;
            Name = strName;
            ReadOnly = bReadOnly;
            Saved = true;
            InlineShapes = new InlineShapes(this);
            Hyperlinks = new List<Hyperlink>();
            ActiveWindow = new Window();
        }

        public string Name { get; private set; }
        public string FullName { get; private set; }
        public bool ReadOnly { get; private set; }
        public bool Saved { get; set; }
        public InlineShapes InlineShapes { get; private set; }
        public List<Hyperlink> Hyperlinks { get; private set; }
        public Window ActiveWindow { get; private set; }

        public void Activate()
        {
        }

        internal void Changed()
        {
            Saved = false;
            m_app.Refresh();
        }

        /// <summary>
        /// A new document that was never saved has no file: Save asks for one, as SaveAs.
        /// </summary>
        public void Save()
        {
            if (ReadOnly)
                throw new InvalidOperationException("This document is read-only.");
            if (!Path.IsPathRooted(FullName))
                throw new InvalidOperationException("The document has not been saved yet; use SaveAs.");
            Write(FullName);
        }

        public void SaveAs(object FileName = null, object FileFormat = null, object LockComments = null, object Password = null,
            object AddToRecentFiles = null, object WritePassword = null, object ReadOnlyRecommended = null, object EmbedTrueTypeFonts = null,
            object SaveNativePictureFormat = null, object SaveFormsData = null, object SaveAsAOCELetter = null, object Encoding = null,
            object InsertLineBreaks = null, object AllowSubstitutions = null, object LineEnding = null, object AddBiDiMarks = null)
        {
            string strPath = Path.GetFullPath((string)FileName);
            Write(strPath);
            FullName = strPath;
            Name = Path.GetFileName(strPath);
            ReadOnly = false;
            m_app.Refresh();
        }

        void Write(string strPath)
        {
            if (!m_bSaving)
            {
                m_bSaving = true;
                try
                {
                    if (!m_app.BeforeSave(this))
                        return;
                }
                finally
                {
                    m_bSaving = false;
                }
            }
            File.WriteAllLines(strPath, new[] { Header }.Concat(InlineShapes.Cast<InlineShape>().Select(s => s.Save())));
            Saved = true;
        }

        internal void Load()
        {
            string[] lines = File.ReadAllLines(FullName);
            if (lines.Length == 0 || lines[0] != Header)
                return;
            foreach (string line in lines.Skip(1))
            {
                InlineShapes.Add(InlineShape.Load(line));
            }
            Saved = true;
        }

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            if (SaveChanges is WdSaveOptions && (WdSaveOptions)SaveChanges == WdSaveOptions.wdSaveChanges && !ReadOnly)
                Save();
            m_app.Documents.Remove(this);
        }
    }

    public class Window
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class Selection
    {
        public Range Range { get; } = new Range();
    }

    public class Range
    {
    }

    public class Hyperlink
    {
        public string Address { get; set; }
    }

    public class InlineShapes : IEnumerable
    {
        readonly Document m_doc;
        readonly List<InlineShape> m_shapes = new List<InlineShape>();

        internal InlineShapes(Document doc)
        {
            m_doc = doc;
        }

        public int Count { get { return m_shapes.Count; } }

        /// <summary>
        /// 1-based, as in Word.
        /// </summary>
        public InlineShape this[int Index] { get { return m_shapes[Index - 1]; } }

        internal void Add(InlineShape shape)
        {
            m_shapes.Add(shape);
        }

        public InlineShape AddPicture(string FileName, ref object LinkToFile, ref object SaveWithDocument, ref object Range)
        {
            InlineShape shape = new InlineShape(Path.GetFileName(FileName), File.ReadAllBytes(FileName), null);
            m_shapes.Add(shape);
            m_doc.Changed();
            return shape;
        }

        public InlineShape AddOLEObject(ref object ClassType, ref object FileName, ref object LinkToFile, ref object DisplayAsIcon,
            ref object IconFileName, ref object IconIndex, ref object IconLabel, ref object Range)
        {
            InlineShape shape = new InlineShape(null, null, new OLEFormat((string)ClassType, OleObject.Create((string)ClassType)));
            m_shapes.Add(shape);
            m_doc.Changed();
            return shape;
        }

        public IEnumerator GetEnumerator() { return m_shapes.GetEnumerator(); }
    }

    public class InlineShape
    {
        readonly string m_strPicture;
        readonly byte[] m_picture;

        internal InlineShape(string strPicture, byte[] picture, OLEFormat ole)
        {
            m_strPicture = strPicture;
            m_picture = picture;
            OLEFormat = ole;
        }

        public string AlternativeText { get; set; }

        /// <summary>
        /// Null for a picture.
        /// </summary>
        public OLEFormat OLEFormat { get; private set; }

        internal string Describe()
        {
            return OLEFormat == null ? "picture " + m_strPicture + " (" + m_picture.Length + " bytes)" : OLEFormat.ClassType + " " + ((OleObject)OLEFormat.Object).Save();
        }

        internal string Save()
        {
            return OLEFormat == null
                ? "picture\t" + Uri.EscapeDataString(m_strPicture) + "\t" + Convert.ToBase64String(m_picture) + "\t" + Uri.EscapeDataString(AlternativeText ?? "")
                : "ole\t" + OLEFormat.ClassType + "\t" + ((OleObject)OLEFormat.Object).Save();
        }

        internal static InlineShape Load(string strLine)
        {
            string[] parts = strLine.Split('\t');
            if (parts[0] == "picture")
                return new InlineShape(Uri.UnescapeDataString(parts[1]), Convert.FromBase64String(parts[2]), null) { AlternativeText = Uri.UnescapeDataString(parts[3]) };
            OleObject obj = OleObject.Create(parts[1]);
            obj.Load(parts.Skip(2).Where(p => p.Length > 0));
            return new InlineShape(null, null, new OLEFormat(parts[1], obj));
        }
    }

    public class OLEFormat
    {
        internal OLEFormat(string strClassType, object obj)
        {
            ClassType = strClassType;
            Object = obj;
        }

        public string ClassType { get; private set; }
        public object Object { get; private set; }
    }
}
