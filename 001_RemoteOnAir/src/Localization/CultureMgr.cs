/*
 * Keeps the list of UI cultures that have a satellite resource assembly beside the executable,
 * plus the chosen culture, which the setter writes to the current user's registry. The constructor
 * restores the last stored culture name. enumExistingCulture scans the executable's subfolders and
 * falls back to the first culture found when the restored one has no satellite assembly.
 * setCurrCulture picks only from that scanned list, so it finds nothing until enumExistingCulture
 * has run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace RemoteOnAir.Localization
{
    /// <summary>
    /// Менеджер локализации
    /// </summary>
    public class CultureMgr
    {
        private static readonly string s_registryConfigPath = @"HKEY_CURRENT_USER\Software\PrivaDor-NSK\RemoteOnAir";
        private static readonly string s_cultureName        = "Culture";
        private List<CultureInfo>    _cultures              = new List<CultureInfo>();
        /// <summary>
        /// Set directly rather than through the CurrCulture setter, so this initial "en" is not
        /// written to the registry.
        /// </summary>
        private CultureInfo          _currCulture           = new CultureInfo("en");


        /// <summary>
        /// Существующие культуры
        /// </summary>
        public List<CultureInfo> Cultures
        {
            get
            {
                return _cultures;
            }
        }

        /// <summary>
        /// Текущая культура
        /// </summary>
        public CultureInfo CurrCulture
        {
            get
            {
                return _currCulture;
            }
            // Every non-null value is written under the Culture value name, so the choice survives
            // a restart.
            private set
            {
                _currCulture = value;

                if (_currCulture != null) Microsoft.Win32.Registry.SetValue(s_registryConfigPath, s_cultureName, _currCulture.Name);
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        public CultureMgr()
        {
            // Registry.GetValue returns "en" when the value is missing under an existing key, and
            // null when the key itself does not exist, hence the null check.
            string lastCulture = (string)Microsoft.Win32.Registry.GetValue(s_registryConfigPath, s_cultureName, "en");
            // The setter, and with it a registry write, runs only when the stored name differs
            // from "en". A name that CultureInfo rejects throws out of the constructor.
            if (lastCulture != null && String.Compare(lastCulture, CurrCulture.Name) != 0) CurrCulture = new CultureInfo(lastCulture);
        }

        /// <summary>
        /// Установить культуру по названию
        /// </summary>
        /// <param name="cultureStr">Название культуры</param>
        /// <returns>Получилось ли?</returns>
        public bool setCurrCulture(string cultureStr)
        {
            // Matches on NativeName case-insensitively, not on the culture code, e.g. "русский"
            // rather than "ru". Returns false when nothing matches.
            CultureInfo ci = Cultures.Find(new Predicate<CultureInfo>(c => String.Compare(c.NativeName, cultureStr, true) == 0));

            if (ci != null) { CurrCulture = ci; return true; } else return false;
        }

        /// <summary>
        /// Перечисляет существующие культуры
        /// </summary>
        /// <returns>Пресутствуют ли культуры (как минимум одна)?</returns>
        public bool enumExistingCulture()
        {
            Cultures.Clear();

            // E.g. "C:\App\RemoteOnAir.exe" becomes "C:\App\RemoteOnAir." and the next line drops
            // the trailing dot, giving "C:\App\RemoteOnAir".
            string path = System.IO.Path.ChangeExtension(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName, String.Empty);
            path = path.Substring(0, path.Length - 1);

            string [] dirs = System.IO.Directory.GetDirectories(System.IO.Path.GetDirectoryName(path));
            foreach (string dir in dirs)
            {
                try
                {
                    System.IO.DirectoryInfo d  = new System.IO.DirectoryInfo(dir);
                    // A folder whose name is not a culture name makes this throw; the empty catch
                    // skips that folder, as it does any I/O error.
                    CultureInfo             ci = new CultureInfo(d.Name);
                    // Counts the culture only if the folder holds exactly one file such as
                    // ru\RemoteOnAir.resources.dll.
                    if (d.GetFiles(System.IO.Path.GetFileNameWithoutExtension(path) + ".resources.dll").Length == 1) Cultures.Add(ci);
                }
                catch { }
            }

            // False when no satellite folder exists. Otherwise true: either the current culture is
            // among those found, or it switches to the first culture found, which persists it.
            return Cultures.Count > 0 ? Cultures.Find(new Predicate<CultureInfo>(c => String.Compare(c.Name, CurrCulture.Name) == 0)) != null || setCurrCulture(Cultures[0].NativeName) : false;
        }
    }
}
