/*
 * Checks ShareMem, a named shared memory block that keeps a running length and count of appended
 * entries, against a second instance opened by the same name. It also checks the block's state
 * record, the CSV load and save, and the native library helpers. Each test uses a fresh name so no
 * block carries over.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using PPTEditor;
using Xunit;

namespace Tests
{
    public class ShareMemTests
    {
        static string Name()
        {
            return "test_" + Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Reads exactly the stored length and decodes it as UTF-16, the encoding the tests write
        /// with.
        /// </summary>
        static string ReadAll(ShareMem mem)
        {
            byte[] data = new byte[mem.GetLength()];
            Assert.Equal(0, mem.Read(ref data));
            return Encoding.Unicode.GetString(data);
        }

        [Fact]
        public void Init_WriteAndRead_AndASecondMemoryOfTheSameNameSeesIt()
        {
            // An empty name is refused with 1.
            Assert.Equal(1, new ShareMem().Init("", 1024));

            string strName = Name();
            ShareMem first = new ShareMem(), second = new ShareMem();
            Assert.Equal(0, first.Init(strName, 1024));
            byte[] hello = Encoding.Unicode.GetBytes("hello/0");
            Assert.Equal(0, first.Write(hello, hello.Length));
            // The second Init opens the existing block, so its write lands after the first one's
            // bytes, and both instances share one length and count.
            Assert.Equal(0, second.Init(strName, 1024));
            byte[] world = Encoding.Unicode.GetBytes("world/0");
            Assert.Equal(0, second.Write(world, world.Length));

            Assert.Equal("hello/0world/0", ReadAll(first));
            Assert.Equal(hello.Length + world.Length, first.GetLength());
            Assert.Equal(2, first.GetCount());

            // a write past the end is refused with its message
            byte[] big = new byte[1024 - 50 - first.GetLength() + 1];
            List<string> messages = Ui.Run(() => Assert.Equal(2, first.Write(big, big.Length)));
            Assert.Single(messages);
            Assert.Equal(0, first.Write(big, big.Length - 1));

            // Clearing through one instance resets the length and count the other sees, since both
            // live in the block.
            Assert.Equal(0, second.Clear());
            Assert.Equal(0, first.GetLength());
            Assert.Equal(0, first.GetCount());
            first.Close();
            second.Close();

            // a second Close leaves alone the handle that a later memory was given
            string strOther = Name();
            ShareMem third = new ShareMem(), fourth = new ShareMem();
            Assert.Equal(0, third.Init(strOther, 1024));
            Assert.Equal(0, third.Write(hello, hello.Length));
            // first is already closed; closing it again must not close third's block, which fourth
            // then still reads.
            first.Close();
            Assert.Equal(0, fourth.Init(strOther, 1024));
            Assert.Equal("hello/0", ReadAll(fourth));
            third.Close();
            fourth.Close();
        }

        [Fact]
        public void Init_TakesEightMiBForASizeOutOfRange()
        {
            ShareMem mem = new ShareMem();
            // Size 0 falls back to 8 MiB: 4,194,304 plus 4,194,254 is 8,388,558 bytes, exactly 8
            // MiB less the 50 reserved.
            Assert.Equal(0, mem.Init(Name(), 0));
            byte[] data = new byte[4 * 1024 * 1024];
            Assert.Equal(0, mem.Write(data, data.Length));
            Assert.Equal(0, mem.Write(data, data.Length - 50));
            mem.Close();
        }

        [Fact]
        public void MemInfo_CarriesItsFourFields()
        {
            ShareMem mem = new ShareMem();
            mem.Init(Name(), 4096);
            PPTEditorCtrl.MeMShareInfo info = new PPTEditorCtrl.MeMShareInfo { fileName = "a.ppt", bSaved = true, bUpload = false, bClosed = true };
            Assert.Equal(0, mem.WriteMemInfo(info));
            PPTEditorCtrl.MeMShareInfo back = new PPTEditorCtrl.MeMShareInfo();
            Assert.Equal(0, mem.ReadMemInfo(ref back));
            Assert.Equal(new object[] { "a.ppt", true, false, true }, new object[] { back.fileName, back.bSaved, back.bUpload, back.bClosed });
            mem.Close();
        }

        [Fact]
        public void Csv_LoadsMessagesIntoTheMemory_AndAppendsThemBack()
        {
            // Messages.csv is read from the working directory. The blank line is skipped, and each
            // row is stored followed by the same /0 separator the other tests write.
            File.WriteAllLines("Messages.csv", new[] { "start,1", "", "stop,2" });
            try
            {
                ShareMem mem = new ShareMem();
                mem.Init(Name(), 4096);
                Assert.Equal(0, mem.ReadCSV());
                Assert.Equal(2, mem.GetCount());
                Assert.Equal("start,1/0stop,2/0", ReadAll(mem));
                // WriteCSV appends the stored rows as lines and keeps the file's existing content.
                Assert.Equal(0, mem.WriteCSV());
                Assert.Equal(new[] { "start,1", "", "stop,2", "start,1", "stop,2" }, File.ReadAllLines("Messages.csv"));
                mem.Close();
            }
            finally
            {
                File.Delete("Messages.csv");
            }
        }

        /// <summary>
        /// Cdecl matches the C calling convention of the library's cos.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate double Cos(double x);

        [Fact]
        public void DLLWrapper_CallsAnExportOfAMachineLibrary()
        {
            // libm.so.6 is the C maths library on Linux, loaded here as a library with a plain
            // exported function.
            IntPtr nModule = DLLWrapper.LoadLibrary("libm.so.6");
            Assert.NotEqual(IntPtr.Zero, nModule);
            Cos cos = (Cos)DLLWrapper.GetFunctionAddress(nModule, "cos", typeof(Cos));
            Assert.Equal(1.0, cos(0.0));
            Assert.Equal(-1.0, cos(Math.PI), 6);
            Assert.Null(DLLWrapper.GetFunctionAddress(nModule, "no_such_export", typeof(Cos)));
            // Both overloads, one taking an IntPtr and one an integer, return null for a zero
            // pointer.
            Assert.Null(DLLWrapper.GetDelegateFromIntPtr(IntPtr.Zero, typeof(Cos)));
            Assert.Null(DLLWrapper.GetDelegateFromIntPtr(0, typeof(Cos)));
            Assert.NotEqual(0, DLLWrapper.FreeLibrary(nModule));
        }
    }
}
