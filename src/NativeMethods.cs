/*
 * Imports Win32 QueryDosDevice, which resolves a DOS device name into target paths written to the
 * caller's Unicode buffer.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace ASRepository
{
    internal static class NativeMethods
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        internal static extern uint QueryDosDevice(string lpDeviceName, StringBuilder lpTargetPath, int ucchMax);
    }
}
