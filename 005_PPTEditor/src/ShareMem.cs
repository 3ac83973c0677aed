/*
 * Keeps a named shared-memory region that other processes can open under the same name, used as an
 * append-only message store. The first 50 bytes hold a UTF-16 header "length/0count", and records
 * follow it back to back. Init creates or opens the mapping and three named semaphores, then Write
 * appends, Read copies all records out and Clear empties the region. ReadCSV and WriteCSV move
 * records between Messages.csv and the region, with each line stored as UTF-16 text ending in
 * "/0". ReadMemInfo and WriteMemInfo instead store a brace-delimited key list at the start of the
 * same region.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;

namespace PPTEditor
{
    public class ShareMem
    {

        /// <summary>
        /// Win32 error code that CreateFileMapping reports when a mapping with the requested name
        /// already exists; Init then reopens that mapping.
        /// </summary>
        private const int ERROR_ALREADY_EXISTS = 183;
        private const int FILE_MAP_COPY = 0x0001;
        private const int FILE_MAP_WRITE = 0x0002;
        private const int FILE_MAP_READ = 0x0004;
        private const int FILE_MAP_ALL_ACCESS = FILE_MAP_WRITE | FILE_MAP_READ;

        private const int PAGE_READONLY = 0x02;
        private const int PAGE_READWRITE = 0x04;
        private const int PAGE_WRITECOPY = 0x08;
        private const int PAGE_EXECUTE = 0x10;
        private const int PAGE_EXECUTE_READ = 0x20;
        private const int PAGE_EXECUTE_READWRITE = 0x40;

        private const int SEC_COMMIT = 0x8000000;
        private const int SEC_IMAGE = 0x1000000;
        private const int SEC_NOCACHE = 0x10000000;
        private const int SEC_RESERVE = 0x4000000;
        /// <summary>
        /// Passed as the file handle to CreateFileMapping so the mapping is backed by the system
        /// paging file rather than a disk file.
        /// </summary>
        private const int INVALID_HANDLE_VALUE = -1;

   
    /// <summary>
    /// Byte size of the header at the start of the region; 50 bytes hold 25 UTF-16 characters of
    /// "length/0count" text, and records start at this offset.
    /// </summary>
    private const int infoSize = 50;


    [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(
            IntPtr hWnd,      // handle to destination window
            int Msg,          // message
            int wParam,       // first message parameter
            IntPtr lParam     // second message parameter
            );

        [DllImport("Kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr CreateFileMapping(
         int hFile,               // handle to file
         IntPtr lpAttributes,     // security
         uint flProtect,          // protection
         uint dwMaxSizeHi,        // high-order 32 bits of object size
         uint dwMaxSizeLow,       // low-order 32 bits of object size
         string lpName            // object name
         );

        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr OpenFileMapping(
         int dwDesiredAccess,  // access
         [MarshalAs(UnmanagedType.Bool)]
         Boolean bInheritHandle,  // inherit flag
         string lpName            // object name
         );

        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr MapViewOfFile(
         IntPtr hFileMapping,  // handle to file-mapping object
         uint dwDesiredAccess, // access
         uint dwFileOffsetHigh,
         uint dwFileOffsetLow,
         uint dwNumberOfBytesToMap
         );

        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool UnmapViewOfFile(
         IntPtr pvBaseAddress  // object to unmap
         );
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool CloseHandle(IntPtr handle);

        [DllImport("kernel32")]
        public static extern int GetLastError();


        /// <summary>
        /// Handle of the file-mapping object, released in Close together with the view.
        /// </summary>
        IntPtr m_hSharedMemoryFile = IntPtr.Zero;
        /// <summary>
        /// Base of the mapped view, with the header at offset 0. m_pwDataRead is set once in Init
        /// to infoSize past it, and m_pwDataWrite is moved to the current end of the data on each
        /// Write.
        /// </summary>
        IntPtr m_pwData = IntPtr.Zero;
        IntPtr m_pwDataWrite = IntPtr.Zero;
        IntPtr m_pwDataRead = IntPtr.Zero;


         
        /// <summary>
        /// m_bInit gates every access to the view and lets Close release resources only once per
        /// successful Init.
        /// </summary>
        bool m_bAlreadyExist = false;
        bool m_bInit = false;
        /// <summary>
        /// m_length and m_count cache the header values; methods refresh them from the region with
        /// ReadLengthAndCount before relying on them.
        /// </summary>
        int m_MemSize = 0;
        int m_length = 0;
        int m_count = 0;
        /// <summary>
        /// Named semaphores shared by every user of the same region name: semWrite serializes whole
        /// appends and semWriteLength serializes header updates.
        /// </summary>
        Semaphore semRead;
        Semaphore semWrite;
        Semaphore semWriteLength;
        /// <summary>
        /// Relative path, resolved against the process's current working directory.
        /// </summary>
        string m_pathMSGCSV = "Messages.csv";
        public ShareMem()
        {
            
            
        }
        

        /// <summary>
        /// Releases the view and handle if Close was not called; Close's m_bInit check turns a
        /// second call into a no-op.
        /// </summary>
        ~ShareMem()
        {
            Close();


        }
        /// <summary>
        /// init share memory  there will be two parts in share memory
        /// the first part is for infomation such share memory length and data count.
        /// the seconde part is the data
        /// </summary>
        /// <returns>0 - success, 1 - file name is empty, 2 - create file failed, 3 - configure the point failed</returns>
        public int Init(string strName, int lngSize)
        {
            // Zero, negative or oversized requests all fall back to the maximum, e.g. Init(name,
            // 0) maps 8,388,608 bytes.
            if (lngSize<=0 || lngSize>8*1024*1024) //默认最大为8M
            {
                lngSize=8*1024*1024;
            }
            this.m_MemSize = lngSize;

            // 创建或打开共享内存
            // 如果存在，直接打开
            if (strName.Length > 0)
            {
                // Creates a page-file-backed read/write mapping; if the name is taken, Windows
                // still returns a handle to the existing object and sets ERROR_ALREADY_EXISTS.
                this.m_hSharedMemoryFile = ShareMem.CreateFileMapping(
                INVALID_HANDLE_VALUE,
                IntPtr.Zero,
                (uint)PAGE_READWRITE,
                0,
                (uint)lngSize,
                strName);
            }
            else
            {
                return 1;
            }

            // The existing mapping is reopened through OpenFileMapping with read/write access,
            // replacing the handle just returned.
            if (Marshal.GetLastWin32Error() == ERROR_ALREADY_EXISTS)
            {
                m_bAlreadyExist = true;
                ShareMem.CloseHandle(this.m_hSharedMemoryFile);
                this.m_hSharedMemoryFile = ShareMem.OpenFileMapping(FILE_MAP_ALL_ACCESS, false, strName);
            }


            // A zero handle here covers both a failed create and a failed reopen.
            if (m_hSharedMemoryFile == IntPtr.Zero)
            {
                m_bAlreadyExist = false;
                m_bInit = false;
                return 2;
            }

            if (Marshal.GetLastWin32Error() == ERROR_ALREADY_EXISTS)
            {
                m_bAlreadyExist = true;
            }
            else
            {
                m_bAlreadyExist = false;
                
            }

            // 将共享内存映射到指针
            m_pwData = ShareMem.MapViewOfFile(m_hSharedMemoryFile,
            FILE_MAP_ALL_ACCESS,
                0, 0, (uint)lngSize);
            // Writes start at offset 0 until the first Write moves the pointer, while reads start
            // just after the 50-byte header.
            this.m_pwDataWrite = this.m_pwData;
            this.m_pwDataRead = IntPtr.Add(this.m_pwData, infoSize);

            if (m_pwData == IntPtr.Zero)
            {
                m_bInit = false;
                CloseHandle(m_hSharedMemoryFile);
                return 3;
            }
            else
            {
                m_bInit = true;
            }

            // Semaphores must exist before the header write below, because WriteLengthAndCount
            // waits on semWriteLength.
            this.SetSemaphore(strName);

            // Only the process that created the mapping writes the empty header "0/00"; one that
            // opened an existing mapping keeps its records.
            if (!m_bAlreadyExist)
            { 
                WriteLengthAndCount(0,0);
            }

            return 0;
        }

        /// <summary>
        /// close sharememory
        /// </summary>
        public void Close()
        {
            if (this.m_bInit)
            {
                UnmapViewOfFile(this.m_pwData);
                ShareMem.CloseHandle(this.m_hSharedMemoryFile);
                this.m_bInit = false;
            }
        
        }

        /// <summary>
        /// All users of one region name share the three semaphores. If opening any of them fails,
        /// the catch creates all three: semWrite and semWriteLength start free (count 1 of 1) and
        /// semRead starts taken. The method always returns true.
        /// </summary>
        public bool SetSemaphore(string semapName)
        {
            try
            {
                semRead = Semaphore.OpenExisting("ReadShareMemory" + semapName);
                semWrite = Semaphore.OpenExisting("WriteShareMemory" + semapName);
                semWriteLength = Semaphore.OpenExisting("WriteLengthShareMemory" + semapName);            
            }
            catch (System.Exception)
            {
                semRead = new Semaphore(0, 1, "ReadShareMemory" + semapName);
                semWrite = new Semaphore(1, 1, "WriteShareMemory" + semapName);
                semWriteLength = new Semaphore(1, 1, "WriteLengthShareMemory" + semapName);
            }


            return true;
        }

        /// <summary>
        /// read data length and data count from  share memory
        /// </summary>
        /// <returns>0 - success, 1 - not init, 2 - too long data</returns>
        public int ReadLengthAndCount()
        {
            byte[] bytInfo = new byte[infoSize];
            // Fires only when the mapped size is below the 50-byte header.
            if (infoSize > m_MemSize)
            {
                return 2;
            }
            if (m_bInit)
            {
                Marshal.Copy(m_pwData, bytInfo, 0, infoSize);
            }
            else
            {
                return 1;
            }
 
            // Decodes the whole 50-byte header and parses the first two pieces split on "/0"; for
            // example, "120/03" gives length 120 and count 3. Text that does not parse makes
            // Convert.ToInt32 throw, and nothing here catches it.
            String strInfo = Encoding.Unicode.GetString(bytInfo);
           
            String[] strInfoArray = Regex.Split(strInfo, "/0");
            m_length = Convert.ToInt32(strInfoArray[0]);
            m_count = Convert.ToInt32(strInfoArray[1]);
            

            return 0;
        }

        /// <summary>
        /// write data length and data count to share memory
        /// </summary>
        /// <returns>0 - success, 1 - not init, 2 - too long data</returns>
        public int WriteLengthAndCount(int length, int count)
        {
            // semWriteLength is held for the whole update and released on every return path, so
            // two header writes cannot interleave.
            this.semWriteLength.WaitOne();

            if (infoSize > m_MemSize)
            {
                this.semWriteLength.Release();
                return 2;
            }

            // For length 120 and count 3 this builds "120/03", 12 bytes in UTF-16, and only those
            // bytes are copied to offset 0.
            String writeString = Convert.ToString(length) + "/0" + Convert.ToString(count);
            byte[] bytInfo = Encoding.Unicode.GetBytes(writeString);
            

            if (m_bInit)
            {
                Marshal.Copy(bytInfo, 0, m_pwData, bytInfo.Length);
            }
            else
            {
                this.semWriteLength.Release();
                return 1;
            }

            this.semWriteLength.Release();

            return 0;
        }
        /// <summary>
        /// read data from the share memory
        /// </summary>
        /// <returns>0 - success, 1 - not init, 2 - too long data</returns>
        public int  Read(ref byte[] bytData)
        {
            // Refreshes m_length from the header, then copies that many bytes from just after the
            // header; bytData must be at least m_length long or Marshal.Copy throws.
            ReadLengthAndCount();

            int lngSize = m_length;
            // A stored length outside 0..m_MemSize-50 copies nothing and returns 2.
            if (lngSize < 0 || lngSize > m_MemSize - infoSize)
            {
                return 2;
            }
            if (m_bInit)
            {
                Marshal.Copy(this.m_pwDataRead, bytData, 0, lngSize);
            }
            else
            {
                return 1;
            }
            return 0;
 
        }

        /// <summary>
        /// write data to the share memory
        /// </summary>
        /// <returns>0 - success,1 - not init, 2 - too long data</returns>
        public int Write(byte[] bytData, int lngSize)
        {
            // semWrite is held from reading the header until it is written back, so two appenders
            // cannot claim the same end offset.
            this.semWrite.WaitOne();
            ReadLengthAndCount(  );
            // Rejects a stored length that is out of range or a record larger than the space left.
            // With m_MemSize 1000 and m_length 900, only 1000-50-900 = 50 bytes remain, so a
            // 60-byte record is refused and the message shows 960>1000.
            if (m_length < 0 || m_length > m_MemSize - infoSize || lngSize > m_MemSize - infoSize - m_length)
            {
                MessageBox.Show("Share memory is full. " + (m_length + lngSize) + ">" + m_MemSize);

                this.semWrite.Release();
                return 2;
            }

            
            if (m_bInit)
            {
                // Appends at the header size plus the current length: with m_length 30, a 20-byte
                // record goes to offsets 80..99 and the header becomes length 50 with the count
                // one higher.
                this.m_pwDataWrite = IntPtr.Add(this.m_pwData, m_length + infoSize);
                Marshal.Copy(bytData, 0, m_pwDataWrite, lngSize);
                

                m_length = m_length + lngSize;
                m_count++;
            }
            else
            {
                this.semWrite.Release();
                return 1;
            }

            // WriteLengthAndCount takes semWriteLength while semWrite is still held, so the lock
            // order is semWrite, then semWriteLength.
            this.WriteLengthAndCount(m_length, m_count);

            this.semWrite.Release();
            return 0;
        }

        /// <summary>
        /// Both getters re-read the header first, so they report what any process last wrote rather
        /// than this instance's cache.
        /// </summary>
        public int GetLength()
        {
            ReadLengthAndCount();
            return m_length;
        }

        public int GetCount()
        {
            ReadLengthAndCount();
            return m_count;
        }


        /// <summary>
        /// read messages from csv file to the share memory
        /// </summary>
        /// <returns>0 - success, 1 - fail</returns>
        public int ReadCSV()
        {


            try
            {
                // A missing file is created empty, so a first run reads no lines and returns 0.
                if (!File.Exists(this.m_pathMSGCSV))
                {
                    File.CreateText(this.m_pathMSGCSV).Close();
                }
                StreamReader r = File.OpenText( this.m_pathMSGCSV);
                while (!r.EndOfStream)
                {
                    String strLine = r.ReadLine();
                    if (!String.IsNullOrEmpty(strLine))

                    {
                        // Each non-empty line becomes one record ending in "/0", the separator
                        // WriteCSV splits on. A line that does not fit is reported by Write, and
                        // the loop goes on with the next line.
                        strLine += "/0";

                        byte[] bytData = Encoding.Unicode.GetBytes(strLine);
                        Write( bytData, bytData.Length);
                    }
                }
                r.Close();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("Error:ReadCSV()" + ex);
                return 1;
            }

            

           

            return 0;
        }


        /// <summary>
        /// write messageds to csv file
        /// </summary>
        /// <returns>0 - success, 1 - fail</returns>
        public int WriteCSV()
        {
            StreamWriter w;
            try
            {
                // Appends to the file and leaves the region unchanged, so a second call without
                // Clear writes the same records again.
                w = File.AppendText(this.m_pathMSGCSV);

                this.ReadLengthAndCount();
                           

                // The buffer is sized from the freshly read header; Read reads the header again
                // before it copies.
                byte[] bytData = new byte[m_length];
                this.Read( ref bytData );

                String strData = Encoding.Unicode.GetString(bytData);
                
                // Splitting on "/0" gives one piece per record plus an empty piece after the last
                // separator; the IsNullOrEmpty check drops that piece and any empty record.
                string[] strArray = Regex.Split(strData, "/0");
                
                foreach (string item in strArray)
                {
                    if (!String.IsNullOrEmpty(item))
                    {
                        w.WriteLine(item);
                    }

                }

                w.Flush();
                w.Close();



            }
            catch (System.Exception)
            {
                MessageBox.Show("Error:WriteCSV()");
                return 1;
            }



            return 0;
        }

        /// <summary>
        /// Returns 2 without clearing when the stored length is out of range, as Read does; when
        /// the instance is not initialized, it changes nothing and returns 0.
        /// </summary>
        public int Clear() 
        {
            ReadLengthAndCount();

        
       
            if (m_length < 0 || m_length > m_MemSize - infoSize)
            {
                return 2;
            }
            if (m_bInit)
            {
                // The header becomes UTF-16 spaces (0x20 0x00) and the data bytes become zero. The
                // header is then rewritten as "0/00".
                byte[] bytZero = new byte[infoSize + m_length];
                for (int i = 0; i < infoSize; i += 2)
                {
                    bytZero[i] = 0X20;
                }
                Marshal.Copy(bytZero, 0, m_pwData, infoSize + m_length);
                this.m_pwDataWrite = this.m_pwData;
                m_length = 0;
                m_count = 0;
                this.WriteLengthAndCount(0, 0);
             }

            return 0;
        }

        /// <summary>
        /// Decodes the whole region as UTF-16, takes the text between the first '{' and the first
        /// '}', splits it on ';' and sets the field whose key each piece contains. Keys that are
        /// absent leave info's fields as they were. Returns 1 if not initialized, 2 without both
        /// braces and 3 if the copy throws.
        /// </summary>
        public int ReadMemInfo(ref PPTEditorCtrl.MeMShareInfo info)
        {
            byte[] pbytMemory = new byte[m_MemSize];
            if (m_bInit)
            {
                try
                {
                    Marshal.Copy(m_pwData, pbytMemory, 0, m_MemSize);
                }
                catch (System.Exception)
                {
                    return 3;
                }

            }
            else
            {
                return 1;
            }
               String strInfo = Encoding.Unicode.GetString(pbytMemory);

               int begin = strInfo.IndexOf('{');
               int end = strInfo.IndexOf('}');
               if (begin == -1 || end == -1)
               {
                   return 2;
               }
               // If '}' comes before '{', the computed length is negative and Substring throws,
               // since only the copy above is inside a try.
               String strInfoContent = strInfo.Substring(begin+1, end - begin-1);


               
               String[] strInfoArray = strInfoContent.Split(';');
               foreach (String strItemInfoContent in strInfoArray)
               {
                   int strbegin = strItemInfoContent.IndexOf("FileName:");
                   if (strbegin != -1)
                   {
                       int nameBegin = strbegin + "FileName:".Length;
                       info.fileName = strItemInfoContent.Substring(nameBegin,strItemInfoContent.Length-nameBegin);
                       continue;
                   }
                   strbegin = strItemInfoContent.IndexOf("bSaved:");
                   if (strbegin != -1)
                   {
                       int nameBegin = strbegin + "bSaved:".Length;
                       // Convert.ToBoolean accepts, in any case, the "True"/"False" text that
                       // bool.ToString produces in WriteMemInfo; any other value throws
                       // FormatException.
                       info.bSaved = Convert.ToBoolean(strItemInfoContent.Substring(nameBegin, strItemInfoContent.Length - nameBegin));
                       continue;
                   }
                   strbegin = strItemInfoContent.IndexOf("bUpload:");
                   if (strbegin != -1)
                   {
                       int nameBegin = strbegin + "bUpload:".Length;
                       info.bUpload = Convert.ToBoolean(strItemInfoContent.Substring(nameBegin, strItemInfoContent.Length - nameBegin));
                       continue;
                   }

                   strbegin = strItemInfoContent.IndexOf("bClosed:");
                   if (strbegin != -1)
                   {
                       int nameBegin = strbegin + "bClosed:".Length;
                       info.bClosed = Convert.ToBoolean(strItemInfoContent.Substring(nameBegin, strItemInfoContent.Length - nameBegin));
                       continue;
                   }

               }
               return 0;
        }

        /// <summary>
        /// Writes text such as "{FileName:a.pptx;bSaved:True;bUpload:False;bClosed:False}" at
        /// offset 0, the same bytes the length/count header uses, while holding semWrite. Returns 2
        /// if the text is larger than the whole region and 1 if not initialized.
        /// </summary>
        public int WriteMemInfo(PPTEditorCtrl.MeMShareInfo info)
        {
            if (m_bInit)
            {       
                String strInfo = "{FileName:" + info.fileName + ";" + "bSaved:" + info.bSaved.ToString()
                    + ";" + "bUpload:" + info.bUpload.ToString() + ";" + "bClosed:" + info.bClosed.ToString() + "}";

                byte[] bytInfo = Encoding.Unicode.GetBytes(strInfo);
                if (bytInfo.Length > m_MemSize)
                {
                    return 2;
                }
                this.semWrite.WaitOne();
                Marshal.Copy(bytInfo, 0, m_pwData, bytInfo.Length);
                this.semWrite.Release();
                
            }
            else
            {
                return 1;
            }

            return 0;
        }
    }
}
