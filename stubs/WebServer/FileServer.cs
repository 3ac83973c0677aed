// Stand-in for the course platform's file server: on 127.0.0.1 and the port given it serves GET
// and HEAD of the files under one folder and stores PUT uploads there.
// Usage: WebServer.exe <port> <folder>
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace WebServer
{
    public class FileServer
    {
        readonly HttpListener m_listener = new HttpListener();
        readonly string m_strFolder;

        public FileServer(int nPort, string strFolder)
        {
            m_strFolder = Path.GetFullPath(strFolder);
            Directory.CreateDirectory(m_strFolder);
            m_listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", nPort));
        }

        public void Start()
        {
            m_listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            m_listener.Close();
        }

        void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("{0} {1}: {2}", context.Request.HttpMethod, context.Request.Url.AbsolutePath, ex.Message);
                }
                context.Response.Close();
            }
        }

        void Answer(HttpListenerContext context)
        {
            string strPath = Path.GetFullPath(Path.Combine(m_strFolder, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/')));
            HttpListenerResponse response = context.Response;
            if (!strPath.StartsWith(m_strFolder + Path.DirectorySeparatorChar))
            {
                response.StatusCode = 403;
                return;
            }
            switch (context.Request.HttpMethod)
            {
                case "GET":
                case "HEAD":
                    if (!File.Exists(strPath))
                    {
                        response.StatusCode = 404;
                        return;
                    }
                    byte[] data = File.ReadAllBytes(strPath);
                    response.ContentLength64 = data.Length;
                    if (context.Request.HttpMethod == "GET")
                    {
                        response.OutputStream.Write(data, 0, data.Length);
                    }
                    break;
                case "PUT":
                    Directory.CreateDirectory(Path.GetDirectoryName(strPath));
                    using (FileStream fs = File.Create(strPath))
                    {
                        context.Request.InputStream.CopyTo(fs);
                    }
                    response.StatusCode = 201;
                    break;
                default:
                    response.StatusCode = 405;
                    break;
            }
            Console.WriteLine("{0} {1} {2}", context.Request.HttpMethod, context.Request.Url.AbsolutePath, response.StatusCode);
        }

        static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: WebServer <port> <folder>");
                return;
            }
            FileServer server = new FileServer(int.Parse(args[0]), args[1]);
            server.Start();
            Console.WriteLine("serving {0} on http://127.0.0.1:{1}/", Path.GetFullPath(args[1]), args[0]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
