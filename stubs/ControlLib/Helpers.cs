// Stand-in for the host's helper library: byte order conversions, moving calls onto the UI
// thread and opening web addresses, written from the plug-in's calls.
using System;
using System.Diagnostics;
using System.Windows.Threading;

namespace Saitek.Helpers
{
    /// <summary>
    /// Byte order conversions for feature reports.
    /// </summary>
    public static class GeneralHelpers
    {
        /// <summary>
        /// The value as two bytes, high byte first.
        /// </summary>
        public static byte[] ToBigEndianByteArray(ushort value)
        {
            return new byte[] { (byte)(value >> 8), (byte)value };
        }

        /// <summary>
        /// Reads two bytes at index; littleEndian false reads the high byte first. A read past
        /// the end of data throws.
        /// </summary>
        public static ushort ToUShort(byte[] data, int index, bool littleEndian)
        {
            byte first = data[index];
            byte second = data[index + 1];
            return littleEndian ? (ushort)((second << 8) | first) : (ushort)((first << 8) | second);
        }
    }

    /// <summary>
    /// Runs calls from other threads on the dispatcher of the thread that made the helper.
    /// </summary>
    public class Threading
    {
        public delegate void ThreadSafeDelegateNoArgs();

        private readonly Dispatcher m_dispatcher = Dispatcher.CurrentDispatcher;

        public void MakeThreadSafe(ThreadSafeDelegateNoArgs method)
        {
            if (m_dispatcher.CheckAccess())
                method();
            else
                m_dispatcher.BeginInvoke(method);
        }
    }
}

namespace Saitek.Internet
{
    /// <summary>
    /// Web addresses.
    /// </summary>
    public static class Url
    {
        /// <summary>
        /// Opens the address in the system's browser.
        /// </summary>
        public static void Launch(string url, string arguments)
        {
            Process.Start(url, arguments);
        }
    }
}
