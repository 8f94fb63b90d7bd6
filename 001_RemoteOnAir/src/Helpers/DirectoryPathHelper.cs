using Microsoft.Win32;
using System.IO;

namespace RemoteOnAir.Helpers
{
    /// <summary>
    /// Статический класс, который собирает все пути к каталогам и файлам конфигурации проекта
    /// </summary>
    public static class DirectoryPathHelper
    {
        public static readonly string RegistryConfigPath = @"HKEY_CURRENT_USER\Software\PrivaDor-VALDANIX\RemoteOnAir";
        public static readonly string RegistrySLCommonPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\PrivaDor-VALDANIX\SLCommon";
        /// <summary>
        /// Gets the default directory
        /// </summary>
        /// <returns></returns>
        public static string GetInitialDirectory(string fileName)
        {
            // A rooted file path gives its own folder. Otherwise the DefaultDir registry value is
            // used. Registry.GetValue returns null if the key is absent, or empty if only the
            // value is absent.
            if (Path.IsPathRooted(fileName))
                return Path.GetDirectoryName(fileName);
            return (string)Registry.GetValue(RegistrySLCommonPath, "DefaultDir", string.Empty);
        }
    }
}
