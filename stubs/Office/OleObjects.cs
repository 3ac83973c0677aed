// Stand-ins for the OLE controls that documents embed: Windows Media Player (WMPlayer.OCX.7),
// the Flash player (ShockwaveFlash.ShockwaveFlash) and the course's 3D model viewer
// (ModelShower.ShowModelCtrl.1). Plain holders of the properties the parts set and read; they
// play and render nothing. A document file keeps their properties as Name=Value pairs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace OleControls
{
    public abstract class OleObject
    {
        static readonly Dictionary<string, Type> ProgIds = new Dictionary<string, Type>
        {
            { "WMPlayer.OCX.7", typeof(WMPLib.WindowsMediaPlayer) },
            { "ShockwaveFlash.ShockwaveFlash", typeof(ShockwaveFlashObjects.ShockwaveFlash) },
            { "ModelShower.ShowModelCtrl.1", typeof(ModelShower.ShowModelCtrl) },
        };

        /// <summary>
        /// The object of the class a ProgID names; an unknown ProgID throws, as the class is not
        /// registered.
        /// </summary>
        public static OleObject Create(string strProgId)
        {
            Type type;
            if (!ProgIds.TryGetValue(strProgId, out type))
                throw new ArgumentException("Class not registered: " + strProgId);
            return (OleObject)Activator.CreateInstance(type);
        }

        /// <summary>
        /// The properties as Name=Value pairs separated by tabs, for the document file.
        /// </summary>
        public string Save()
        {
            return string.Join("\t", GetType().GetProperties().Where(p => p.CanWrite && p.GetValue(this, null) != null)
                .Select(p => p.Name + "=" + Uri.EscapeDataString(Convert.ToString(p.GetValue(this, null)))));
        }

        public void Load(IEnumerable<string> pairs)
        {
            foreach (string pair in pairs)
            {
                int i = pair.IndexOf('=');
                PropertyInfo p = GetType().GetProperty(pair.Substring(0, i));
                if (p != null && p.CanWrite)
                    p.SetValue(this, Convert.ChangeType(Uri.UnescapeDataString(pair.Substring(i + 1)), p.PropertyType), null);
            }
        }
    }
}

namespace WMPLib
{
    public class WindowsMediaPlayer : OleControls.OleObject
    {
        public bool Enabled { get; set; }
        public string URL { get; set; }

        /// <summary>
        /// COM dispatch names are not case-sensitive: Url is URL.
        /// </summary>
        public string Url { get { return URL; } set { URL = value; } }
    }
}

namespace ShockwaveFlashObjects
{
    public class ShockwaveFlash : OleControls.OleObject
    {
        public bool EmbedMovie { get; set; }
        public bool Playing { get; set; }
        public string Movie { get; set; }
        public string Scale { get; set; }
        public int ScaleMode { get; set; }
    }
}

namespace ModelShower
{
    public class ShowModelCtrl : OleControls.OleObject
    {
        public bool Visible { get; set; }
        public string ModelFile { get; set; }
        public string BaseUrl { get; set; }
        public char LanguageVersion { get; set; }

        /// <summary>
        /// The viewer renders the model to an image beside it; the stand-in renders nothing.
        /// </summary>
        public void ExportImage(string strModelFile, string strLocalPath)
        {
        }
    }
}
