// Stand-in for the course platform's file client, the ActiveX class INSTALLLib.InstallCtl: a small
// working replacement with only the members the parts call. It moves files over plain HTTP at
// http://WebServer:WebPort/WebRoot/name and keeps them in a local cache folder, ModelPath.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;

namespace INSTALLLib
{
    public class InstallCtl
    {
        public string WebServer { get; set; }
        public string WebRoot { get; set; }
        public int WebPort { get; set; }

        /// <summary>
        /// The local cache folder, one per server address and root; it ends with a separator.
        /// </summary>
        public string ModelPath
        {
            get
            {
                string strName = string.Format("{0}_{1}_{2}", WebServer, WebPort, WebRoot);
                foreach (char c in Path.GetInvalidFileNameChars())
                {
                    strName = strName.Replace(c, '_');
                }
                string strPath = Path.Combine(Path.GetTempPath(), "INSTALLLib", strName.Replace('\\', '_')) + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(strPath);
                return strPath;
            }
        }

        string Url(string strName)
        {
            string strRoot = (WebRoot ?? "").Trim('/');
            return string.Format("http://{0}:{1}/{2}{3}", WebServer, WebPort, strRoot.Length > 0 ? strRoot + "/" : "", Uri.EscapeDataString(strName));
        }

        /// <summary>
        /// Downloads the server's copy into ModelPath; when the server has none, no file is left.
        /// </summary>
        public void GetFile(string strName)
        {
            string strLocal = ModelPath + strName;
            try
            {
                using (WebClient client = new WebClient())
                {
                    byte[] data = client.DownloadData(Url(strName));
                    Directory.CreateDirectory(Path.GetDirectoryName(strLocal));
                    File.WriteAllBytes(strLocal, data);
                }
            }
            catch (WebException)
            {
            }
        }

        public void GetModelFile(string strName)
        {
            GetFile(strName);
        }

        /// <summary>
        /// True when the server's copy has the given size.
        /// </summary>
        public bool IsWrlLastest(string strName, int nSize)
        {
            try
            {
                WebRequest request = WebRequest.Create(Url(strName));
                request.Method = "HEAD";
                using (WebResponse response = request.GetResponse())
                {
                    return response.ContentLength == nSize;
                }
            }
            catch (WebException)
            {
                return false;
            }
        }

        /// <summary>
        /// Sends the file to the server under its own file name (after the last \ or /).
        /// </summary>
        public void UploadFile(string strPath)
        {
            string strName = strPath.Substring(strPath.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            using (WebClient client = new WebClient())
            {
                client.UploadData(Url(strName), "PUT", File.ReadAllBytes(strPath));
            }
        }

        /// <summary>
        /// A value the server keeps for a file; kind 1 is the MD5 of the server's copy (hex), empty
        /// when the server has none.
        /// </summary>
        public string GetValueString(string strName, int nKind)
        {
            if (nKind != 1)
            {
                return "";
            }
            try
            {
                using (WebClient client = new WebClient())
                using (MD5 md5 = MD5.Create())
                {
                    return BitConverter.ToString(md5.ComputeHash(client.DownloadData(Url(strName)))).Replace("-", "").ToLower();
                }
            }
            catch (WebException)
            {
                return "";
            }
        }
    }
}
