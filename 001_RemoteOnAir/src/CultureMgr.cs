/*
 * Tracks the UI culture. The constructor reads the last choice from a per-user registry value, and
 * the finalizer writes it back. enumExistingCulture lists the cultures that have a satellite
 * resource assembly beside the executable, and falls back to the first one if the stored culture
 * is absent. setCurrCulture selects only among the cultures found there, so it must run after
 * enumExistingCulture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace RemoteOnAir
{
    public class CultureMgr
    {
        private static string s_registryConfigPath = @"HKEY_CURRENT_USER\Software\PrivaDor-NSK\RemoteOnAir";

        public List<CultureInfo> CultureInfoLst
        {
            get { return m_cultureInfoLst; }
        }

        public CultureInfo CurrCulture
        {
            get { return m_currCulture; }
        }

        private List<CultureInfo> m_cultureInfoLst = new List<CultureInfo>();
        private CultureInfo m_currCulture = new CultureInfo("en");

        public CultureMgr()
        {
            // Returns null if the key is missing and "en" if only the value is missing; the null
            // check keeps the "en" default.
            string cultureStr = (string)Registry.GetValue(s_registryConfigPath, "Culture", "en");
            if (cultureStr != null && String.Compare(cultureStr, m_currCulture.Name) != 0)
                m_currCulture = new CultureInfo(cultureStr);
        }

        /// <summary>
        /// Saving runs only when the finalizer runs, so the moment of the write is not fixed.
        /// </summary>
        ~CultureMgr()
        {
            Registry.SetValue(s_registryConfigPath, "Culture", m_currCulture.Name);
        }

        public bool enumExistingCulture()
        {
            m_cultureInfoLst.Clear();

            // ChangeExtension with "" leaves a trailing dot, which Substring strips:
            // "dir\prog.exe" becomes "dir\prog.".
            string process = Path.ChangeExtension(Process.GetCurrentProcess().MainModule.FileName, "");
            process = process.Substring(0, process.Length - 1);
            string location = Path.GetDirectoryName(process);

            string[] directories = Directory.GetDirectories(location);
            foreach (string dir in directories)
            {

                try
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(dir);
                    // Folders whose names CultureInfo rejects, or that cannot be read, are skipped
                    // by the empty catch.
                    CultureInfo cultureInfo = new CultureInfo(dirInfo.Name);
                    FileInfo[] files = dirInfo.GetFiles(Path.GetFileNameWithoutExtension(process) + ".resources.dll");
                    if (files.Length == 1)
                        m_cultureInfoLst.Add(cultureInfo);
                }
                catch (Exception)
                {
                }
            }

            if (m_cultureInfoLst.Count == 0)
                return false;

            foreach (CultureInfo culture in m_cultureInfoLst)
            {
                if (String.Compare(culture.Name, m_currCulture.Name) == 0)
                    return true;
            }

            // The stored culture has no resources, so the first culture found replaces it.
            m_currCulture = m_cultureInfoLst[0];
            return true;
        }

        public bool setCurrCulture(string culture)
        {
            foreach (CultureInfo cultureInfo in m_cultureInfoLst)
            {
                // Matched on the native display name, ignoring case, not on the culture code.
                if (String.Compare(cultureInfo.NativeName, culture, true) == 0)
                {
                    m_currCulture = cultureInfo;
                    return true;
                }
            }
            return false;
        }
    }
}
