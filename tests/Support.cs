/*
 * Provides shared helpers for the UI tests: a local HTTP file server on a free port, and Ui. Ui
 * runs control calls on the test thread while a timer answers the modal boxes they open; it also
 * pumps messages, polls conditions and reaches private members by reflection. Parallel runs are
 * off for the assembly because tests share open forms, static download events, named shared memory
 * and files in the working directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The file server stand-in on a free port of 127.0.0.1, serving a new temporary folder.
    /// </summary>
    public sealed class Server : IDisposable
    {
        public readonly int Port;
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "srv_" + Guid.NewGuid().ToString("N"));
        readonly WebServer.FileServer m_server;

        public Server()
        {
            // Binding to port 0 lets the system pick a free port; the listener is then stopped so
            // the file server can bind that port itself.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            m_server = new WebServer.FileServer(Port, Folder);
            m_server.Start();
        }

        public string Put(string strName, byte[] data)
        {
            string strPath = Path.Combine(Folder, strName);
            // Creates any subfolders in the name before writing, then returns the full path.
            Directory.CreateDirectory(Path.GetDirectoryName(strPath));
            File.WriteAllBytes(strPath, data);
            return strPath;
        }

        public static byte[] Png(int nWidth, int nHeight)
        {
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(nWidth, nHeight))
            using (MemoryStream ms = new MemoryStream())
            {
                // Fills the bitmap with one colour so the PNG is a valid picture for the insert
                // tests.
                System.Drawing.Graphics.FromImage(bmp).Clear(System.Drawing.Color.Orange);
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                return ms.ToArray();
            }
        }

        public void Dispose()
        {
            m_server.Stop();
        }
    }

    /// <summary>
    /// Runs UI code of the test thread while answering the modal windows it opens (message boxes,
    /// dialogs): each new modal form is handed to answer, which closes it; their texts are kept.
    /// </summary>
    public static class Ui
    {
        public static List<string> Run(Action action, Action<Form> answer = null)
        {
            List<string> texts = new List<string>();
            // Forms already open before the action count as seen, so only boxes opened by the
            // action are answered.
            HashSet<Form> seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            // A Windows Forms timer ticks through the message loop, which a modal box runs itself,
            // so ticks fire while the action is blocked in ShowDialog.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                // The forms are copied to a list because answering closes forms and changes
                // OpenForms during the loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (form.Modal && seen.Add(form))
                    {
                        texts.Add(Text(form));
                        (answer ?? (f => f.Close()))(form);
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // Stopped in finally, so a failing action leaves no timer answering boxes in later
                // tests.
                timer.Stop();
                timer.Dispose();
            }
            return texts;
        }

        /// <summary>
        /// A message box's message, or else the form's caption.
        /// </summary>
        static string Text(Form form)
        {
            // The field is looked up on the form's own type; a form without it is not a message
            // box.
            FieldInfo field = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return field != null ? (string)field.GetValue(form) : form.Text;
        }

        /// <summary>
        /// Answers Mono's save dialog with a file name.
        /// </summary>
        public static Action<Form> SaveAs(string strPath)
        {
            return form =>
            {
                if (form.Text != "Save As")
                {
                    form.Close();
                    return;
                }
                // The editable combo box of exactly type ComboBox is taken as the file name box;
                // subclasses and drop-down lists are passed over.
                form.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox)).Text = strPath;
                form.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
            };
        }

        public static void Pump(int nMilliseconds = 100)
        {
            // Runs DoEvents at least once, even for zero milliseconds.
            DateTime end = DateTime.Now.AddMilliseconds(nMilliseconds);
            do
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            } while (DateTime.Now < end);
        }

        /// <summary>
        /// Pumps messages until done says so, for up to 5 seconds; returns what done says last.
        /// </summary>
        public static bool Wait(Func<bool> done)
        {
            // 100 rounds of Pump(50) make up the five seconds.
            for (int i = 0; i < 100 && !done(); i++)
            {
                Pump(50);
            }
            return done();
        }

        public static T Field<T>(object obj, string strName)
        {
            // Includes static and private fields; a missing name makes GetField return null and
            // this call throw.
            return (T)obj.GetType().GetField(strName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).GetValue(obj);
        }

        public static object Call(object obj, string strName, params object[] args)
        {
            return obj.GetType().GetMethod(strName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(obj, args);
        }
    }
}
