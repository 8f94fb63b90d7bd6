// Stand-in for the vendor COM library SLRegServiceLib (registry service).
// Keeps the members BriviTor's Form1 calls, over Microsoft.Win32.Registry (HKLM, works under
// Mono): a key under SOFTWARE\SLRegService, string values read and written, and the default
// folder for new files.
using System;
using Microsoft.Win32;

namespace SLRegServiceLib
{
    public interface SLLocalMachineKey
    {
        void Create(string key);
        // Throws when the value is missing.
        void QueryStringValue(string name, out string value);
        void SetStringValue(string name, string value, int flags);
        void Close();
    }

    public class SLLocalMachineKeyClass : SLLocalMachineKey
    {
        private const string Root = @"SOFTWARE\SLRegService\";
        private RegistryKey _key;

        public void Create(string key)
        {
            Close();
            _key = Registry.LocalMachine.CreateSubKey(Root + key);
        }

        public void QueryStringValue(string name, out string value)
        {
            object v = _key.GetValue(name);
            if (v == null)
                throw new InvalidOperationException("Registry value not found: " + name);
            value = v.ToString();
        }

        public void SetStringValue(string name, string value, int flags)
        {
            _key.SetValue(name, value, RegistryValueKind.String);
        }

        public void Close()
        {
            if (_key != null)
                _key.Close();
            _key = null;
        }
    }

    public interface SLDefaultDirectories
    {
        string GetDefaultDirectory();
    }

    public class SLDefaultDirectoriesClass : SLDefaultDirectories
    {
        public string GetDefaultDirectory()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }
    }
}
