/*
 * Uploads queued files on one background worker thread through m_fileClient, an object reached
 * only by reflection. That object must expose a ModelPath string and an UploadFile method that
 * takes a full path. Queue appends under a lock on PendingFiles and signals autoEvent. The worker
 * drains the queue, builds each full path, calls UploadFile and raises OnComplate or OnFail on its
 * own thread. bUploading, set under the same lock as each dequeue, lets IsFinished count the item
 * in flight. While m_fileClient is null, items are dequeued and dropped with no event.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace WordEditor
{
    public static class UploadFileQueue
    {
        public delegate void ComplateDelegate(string file, string url);
        public delegate void FailDelegate(string url);
        public static event ComplateDelegate OnComplate;
        public static event FailDelegate OnFail;

        static AutoResetEvent autoEvent;

        class FileQueueInfo
        {
            public string FileName { get; set; }

            public string Url { get; set; }
        }

        static Queue<FileQueueInfo> PendingFiles = new Queue<FileQueueInfo>();

        // True while the worker uploads the item it took out of PendingFiles.
        static bool bUploading;

        static UploadFileQueue()
        {
            // Starting signaled lets the first pass run without a Queue call; later Set calls wake
            // the worker when it is idle.
            autoEvent = new AutoResetEvent(true);
            Thread thread = new Thread(UploadFile);
            thread.Name = "上传文件";
            thread.IsBackground = true;
            thread.Start();
        }

        private static void UploadFile()
        {
            while (true)
            {
                FileQueueInfo item = null;
                lock (PendingFiles)
                {
                    if (PendingFiles.Count > 0) item = PendingFiles.Dequeue();
                    bUploading = item != null;
                }
                if (item != null)
                {
                    try
                    {
                        if (m_fileClient != null)
                        {
                            // GetProperty swallows lookup failures and returns null, in which case
                            // the path below is just FileName.
                            string path = GetProperty(m_fileClient, "ModelPath") as string;
                            // Plain concatenation with no separator inserted: ModelPath C:\models\
                            // and FileName a.doc give C:\models\a.doc, so ModelPath must end with
                            // its own separator.
                            string str = path + item.FileName;
                            if (System.IO.File.Exists(str))
                            {
                                // Exceptions thrown by the client reach the catch below.
                                RunMethod(m_fileClient, "UploadFile", str);
                            }
                            else
                            {
                                // MessageBox.Show runs on the worker thread and blocks it, and
                                // with it the whole queue, until the user closes the box.
                                MessageBox.Show(item.FileName + "不存在");
                                if (OnFail != null) OnFail(item.Url);
                                // continue skips the flag reset below; the next pass recomputes
                                // the flag from the queue.
                                continue;
                            }
                            if (OnComplate != null) OnComplate(item.FileName, item.Url);
                        }

                    }
                    catch (Exception)
                    {
                        if (OnFail != null) OnFail(item.Url);
                        continue;
                    }
                }
                lock (PendingFiles) bUploading = false;
                // Sleeps only once the queue is empty. An Enqueue after this check has already set
                // the event, so WaitOne returns.
                if (PendingFiles.Count <= 0) autoEvent.WaitOne();
            }
        }

        public static void Queue(string filename, string url)
        {
            // Null or empty URLs are accepted here, because the upload uses only FileName and Url
            // is just handed back in the events.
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
        /// Returns true only when nothing is queued and the worker holds no item, so callers can
        /// poll it to wait for all uploads.
        /// </summary>
        public static bool IsFinished()
        {
            lock (PendingFiles)
            {
                if (PendingFiles.Count > 0 || bUploading)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Returns null when obj is null; what the invoked member throws reaches the caller.
        /// </summary>
        private static object RunMethod(object obj, string method, params object[] args)
        {
            try
            {
                if (obj != null)
                    return obj.GetType().InvokeMember(method, System.Reflection.BindingFlags.InvokeMethod, null, obj, args);
            }
            catch (Exception)
            {
                obj = null;
                throw;
            }
            return null;
        }

        /// <summary>
        /// GetField together with GetProperty lets the name match either a field or a property; any
        /// failure, such as a missing member, yields null.
        /// </summary>
        private static object GetProperty(object obj, string name)
        {
            try
            {
                if (obj != null)
                    return obj.GetType().InvokeMember(name, System.Reflection.BindingFlags.GetField | System.Reflection.BindingFlags.GetProperty, null, obj, null);
            }
            catch (Exception)
            {

            }
            return null;
        }

        /// <summary>
        /// Failures are swallowed, so a missing member or a wrong argument type leaves the object
        /// unchanged without notice.
        /// </summary>
        private static void SetProperty(object obj, string name, params object[] args)
        {
            try
            {
                if (obj != null)
                    obj.GetType().InvokeMember(name, System.Reflection.BindingFlags.SetProperty, null, obj, args);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Read by the worker on each pass, so a client assigned later applies to items dequeued
        /// after the assignment.
        /// </summary>
        public static object m_fileClient = null;
    }
}
