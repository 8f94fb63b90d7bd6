/*
 * Entry point that turns the command line into an instance number, a project path and an
 * auto-connect flag. It then builds App and stops if no culture is found. Otherwise it loads the
 * culture, configures and loads MainViewModel, and runs the main window.
 */
using System;
using System.Linq;
using System.Windows;
using RemoteOnAir.ViewModels;
using RemoteOnAir.Helpers;
using System.IO;

namespace RemoteOnAir
{
    class Program
    {
        // Load project name, instance number and/or autoConnect from command line
        internal static void ParseCommandLine(string[] cmdLineArgs, out int instanceNumber, out string projectFileName, out bool bAutoConnect)
        {
            instanceNumber = 1;
            projectFileName = string.Empty;
            bAutoConnect = false;

            for (int i = 0; i < cmdLineArgs.Length; i++)
            {
                if (string.Compare(cmdLineArgs[i], "-connect", true) == 0)
                {
                    bAutoConnect = true;
                }

                // Only a rooted path whose extension matches the project extension counts,
                // case-insensitively. If several match, the last one wins.
                if ((Path.IsPathRooted(cmdLineArgs[i]) && string.Compare(Path.GetExtension(cmdLineArgs[i]), NonLocalizableStringHelper.s_projectExtension, true) == 0))
                {
                    projectFileName = cmdLineArgs[i];
                }

                // "#3" gives 3. A later '#' argument overrides an earlier one. A failed parse such
                // as "#abc" leaves 0, because TryParse zeroes its out value.
                if (cmdLineArgs[i].IndexOf('#') == 0)
                {
                    int.TryParse(cmdLineArgs[i].Substring(1), out instanceNumber);
                }
            }
        }

        [STAThread]
        static void Main(string[] args)
        {
            int instanceNumber;
            string projectFileName;
            bool bAutoConnect;
            
            ParseCommandLine(args, out instanceNumber, out projectFileName, out bAutoConnect);

            App app = new App(instanceNumber);
            if (!app.CultureMgr.enumExistingCulture())
            {
                MessageBox.Show("There is no any culture. The application will be closed",
                    NonLocalizableStringHelper.s_appHeader,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
                return;
            }
            app.LoadCulture(); //You have to call LoadCulture method in any case
            MainViewModel vm = new MainViewModel();
            vm.ConfigurationNumber = instanceNumber;
            vm.AutoConnect = bAutoConnect;
            vm.Load();
            // The command-line path is assigned after Load, so it is applied last.
            if (!string.IsNullOrEmpty(projectFileName))
            {
                vm.ProjectName = projectFileName;
            }
            RemoteOnAirWindow window = new RemoteOnAirWindow(vm);
            app.Run(window);
        }
    }
}
