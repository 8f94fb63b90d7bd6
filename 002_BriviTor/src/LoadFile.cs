using System;
using System.IO;

namespace BriviTor
{
    /// <summary>
    /// File path helpers for the "p" (path) cells.
    /// </summary>
    public static class LoadFile
    {
        /// <summary>
        /// The path of a file relative to a folder, e.g. folder "/db" and file "/db/img/a.png"
        /// give "img/a.png", file "/photo/a.png" gives "../photo/a.png". A file on another root
        /// (drive), or an empty folder, gives the full path.
        /// </summary>
        public static string RelativePath(string baseDir, string path)
        {
            if (String.IsNullOrEmpty(path) || String.IsNullOrEmpty(baseDir))
                return path;

            char[] seps = new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            string full = Path.GetFullPath(path);
            string[] baseParts = Path.GetFullPath(baseDir).TrimEnd(seps).Split(seps);
            string[] pathParts = full.Split(seps);
            StringComparison cmp = Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;

            int common = 0;
            while ((common < baseParts.Length) && (common < pathParts.Length) && String.Equals(baseParts[common], pathParts[common], cmp))
                common++;
            // другой диск
            if (common == 0)
                return full;

            string ret = "";
            for (int i = common; i < baseParts.Length; i++)
                ret = Path.Combine(ret, "..");
            for (int i = common; i < pathParts.Length; i++)
                ret = Path.Combine(ret, pathParts[i]);
            return ret;
        }
    }
}
