/*
 * Fetches queued files one at a time on a single background thread that the static constructor
 * starts. Queue adds an entry under a lock and signals the thread. The thread dequeues under the
 * same lock and has m_fileClient fetch the file when it is missing locally or not reported as
 * latest, then raises OnComplate or OnFail with the name and url. An AutoResetEvent parks the
 * thread while the queue is empty. m_fileClient must be set before anything is queued, because the
 * thread uses it as soon as it dequeues an entry.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace ClothingSplice
{
    public static class FileQueue
    {
        private class FileQueueInfo
        {
            /// <summary>
            /// 文件名
            /// </summary>
            public string FileName { set; get; }
            /// <summary>
            /// 下载地址
            /// </summary>
            public string Url { get; set; }
            public bool IsFromImg { get; set; }
        }
        /// <summary>
        /// Handlers run on the download thread, not the UI thread. For the one-argument Queue
        /// overload, url arrives as null.
        /// </summary>
        public delegate void ComplateDelegate(string file, string url);
        public static event ComplateDelegate OnComplate;
        public delegate void FailDelegate(string file, string url);
        public static event FailDelegate OnFail;
        /// <summary>
        /// Created signaled, so the thread's first wait returns at once and the loop rechecks the
        /// queue.
        /// </summary>
        static AutoResetEvent autoEvent;
        private static Queue<FileQueueInfo> PendingFiles = new Queue<FileQueueInfo>();
        public static INSTALLLib.InstallCtl m_fileClient;
        static FileQueue()
        {
            autoEvent = new AutoResetEvent(true);
            Thread th = new Thread(DownloadFile);
            th.Name = "下载文件";
            th.IsBackground = true;
            th.Start();
        }

        private static void DownloadFile()
        {
            while (true)
            {
                FileQueueInfo finfo = null;
                // Only the dequeue is locked; the fetch runs outside the lock, so Queue callers
                // are not held up by a download.
                lock (PendingFiles)
                {
                    if (PendingFiles.Count > 0)
                        finfo = PendingFiles.Dequeue();
                }
                if (finfo != null)
                {
                    try
                    {
                        // ModelPath and the file name are joined directly, with no separator
                        // added.
                        string localFile = m_fileClient.ModelPath + finfo.FileName;
                        if (!File.Exists(localFile))
                        {
                            // IsFromImg chooses GetFile over GetModelFile; the one-argument Queue
                            // always leaves it false.
                            if (!finfo.IsFromImg)
                            {
                                m_fileClient.GetModelFile(finfo.FileName);
                            }
                            else
                            {
                                m_fileClient.GetFile(finfo.FileName);
                            }
                        }
                        else
                        {
                            FileInfo fi = new FileInfo(localFile);
                            // An existing file is kept only when the client reports it as latest
                            // for this byte length; otherwise it is fetched again.
                            if (!m_fileClient.IsWrlLastest(finfo.FileName, (int)fi.Length))
                            {
                                try
                                {
                                    if (!finfo.IsFromImg)
                                    {
                                        m_fileClient.GetModelFile(finfo.FileName);
                                    }
                                    else
                                    {
                                        m_fileClient.GetFile(finfo.FileName);
                                    }
                                    // A refreshed file reports its completion here only; the
                                    // check below is skipped.
                                    if (OnComplate != null)
                                        OnComplate(finfo.FileName, finfo.Url);//下载完成
                                    continue;
                                }
                                catch (Exception)
                                {
                                    if (OnFail != null)
                                        OnFail(finfo.FileName, finfo.Url);//下载失败
                                    continue;
                                }
                            }
                        }
                        // Reached after a first download or for a file already reported as latest.
                        // Completion fires only if the file now exists, so a fetch that leaves no
                        // file raises neither event.
                        if (File.Exists(localFile) && OnComplate != null)
                            OnComplate(finfo.FileName, finfo.Url);//下载完成
                    }
                    catch (Exception e1)
                    {
                        // Any other exception, including one thrown because m_fileClient is null,
                        // shows a message box from this background thread and then reports OnFail.
                        MessageBox.Show(e1.Message);
                        if (OnFail != null)
                            OnFail(finfo.FileName, finfo.Url);//下载失败
                        continue;
                    }
                }
                // Count is read without the lock. If Queue runs in between, its Set leaves the
                // event signaled, so WaitOne returns and the new entry is still picked up.
                if (PendingFiles.Count <= 0)
                {
                    autoEvent.WaitOne();//线程挂起
                }
            }

        }
        /// <summary>
        /// 将文件放入下载队列
        /// <param name="filename">文件名</param>
        /// <param name="url">下载提供位置</param>
        /// </summary>
        public static void Queue(string filename, string url, bool isFromImg)
        {
            // This overload drops entries whose url is null or empty; the one-argument overload
            // checks the file name instead.
            if (string.IsNullOrEmpty(url))
                return;
            lock (PendingFiles)
            {
                PendingFiles.Enqueue(new FileQueueInfo { Url = url, FileName = filename, IsFromImg = isFromImg });
                autoEvent.Set();//线程继续
            }
        }
        public static void Queue(string filename)
        {
            if (string.IsNullOrEmpty(filename))
                return;
            lock (PendingFiles)
            {
                PendingFiles.Enqueue(new FileQueueInfo { FileName = filename });
                autoEvent.Set();//线程继续
            }
        }
        /// <summary>
        /// Drops only the pending entries. The thread keeps running, a fetch already under way
        /// finishes, and later Queue calls resume downloading.
        /// </summary>
        public static void Pause()
        {
            lock (PendingFiles)
            {
                PendingFiles.Clear();
            }
        }

    }

}
