/*
 * Holds the user's choice of unit for showing crossfade times and keeps it in the registry as a
 * string value named DisplayCrossfadeAs under a GeneralOptions subkey of a path the caller gives.
 */
using Microsoft.Win32;
using System;
using System.IO;

namespace RemoteOnAir
{
    public class GeneralOptions
    {
        public enum enumTimeOption
        {
            PAL_Frames,
            NTSC_Frames,
            MilliSecond,
        }

        private static readonly string s_displayCrossfadeName = "DisplayCrossfadeAs";

        public enumTimeOption DisplayCrossfadeAs { get; set; }

        /// <summary>
        /// An empty path throws. A missing value returns false and leaves the property unchanged;
        /// stored text that is neither an enumTimeOption name nor a number is ignored, yet the
        /// method still returns true.
        /// </summary>
        public bool load(string regPath)
        {
            if (string.IsNullOrEmpty(regPath))
            {
                throw new ArgumentException();
            }
            string subPath = Path.Combine(regPath, typeof(GeneralOptions).Name);
            object val = Registry.GetValue(subPath, s_displayCrossfadeName, null);
            if (val == null)
            {
                return false;
            }
            try
            {
                this.DisplayCrossfadeAs = (enumTimeOption)Enum.Parse(typeof(enumTimeOption), val.ToString());
            }
            catch
            {

            }
            return true;
        }

        /// <summary>
        /// Written as the enum name, for example MilliSecond, which is the form load parses back.
        /// </summary>
        public void save(string regPath)
        {
            if (string.IsNullOrEmpty(regPath))
            {
                throw new ArgumentException();
            }
            string subPath = Path.Combine(regPath, typeof(GeneralOptions).Name);
            Registry.SetValue(subPath, s_displayCrossfadeName, this.DisplayCrossfadeAs, RegistryValueKind.String);
        }
    }
}
