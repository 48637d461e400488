/*
 * Wraps a Win32 handle so kernel32 CloseHandle closes it when the SafeTokenHandle is disposed or
 * finalized. Zero and -1 count as invalid and are never closed.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Runtime.InteropServices;

namespace Ralrero
{
    internal class SafeTokenHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        private SafeTokenHandle()
            : base(true)
        {
        }
        internal SafeTokenHandle(IntPtr handle)
            : base(true)
        {
            SetHandle(handle);
        }
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool CloseHandle(IntPtr handle);
        protected override bool ReleaseHandle() => CloseHandle(handle);
    }
}
