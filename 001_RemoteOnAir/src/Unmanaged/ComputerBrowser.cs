/*
 * Shows the Windows shell's browse dialog, rooted at the network folder and limited to computers.
 * ShowDialog gets the shell allocator and the network root item list, then fills a BrowseInfo with
 * a MAX_PATH buffer of nulls for the name. Both item lists are freed with that allocator.
 * DisplayName changes only when a computer is picked.
 */
using System;
using System.Runtime.InteropServices;

namespace RemoteOnAir.Unmanaged
{
    /// <summary>
    /// The shell's browse dialog limited to computers of the network; DisplayName holds the chosen
    /// computer's name.
    /// </summary>
    internal class ComputerBrowser
    {
        private const int CSIDL_NETWORK = 0x0012;
        private const int BIF_BROWSEFORCOMPUTER = 0x1000;
        private const int MAX_PATH = 260;

        public string Title { get; set; }

        public string DisplayName { get; private set; }

        [DllImport("shell32.dll")]
        private static extern int SHGetMalloc(out IMalloc ppMalloc);

        [DllImport("shell32.dll")]
        private static extern int SHGetSpecialFolderLocation(IntPtr hwndOwner, int nFolder, out IntPtr ppidl);

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SHBrowseForFolder(ref BrowseInfo bi);

        public bool ShowDialog()
        {
            IMalloc malloc;
            SHGetMalloc(out malloc);
            IntPtr pidlRoot;
            SHGetSpecialFolderLocation(IntPtr.Zero, CSIDL_NETWORK, out pidlRoot);

            BrowseInfo bi = new BrowseInfo();
            bi.pidlRoot = pidlRoot;
            bi.displayName = new string('\0', MAX_PATH);
            bi.title = Title;
            bi.flags = BIF_BROWSEFORCOMPUTER;

            IntPtr pidl = SHBrowseForFolder(ref bi);
            // The root list is freed whether the dialog was confirmed or cancelled.
            if (pidlRoot != IntPtr.Zero)
                malloc.Free(pidlRoot);
            // A zero result means no computer was chosen, so DisplayName keeps its earlier value.
            if (pidl == IntPtr.Zero)
                return false;
            malloc.Free(pidl);

            // The nulls left over in the fixed-size buffer are trimmed off, leaving just the name.
            DisplayName = bi.displayName.TrimEnd('\0');
            return true;
        }
    }
}
