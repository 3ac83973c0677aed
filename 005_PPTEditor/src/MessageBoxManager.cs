using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PPTEditor
{
    /// <summary>
    /// 消息框按钮文字：注册后，本线程弹出的消息框按钮显示这里的文字
    /// </summary>
    public static class MessageBoxManager
    {
        public static string OK = "OK";
        public static string Cancel = "Cancel";
        public static string Retry = "Retry";
        public static string Ignore = "Ignore";
        public static string Abort = "Abort";
        public static string Yes = "Yes";
        public static string No = "No";

        [ThreadStatic]
        static CaptionFilter s_filter;

        public static void Register()
        {
            if (s_filter == null)
            {
                s_filter = new CaptionFilter();
                Application.AddMessageFilter(s_filter);
            }
        }

        public static void Unregister()
        {
            if (s_filter != null)
            {
                Application.RemoveMessageFilter(s_filter);
                s_filter = null;
            }
        }

        /// <summary>
        /// Runs with the messages of this thread's message loop, modal ones too, and gives the
        /// buttons of each open message box the registered captions. A button is known by the
        /// standard caption it was made with.
        /// </summary>
        class CaptionFilter : IMessageFilter
        {
            public bool PreFilterMessage(ref Message m)
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    foreach (Button button in form.Controls.OfType<Button>())
                    {
                        if (button.Tag == null)
                            button.Tag = button.Text;
                        string strCaption = Caption((string)button.Tag);
                        if (strCaption != null && button.Text != strCaption)
                            button.Text = strCaption;
                    }
                }
                return false;
            }

            static string Caption(string strStandard)
            {
                switch (strStandard)
                {
                    case "OK": return OK;
                    case "Cancel": return Cancel;
                    case "Retry": return Retry;
                    case "Ignore": return Ignore;
                    case "Abort": return Abort;
                    case "Yes": return Yes;
                    case "No": return No;
                }
                return null;
            }
        }
    }

    /// <summary>
    /// 英文按钮文字
    /// </summary>
    public static class English
    {
        public const string OK = "OK";
        public const string Cancel = "Cancel";
        public const string Retry = "Retry";
        public const string Ignore = "Ignore";
        public const string Abort = "Abort";
        public const string Yes = "Yes";
        public const string No = "No";
    }

    /// <summary>
    /// 中文按钮文字
    /// </summary>
    public static class Chinese
    {
        public const string OK = "确定";
        public const string Cancel = "取消";
        public const string Retry = "重试";
        public const string Ignore = "忽略";
        public const string Abort = "中止";
        public const string Yes = "是";
        public const string No = "否";
    }
}
