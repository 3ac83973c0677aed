/*
 * Posts key-down and key-up messages for a few virtual keys straight into a given window's message
 * queue, so that window need not be in the foreground. Each call sends one message, so a
 * combination such as Ctrl+S takes four calls: Control down, S down, S up, Control up.
 */
using System;
using System.Runtime.InteropServices;

namespace PPTEditor.KeyEvent
{
    /// <summary>
    /// 虚拟键码
    /// </summary>
    public enum VK
    {
        VK_CONTROL = 0x11,
        VK_ESCAPE = 0x1B,
        VK_S = 0x53,
    }

    public enum KeyAction
    {
        KeyDown,
        KeyUp,
    }

    /// <summary>
    /// 向指定窗口发送按键消息（不经过前台窗口）
    /// </summary>
    public static class SendKeys
    {
        const int WM_KEYDOWN = 0x0100;
        const int WM_KEYUP = 0x0101;

        [DllImport("user32.dll")]
        static extern bool PostMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        public static void Send(IntPtr hWnd, VK key, KeyAction action)
        {
            // PostMessage queues the message and returns without waiting for it to be handled.
            // lParam is zero, so no repeat count or scan code is sent, and the result is ignored.
            PostMessage(hWnd, action == KeyAction.KeyDown ? WM_KEYDOWN : WM_KEYUP, new IntPtr((int)key), IntPtr.Zero);
        }
    }
}
