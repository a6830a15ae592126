// Small working replacement for the maker's utility library (NORVORA), which can't be had:
// only the members that src/PI.cs uses.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace NORVORA
{
    public static class VirtualKey
    {
        public enum enumVKey
        {
            SHIFT = 0x10,
            CONTROL = 0x11
        }

        [DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(IntPtr display);

        [DllImport("libX11.so.6")]
        private static extern int XQueryKeymap(IntPtr display, byte[] keys);

        [DllImport("libX11.so.6")]
        private static extern byte XKeysymToKeycode(IntPtr display, UIntPtr keysym);

        private static IntPtr _Display;

        /// <summary>
        /// True while the left or right key is held down anywhere on the X display, not only in
        /// this program's own window.
        /// </summary>
        public static bool get_KeyState(enumVKey key)
        {
            if (_Display == IntPtr.Zero)
                _Display = XOpenDisplay(IntPtr.Zero);
            if (_Display == IntPtr.Zero)
                return false;
            var keys = new byte[32];
            XQueryKeymap(_Display, keys);
            uint left = key == enumVKey.SHIFT ? 0xffe1u : 0xffe3u;
            foreach (uint keysym in new[] { left, left + 1 })
            {
                int code = XKeysymToKeycode(_Display, new UIntPtr(keysym));
                if ((keys[code / 8] & (1 << (code % 8))) != 0)
                    return true;
            }
            return false;
        }
    }

    public static class Extensions
    {
        public static void MakeSureDirectoryExists(this DirectoryInfo oDirectory)
        {
            if (!oDirectory.Exists)
                oDirectory.Create();
        }

        /// <summary>
        /// The message and those of all inner exceptions, one a line, with the stack trace when asked.
        /// </summary>
        public static string GetFullErrorMessage(this Exception ex, bool IncludeStackTrace)
        {
            var sb = new StringBuilder();
            for (var e = ex; e is object; e = e.InnerException)
                sb.AppendLine(e.Message);
            if (IncludeStackTrace)
                sb.Append(ex.StackTrace);
            return sb.ToString();
        }

        public static DateTime LastWriteTime(this Assembly oAssembly)
        {
            return File.GetLastWriteTime(oAssembly.Location);
        }

        public static Version AssemblyVersion(this Assembly oAssembly)
        {
            return oAssembly.GetName().Version;
        }
    }
}

namespace NORVORA.J2Dialogue
{
    public static class modDialogues
    {
        public static void ErrorMsg(string Message)
        {
            MessageBox.Show(Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
