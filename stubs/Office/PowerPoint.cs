// Stand-in for Microsoft PowerPoint's interop (Microsoft.Office.Interop.PowerPoint), the host
// program that these machines lack: only the members PPTEditorCtrl calls. Presentations are
// files: a plain text format with a line per slide and a line per shape (a picture's bytes, an
// OLE object's class and properties, or a rectangle's text and hyperlink). Open needs the file,
// Add makes an empty presentation, Save and SaveAs write it; PresentationSave fires after a save
// and AfterNewPresentation after Add. The application's window is a form titled
// "<presentation> - PowerPoint" that lists the slides and shapes; the slide show runs in a
// window of its own. Keys sent to the application's window: Escape ends the slide shows, Ctrl+S
// saves the active presentation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Core;
using OleControls;

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpSlideLayout { ppLayoutTitle = 1, ppLayoutText = 2 }
    public enum PpSaveAsFileType { ppSaveAsPresentation = 1, ppSaveAsDefault = 11 }
    public enum PpSlideShowType { ppShowTypeSpeaker = 1, ppShowTypeWindow = 2, ppShowTypeKiosk = 3 }
    public enum PpMouseActivation { ppMouseClick = 1, ppMouseOver = 2 }
    public enum PpActionType { ppActionNone = 0, ppActionHyperlink = 7 }

    public delegate void EApplication_PresentationSaveEventHandler(Presentation Pres);
    public delegate void EApplication_AfterNewPresentationEventHandler(Presentation Pres);

    public class Application
    {
        readonly Form m_window = new Form { Width = 600, Height = 400 };
        readonly ListBox m_list = new ListBox { Dock = DockStyle.Fill };
        internal readonly List<SlideShowWindow> m_shows = new List<SlideShowWindow>();
        bool m_bControl;

        public Application()
        {
            Presentations = new Presentations(this);
            Assistant = new Assistant();
            m_window.Controls.Add(m_list);
            m_window.KeyPreview = true;
            m_window.KeyDown += Window_KeyDown;
            m_window.KeyUp += (s, e) => { if (e.KeyCode == Keys.ControlKey) m_bControl = false; };
            m_window.CreateControl();
            Refresh();
        }

        public event EApplication_PresentationSaveEventHandler PresentationSave;
        public event EApplication_AfterNewPresentationEventHandler AfterNewPresentation;

        public Presentations Presentations { get; private set; }
        public Assistant Assistant { get; private set; }

        /// <summary>
        /// The current version number, as text.
        /// </summary>
        public string Version { get { return "16.0"; } }

        public int HWND { get { return m_window.Handle.ToInt32(); } }

        public MsoTriState Visible
        {
            get { return m_window.Visible ? MsoTriState.msoTrue : MsoTriState.msoFalse; }
            set { m_window.Visible = value == MsoTriState.msoTrue; }
        }

        public Presentation ActivePresentation
        {
            get
            {
                if (Presentations.Count == 0)
                    throw new InvalidOperationException("No presentation is open.");
                // This stub treats the presentation added or opened last as the active one, while
                // PowerPoint uses the one in the active window. With none open it throws
                // InvalidOperationException, where PowerPoint raises a COM error.
                return Presentations[Presentations.Count];
            }
        }

        public DocumentWindow ActiveWindow { get { return ActivePresentation.Windows[1]; } }

        public void Quit()
        {
            foreach (Presentation pres in Presentations.ToList())
                pres.Close();
            m_window.Dispose();
        }

        /// <summary>
        /// Keys may come as posted messages, so the Control key's state is kept from its own
        /// key messages.
        /// </summary>
        void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ControlKey)
                m_bControl = true;
            else if (e.KeyCode == Keys.Escape)
                m_shows.ToList().ForEach(show => show.End());
            else if (e.KeyCode == Keys.S && m_bControl && Presentations.Count > 0 && ActivePresentation.ReadOnly == MsoTriState.msoFalse
                && Path.IsPathRooted(ActivePresentation.FullName))
                ActivePresentation.Save();
        }

        internal void Saved(Presentation pres)
        {
            if (PresentationSave != null)
                PresentationSave(pres);
        }

        internal void Created(Presentation pres)
        {
            if (AfterNewPresentation != null)
                AfterNewPresentation(pres);
        }

        internal void Refresh()
        {
            Presentation pres = Presentations.Count > 0 ? Presentations[Presentations.Count] : null;
            m_window.Text = (pres == null ? "PowerPoint" : pres.Name) + " - PowerPoint";
            m_list.Items.Clear();
            if (pres != null)
                m_list.Items.AddRange(pres.Describe().Cast<object>().ToArray());
        }
    }

    public class Assistant
    {
        public bool On { get; set; }
    }

    public class Presentations : IEnumerable<Presentation>
    {
        readonly Application m_app;
        readonly List<Presentation> m_list = new List<Presentation>();
        int m_nNew;

        internal Presentations(Application app)
        {
            m_app = app;
        }

        public int Count { get { return m_list.Count; } }

        /// <summary>
        /// 1-based, as in PowerPoint.
        /// </summary>
        public Presentation this[int Index] { get { return m_list[Index - 1]; } }

        /// <summary>
        /// Untitled and WithWindow are ignored here. A file without the header loads as an empty
        /// presentation instead of failing as it would in PowerPoint.
        /// </summary>
        public Presentation Open(string FileName, MsoTriState ReadOnly = MsoTriState.msoFalse, MsoTriState Untitled = MsoTriState.msoFalse, MsoTriState WithWindow = MsoTriState.msoTrue)
        {
            if (!File.Exists(FileName))
                throw new FileNotFoundException("PowerPoint could not open the file", FileName);
            Presentation pres = new Presentation(m_app, Path.GetFullPath(FileName), ReadOnly == MsoTriState.msoTrue);
            pres.Load();
            return Track(pres);
        }

        public Presentation Add(MsoTriState WithWindow = MsoTriState.msoTrue)
        {
            Presentation pres = Track(new Presentation(m_app, "演示文稿" + (++m_nNew), false));
            m_app.Created(pres);
            return pres;
        }

        Presentation Track(Presentation pres)
        {
            m_list.Add(pres);
            m_app.Refresh();
            return pres;
        }

        internal void Remove(Presentation pres)
        {
            m_list.Remove(pres);
            m_app.Refresh();
        }

        public IEnumerator<Presentation> GetEnumerator() { return m_list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return m_list.GetEnumerator(); }
    }

    public class Presentation
    {
        const string Header = "PPT-STAND-IN 1";
        readonly Application m_app;
        bool m_bSaved = true;

        internal Presentation(Application app, string strFullName, bool bReadOnly)
        {
            m_app = app;
            FullName = strFullName;
            ReadOnly = bReadOnly ? MsoTriState.msoTrue : MsoTriState.msoFalse;
            Slides = new Slides(this);
            SlideMaster = new Master();
            Windows = new DocumentWindows(new DocumentWindow(this));
            SlideShowSettings = new SlideShowSettings(this);
        }

        public string FullName { get; private set; }
        public string Name { get { return Path.GetFileName(FullName); } }
        public MsoTriState ReadOnly { get; private set; }
        public Slides Slides { get; private set; }
        public Master SlideMaster { get; private set; }
        public DocumentWindows Windows { get; private set; }
        public SlideShowSettings SlideShowSettings { get; private set; }

        public MsoTriState Saved
        {
            get { return m_bSaved ? MsoTriState.msoTrue : MsoTriState.msoFalse; }
            set { m_bSaved = value == MsoTriState.msoTrue; }
        }

        internal Application App { get { return m_app; } }

        internal void Changed()
        {
            m_bSaved = false;
            m_app.Refresh();
        }

        public void Save()
        {
            if (ReadOnly == MsoTriState.msoTrue)
                throw new InvalidOperationException("This presentation is read-only.");
            if (!Path.IsPathRooted(FullName))
                throw new InvalidOperationException("The presentation has not been saved yet; use SaveAs.");
            Write(FullName);
        }

        /// <summary>
        /// FileFormat and EmbedTrueTypeFonts are ignored; this stub always writes its own text
        /// format, unlike PowerPoint.
        /// </summary>
        public void SaveAs(string FileName, PpSaveAsFileType FileFormat = PpSaveAsFileType.ppSaveAsDefault, MsoTriState EmbedTrueTypeFonts = MsoTriState.msoTriStateMixed)
        {
            string strPath = Path.GetFullPath(FileName);
            Write(strPath);
            FullName = strPath;
            ReadOnly = MsoTriState.msoFalse;
            m_app.Refresh();
        }

        void Write(string strPath)
        {
            List<string> lines = new List<string> { Header };
            foreach (Slide slide in Slides)
            {
                lines.Add("slide");
                lines.AddRange(slide.Shapes.Cast<Shape>().Select(s => s.Save()));
            }
            File.WriteAllLines(strPath, lines);
            m_bSaved = true;
            // PresentationSave fires after the file is written here; PowerPoint raises it before
            // the save.
            m_app.Saved(this);
        }

        internal void Load()
        {
            string[] lines = File.ReadAllLines(FullName);
            if (lines.Length == 0 || lines[0] != Header)
                return;
            foreach (string line in lines.Skip(1))
            {
                if (line == "slide")
                    Slides.AddSlide(Slides.Count + 1, null);
                else
                    Slides[Slides.Count].Shapes.Add(Shape.Load(line));
            }
            m_bSaved = true;
        }

        internal IEnumerable<string> Describe()
        {
            foreach (Slide slide in Slides)
            {
                yield return "Slide " + slide.SlideIndex;
                foreach (Shape shape in slide.Shapes)
                    yield return "    " + shape.Describe();
            }
        }

        public void Close()
        {
            m_app.Presentations.Remove(this);
        }
    }

    public class Master
    {
        public CustomLayouts CustomLayouts { get; } = new CustomLayouts();
    }

    public class CustomLayouts
    {
        public CustomLayout this[PpSlideLayout Index] { get { return new CustomLayout(); } }
    }

    public class CustomLayout
    {
    }

    public class DocumentWindows
    {
        readonly DocumentWindow m_window;

        internal DocumentWindows(DocumentWindow window)
        {
            m_window = window;
        }

        /// <summary>
        /// Every index returns the presentation's single window here; PowerPoint raises an error
        /// for an index outside the collection.
        /// </summary>
        public DocumentWindow this[int Index] { get { return m_window; } }
    }

    public class DocumentWindow
    {
        internal DocumentWindow(Presentation pres)
        {
            View = new View(pres);
        }

        public View View { get; private set; }

        /// <summary>
        /// Does nothing in this stub; PowerPoint brings the document window to the front.
        /// </summary>
        public void Activate()
        {
        }
    }

    public class View
    {
        readonly Presentation m_pres;
        int m_nSlide = 1;

        internal View(Presentation pres)
        {
            m_pres = pres;
        }

        /// <summary>
        /// The slide shown; the first one until GotoSlide.
        /// </summary>
        public object Slide { get { return m_pres.Slides[Math.Min(m_nSlide, m_pres.Slides.Count)]; } }

        public void GotoSlide(int Index)
        {
            // The index is stored unchecked and View.Slide clamps it to the slide count;
            // PowerPoint rejects an index outside the presentation.
            m_nSlide = Index;
        }
    }

    public class Slides : IEnumerable
    {
        readonly Presentation m_pres;
        readonly List<Slide> m_slides = new List<Slide>();

        internal Slides(Presentation pres)
        {
            m_pres = pres;
        }

        public int Count { get { return m_slides.Count; } }

        public Slide this[int Index] { get { return m_slides[Index - 1]; } }

        /// <summary>
        /// pCustomLayout is ignored here, so the slide gets no layout or placeholders, unlike
        /// PowerPoint.
        /// </summary>
        public Slide AddSlide(int Index, CustomLayout pCustomLayout)
        {
            Slide slide = new Slide(m_pres);
            m_slides.Insert(Index - 1, slide);
            m_pres.Changed();
            return slide;
        }

        internal int IndexOf(Slide slide)
        {
            return m_slides.IndexOf(slide) + 1;
        }

        public IEnumerator GetEnumerator() { return m_slides.GetEnumerator(); }
    }

    public class Slide
    {
        readonly Presentation m_pres;

        internal Slide(Presentation pres)
        {
            m_pres = pres;
            Shapes = new Shapes(pres);
        }

        public int SlideIndex { get { return m_pres.Slides.IndexOf(this); } }
        public Shapes Shapes { get; private set; }

        /// <summary>
        /// The hyperlinks of the slide's shapes.
        /// </summary>
        public Hyperlinks Hyperlinks
        {
            // Only a shape's text-range click hyperlink counts here; PowerPoint's collection also
            // covers other hyperlinks on the slide.
            get { return new Hyperlinks(Shapes.Cast<Shape>().Where(s => s.TextFrame.TextRange.ActionSettings[PpMouseActivation.ppMouseClick].Action == PpActionType.ppActionHyperlink).Select(s => s.TextFrame.TextRange.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink)); }
        }
    }

    public class Hyperlinks : IEnumerable
    {
        readonly List<Hyperlink> m_links;

        internal Hyperlinks(IEnumerable<Hyperlink> links)
        {
            m_links = links.ToList();
        }

        public IEnumerator GetEnumerator() { return m_links.GetEnumerator(); }
    }

    public class Hyperlink
    {
        public string Address { get; set; }
        public string EmailSubject { get; set; }
        public string ScreenTip { get; set; }
        public string TextToDisplay { get; set; }
    }

    public class Shapes : IEnumerable
    {
        readonly Presentation m_pres;
        readonly List<Shape> m_shapes = new List<Shape>();

        internal Shapes(Presentation pres)
        {
            m_pres = pres;
        }

        public int Count { get { return m_shapes.Count; } }

        /// <summary>
        /// Only numeric indexes work here; a shape name, which PowerPoint accepts, throws
        /// FormatException.
        /// </summary>
        public Shape this[object Index] { get { return m_shapes[Convert.ToInt32(Index) - 1]; } }

        internal Shape Add(Shape shape)
        {
            m_shapes.Add(shape);
            m_pres.Changed();
            return shape;
        }

        public Shape AddPicture(string FileName, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width = -1, float Height = -1)
        {
            // Width, Height and LinkToFile are ignored; the picture's bytes are always embedded,
            // unlike PowerPoint.
            return Add(new Shape("picture", Left, Top) { Picture = File.ReadAllBytes(FileName), Name = Path.GetFileName(FileName) });
        }

        public Shape AddOLEObject(float Left = 0, float Top = 0, float Width = -1, float Height = -1, string ClassName = "", string FileName = "",
            MsoTriState DisplayAsIcon = MsoTriState.msoFalse, string IconFileName = "", int IconIndex = 0, string IconLabel = "", MsoTriState Link = MsoTriState.msoFalse)
        {
            OleObject obj = OleObject.Create(ClassName);
            // Size, FileName, icon and Link arguments are ignored. An unknown ClassName throws
            // ArgumentException, where PowerPoint raises a COM error.
            return Add(new Shape("ole", Left, Top) { Name = ClassName, OLEFormat = new OLEFormat(ClassName, obj) });
        }

        public Shape AddShape(MsoAutoShapeType Type, float Left, float Top, float Width, float Height)
        {
            // Type, Width and Height are ignored here; every shape is recorded as a rectangle.
            return Add(new Shape("rectangle", Left, Top) { Name = "Rectangle " + (m_shapes.Count + 1) });
        }

        public IEnumerator GetEnumerator() { return m_shapes.GetEnumerator(); }
    }

    public class Shape
    {
        readonly string m_strKind;

        internal Shape(string strKind, float fLeft, float fTop)
        {
            m_strKind = strKind;
            Left = fLeft;
            Top = fTop;
            TextFrame = new TextFrame();
        }

        public string Name { get; set; }
        public float Left { get; set; }
        public float Top { get; set; }
        public TextFrame TextFrame { get; private set; }
        public OLEFormat OLEFormat { get; internal set; }
        internal byte[] Picture { get; set; }

        internal string Describe()
        {
            return m_strKind + " " + Name + " at (" + Left + ", " + Top + ")" + (OLEFormat != null ? " " + ((OleObject)OLEFormat.Object).Save() : "");
        }

        internal string Save()
        {
            Hyperlink link = TextFrame.TextRange.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink;
            string strExtra = m_strKind == "picture" ? Convert.ToBase64String(Picture)
                : m_strKind == "ole" ? OLEFormat.ClassType + "\t" + ((OleObject)OLEFormat.Object).Save()
                : Uri.EscapeDataString(TextFrame.TextRange.Text ?? "") + "\t" + Uri.EscapeDataString(link.Address ?? "");
            return string.Join("\t", m_strKind, Uri.EscapeDataString(Name ?? ""), Left, Top, strExtra);
        }

        internal static Shape Load(string strLine)
        {
            string[] parts = strLine.Split('\t');
            Shape shape = new Shape(parts[0], float.Parse(parts[2]), float.Parse(parts[3])) { Name = Uri.UnescapeDataString(parts[1]) };
            if (parts[0] == "picture")
                shape.Picture = Convert.FromBase64String(parts[4]);
            else if (parts[0] == "ole")
            {
                OleObject obj = OleObject.Create(parts[4]);
                obj.Load(parts.Skip(5).Where(p => p.Length > 0));
                shape.OLEFormat = new OLEFormat(parts[4], obj);
            }
            else
            {
                shape.TextFrame.TextRange.Text = Uri.UnescapeDataString(parts[4]);
                string strAddress = Uri.UnescapeDataString(parts[5]);
                if (strAddress.Length > 0)
                {
                    ActionSetting click = shape.TextFrame.TextRange.ActionSettings[PpMouseActivation.ppMouseClick];
                    click.Action = PpActionType.ppActionHyperlink;
                    click.Hyperlink.Address = strAddress;
                }
            }
            return shape;
        }
    }

    public class OLEFormat
    {
        internal OLEFormat(string strProgID, object obj)
        {
            ClassType = strProgID;
            Object = obj;
        }

        public string ClassType { get; private set; }
        public object Object { get; private set; }
    }

    public class TextFrame
    {
        public TextRange TextRange { get; } = new TextRange();
    }

    public class TextRange
    {
        public string Text { get; set; }
        public ActionSettings ActionSettings { get; } = new ActionSettings();
    }

    public class ActionSettings
    {
        readonly ActionSetting m_click = new ActionSetting(), m_over = new ActionSetting();

        public ActionSetting this[PpMouseActivation Index] { get { return Index == PpMouseActivation.ppMouseClick ? m_click : m_over; } }
    }

    public class ActionSetting
    {
        public PpActionType Action { get; set; }
        public Hyperlink Hyperlink { get; } = new Hyperlink();
    }

    public class SlideShowSettings
    {
        readonly Presentation m_pres;

        internal SlideShowSettings(Presentation pres)
        {
            m_pres = pres;
        }

        public PpSlideShowType ShowType { get; set; }

        /// <summary>
        /// Starts the slide show in a window of its own; Escape ends it.
        /// </summary>
        public SlideShowWindow Run()
        {
            return new SlideShowWindow(m_pres, ShowType != PpSlideShowType.ppShowTypeWindow);
        }
    }

    public class SlideShowWindow
    {
        readonly Form m_form;

        internal SlideShowWindow(Presentation pres, bool bFullScreen)
        {
            ListBox slides = new ListBox { Dock = DockStyle.Fill };
            slides.Items.AddRange(pres.Describe().Cast<object>().ToArray());
            m_form = new Form { Text = "PowerPoint Slide Show - " + pres.Name, KeyPreview = true, Width = 640, Height = 480 };
            if (bFullScreen)
                m_form.WindowState = FormWindowState.Maximized;
            m_form.Controls.Add(slides);
            m_form.KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) End(); };
            m_form.FormClosed += (s, e) => pres.App.m_shows.Remove(this);
            pres.App.m_shows.Add(this);
            m_form.Show();
        }

        internal void End()
        {
            m_form.Close();
        }

        public void Activate()
        {
            m_form.Activate();
        }
    }
}
