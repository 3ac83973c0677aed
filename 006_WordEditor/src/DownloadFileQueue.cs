/*
 * Copies files named by URL to local paths on one background worker thread, in the order they were
 * queued. Queue adds an item under a lock on PendingFiles and signals autoEvent. The worker,
 * started by the static constructor on first use of the class, drains the queue. It fetches http
 * URLs with WebClient or copies file URIs, and raises OnComplate or OnFail from its own thread.
 * bDownloading is set under the same lock, so IsFinished can report an item that has left the
 * queue but is not yet done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace WordEditor
{
    public static class DownloadFileQueue
    {
        public delegate void ComplateDelegate(string file, string url);
        public delegate void FailDelegate(string url);
        public static event ComplateDelegate OnComplate;
        public static event FailDelegate OnFail;

        /// <summary>
        /// Created signaled, so the worker's first WaitOne returns at once. Because it is
        /// auto-reset, several Set calls made while the worker is busy collapse into one wake-up.
        /// That is enough, because the worker empties the queue before it waits.
        /// </summary>
        static AutoResetEvent autoEvent;

        class FileQueueInfo
        {
            public string FileName { get; set; }

            public string Url { get; set; }
        }

        static Queue<FileQueueInfo> PendingFiles = new Queue<FileQueueInfo>();

        // True while the worker fetches the item it took out of PendingFiles.
        static bool bDownloading;

        static DownloadFileQueue()
        {
            autoEvent = new AutoResetEvent(true);
            Thread thread = new Thread(DownloadFile);
            thread.Name = "下载文件";
            // A background thread does not keep the process alive, so pending downloads are
            // dropped at exit.
            thread.IsBackground = true;
            thread.Start();
        }

        private static void DownloadFile()
        {
            while (true)
            {
                FileQueueInfo item = null;
                // Dequeue and the flag change happen in one lock, so IsFinished never sees an
                // empty queue with the flag still false while an item is held.
                lock (PendingFiles)
                {
                    if (PendingFiles.Count > 0) item = PendingFiles.Dequeue();
                    bDownloading = item != null;
                }
                if (item != null)
                {
                    try
                    {
                        // A plain local path such as C:\a.doc also parses as a file-scheme Uri.
                        Uri uri = new Uri(item.Url);
                        // Schemes other than http and file fall through both branches and raise
                        // neither event.
                        if ("http".Equals(uri.Scheme, StringComparison.CurrentCultureIgnoreCase))
                        {
                            using WebClient myWebClient = new WebClient();


                            // DownloadData loads the whole response into memory before the
                            // 1024-byte loop writes it to disk; FileMode.Create overwrites an
                            // existing target.
                            using (MemoryStream stream = new MemoryStream(myWebClient.DownloadData(uri)))
                            {
                                byte[] bytes = new byte[1024];
                                using FileStream filestream = new FileStream(item.FileName, FileMode.Create);
                                int count = 0;
                                do
                                {
                                    count = stream.Read(bytes, 0, bytes.Length);
                                    if (count > 0) filestream.Write(bytes, 0, count);
                                } while (count > 0);
                                filestream.Close();
                                if (OnComplate != null) OnComplate(item.FileName, item.Url);
                            }
                        }
                        else if ("file".Equals(uri.Scheme, StringComparison.CurrentCultureIgnoreCase))
                        {
                            // When source and target are the same string or the source file is
                            // missing, nothing is copied but OnComplate still fires.
                            if (item.Url != item.FileName && System.IO.File.Exists(item.Url))
                            {
                                System.IO.File.Copy(item.Url, item.FileName, true);
                                if (OnComplate != null) OnComplate(item.FileName, item.Url);
                            }
                            else
                            {
                                if (OnComplate != null) OnComplate(item.FileName, item.Url);
                            }
                        }

                    }
                    catch (Exception)
                    {
                        if (OnFail != null) OnFail(item.Url);
                        // This skips the flag reset below; the next pass sets the flag again from
                        // the queue state.
                        continue;
                    }
                }
                lock (PendingFiles) bDownloading = false;
                // Waits only when nothing is left. An item queued after this check has already
                // called Set, so WaitOne returns at once.
                if (PendingFiles.Count <= 0) autoEvent.WaitOne();
            }
        }

        public static void Queue(string filename, string url)
        {
            // Null or empty URLs are dropped without raising any event.
            if (string.IsNullOrEmpty(url))
                return;
            lock (PendingFiles)
            {
                PendingFiles.Enqueue(new FileQueueInfo
                {
                    Url = url,
                    FileName = filename
                });
                autoEvent.Set();
            }
        }

        /// <summary>
        /// The item being transferred is already out of the queue; bDownloading covers it.
        /// </summary>
        public static bool IsFinished()
        {
            lock (PendingFiles)
            {
                if (PendingFiles.Count > 0 || bDownloading)
                    return false;
                return true;
            }
        }

        public static object m_fileClient = null;
    }
}
