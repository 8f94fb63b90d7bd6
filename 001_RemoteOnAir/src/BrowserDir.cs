/*
 * Interop declarations for a shell folder-browse call. BrowseInfo is laid out sequentially so its
 * field order matches the Win32 BROWSEINFO structure. BrowseCallBackProc is marshalled as a native
 * function pointer for the dialog's callback.
 */
using System;
using System.Runtime.InteropServices;

namespace RemoteOnAir
{
    internal delegate int BrowseCallBackProc(IntPtr hwnd, int msg, IntPtr lParam, IntPtr lpData);

    [StructLayout(LayoutKind.Sequential)]
    internal struct BrowseInfo
    {
        public IntPtr hwndOwner;
        public IntPtr pidlRoot;
        [MarshalAs(UnmanagedType.LPTStr)] public string displayName;
        [MarshalAs(UnmanagedType.LPTStr)] public string title;
        public int flags;
        [MarshalAs(UnmanagedType.FunctionPtr)] public BrowseCallBackProc callback;
        public IntPtr lparam;
        public int image;
    }
    /// <summary>
    /// COM IMalloc, identified by its well-known IID. PreserveSig hands results back raw, so no
    /// HRESULT is turned into an exception.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("00000002-0000-0000-C000-000000000046")]
    internal interface IMalloc
    {
        [PreserveSig]
        IntPtr Alloc(IntPtr cb);
        [PreserveSig]
        IntPtr Realloc(IntPtr pv, IntPtr cb);
        [PreserveSig]
        void Free(IntPtr pv);
        [PreserveSig]
        IntPtr GetSize(IntPtr pv);
        [PreserveSig]
        Int32 DidAlloc(IntPtr pv);
        [PreserveSig]
        void HeapMinimize();
    }
}
