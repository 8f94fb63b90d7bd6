/*
 * Runs the WPF application for one numbered instance. The number names a system-wide mutex, so a
 * second launch with the same number brings the first process's matching window forward and shuts
 * itself down. OnStartup attaches both unhandled-exception handlers before that check, and OnExit
 * closes the mutex. Main must call LoadCulture before it creates the window.
 */
using System;
using System.Windows;
using System.Threading;
using System.Diagnostics;
using RemoteOnAir.ViewModels;
using RemoteOnAir.Helpers;
using System.Windows.Threading;
using System.IO;
using RemoteOnAir.Localization;
using RemoteOnAir.Unmanaged;

namespace RemoteOnAir
{
    public partial class App : Application
    {
        private int _instanceNumber = 1;
        private CultureMgr _cultureMgr = new CultureMgr();

        private Mutex _mutex;

        /// <summary>
        /// Static copy of the instance number, written only through the InstanceNumber setter, so
        /// code without an App reference can read it.
        /// </summary>
        private static int s_remoteOnAirCount;

        public int InstanceNumber
        {
            get
            {
                return _instanceNumber;
            }
            private set
            {
                _instanceNumber = value;
                RemoteOnAirCount = value;
            }
        }
        public static int RemoteOnAirCount
        {
            get
            {
                return s_remoteOnAirCount;
            }
            private set
            {
                s_remoteOnAirCount = value;
            }
        }
        public App(int instanceNumber)
        {
            this.InstanceNumber = instanceNumber;
            //GDI Window not receive event when mouse in the window space. To fix it we need call this method
            System.Windows.Forms.Application.EnableVisualStyles();
        }
        public CultureMgr CultureMgr { get { return _cultureMgr; } }
        /// <summary>
        /// Appends the timestamp and text to error.log in the application base directory. Any
        /// failure while writing is swallowed so the Yes/No prompt still appears. Only Yes shuts
        /// the application down.
        /// </summary>
        private static void LogExceptionError(string exceptionStr)
        {
            try
            {
                using (FileStream file = new FileStream(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "error.log"), FileMode.Append))
                {
                    using (StreamWriter sw = new StreamWriter(file))
                    {
                        sw.WriteLine(string.Format("{0}:\n {1}", DateTime.Now, exceptionStr));
                        sw.Flush();
                    }
                }
            }
            catch { }

            MessageBoxResult result = MessageBox.Show("Exit the application?", "Exit application", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            App.Current.Shutdown();
        }
        /// <summary>
        /// Both names come from the header and the instance number. For example, instance 2 gives
        /// the mutex name header+"2" and the title header+" #2". The activation message carries the
        /// instance number as wParam and is broadcast before the mutex check, so every launch posts
        /// it.
        /// </summary>
        private void CheckInstanceExisting()
        {
            bool bCreatedNew = true;
            string headerString = NonLocalizableStringHelper.s_appHeader;

            string mutexId = string.Format("{0}{1}", headerString, InstanceNumber);
            string windowTitle = string.Format("{0} #{1}", headerString, InstanceNumber);
            UnmanagedMethods.PostMessage(
                      (IntPtr)UnmanagedMethods.HWND_BROADCAST,
                      UnmanagedMethods.WM_WND_ACTIVATE,
                      new IntPtr(InstanceNumber),
                      IntPtr.Zero);

            // create mutex. Real value of the mutex variable will be defined from checking by OS.
            _mutex = new Mutex(true, mutexId, out bCreatedNew);

            // The name already existed, so another process holds this instance. Every other
            // process whose name contains the header, that has a main window and whose title
            // contains windowTitle is brought to the foreground, and then this one shuts down.
            if (bCreatedNew == false)
            {
                Process proc = Process.GetCurrentProcess();
                Process[] processes = Process.GetProcesses();

                foreach (Process process in processes)
                {
                    if (process.ProcessName.Contains(headerString) &&
                       process.Id != proc.Id &&
                       process.MainWindowHandle != IntPtr.Zero)
                    {
                        // Titles longer than the 1024-character buffer are cut before the Contains
                        // test.
                        System.Text.StringBuilder sb = new System.Text.StringBuilder(1024);
                        UnmanagedMethods.GetWindowText(process.MainWindowHandle, sb, 1024);
                        if (sb.ToString().Contains(windowTitle))
                        {
                            UnmanagedMethods.SetForegroundWindow(process.MainWindowHandle);
                        }
                    }
                }
                this.Shutdown();
            }
        }
        /// <summary>
        /// Sets the calling thread's UI culture, then merges seven dictionaries. When a key appears
        /// in more than one of them, WPF uses the dictionary added last, so this order decides
        /// overrides. A second call adds all seven again.
        /// </summary>
        public void LoadCulture()
        {
            System.Threading.Thread.CurrentThread.CurrentUICulture = this.CultureMgr.CurrCulture;

            Application.Current.Resources.MergedDictionaries.Add(
                Application.LoadComponent(new Uri("RemoteOnAir;component/Resources/BitmapResources.xaml", UriKind.Relative)) as ResourceDictionary);
            Application.Current.Resources.MergedDictionaries.Add(
                Application.LoadComponent(new Uri("RemoteOnAir;component/Resources/StringResources.xaml", UriKind.Relative)) as ResourceDictionary);
            Application.Current.Resources.MergedDictionaries.Add(
                Application.LoadComponent(new Uri("RemoteOnAir;component/Resources/Styles/ProgressBar.xaml", UriKind.Relative)) as ResourceDictionary);
            Application.Current.Resources.MergedDictionaries.Add(
                Application.LoadComponent(new Uri("RemoteOnAir;component/Resources/Styles/OnAirStyles.xaml", UriKind.Relative)) as ResourceDictionary);

            Application.Current.Resources.MergedDictionaries.Add(
                Application.LoadComponent(new Uri("RemoteOnAir;component/Designer/ToolboxItem.xaml", UriKind.Relative)) as ResourceDictionary);
            Application.Current.Resources.MergedDictionaries.Add(
                Application.LoadComponent(new Uri("RemoteOnAir;component/Designer/Toolbox.xaml", UriKind.Relative)) as ResourceDictionary);
            Application.Current.Resources.MergedDictionaries.Add(
                Application.LoadComponent(new Uri("RemoteOnAir;component/Designer/DesignerItem.xaml", UriKind.Relative)) as ResourceDictionary);
        }
        /// <summary>
        /// The handlers are attached before the check so that later startup errors reach them.
        /// Exceptions from the check itself are swallowed, and in that case _mutex may stay null.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            this.DispatcherUnhandledException += Application_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            try
            {
                CheckInstanceExisting();
            }
            catch { }
            base.OnStartup(e);
        }
        /// <summary>
        /// Only the AppDomain handler is detached. The null test covers a startup that never
        /// created the mutex.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
            if (_mutex != null)
            {
                _mutex.Close();
                _mutex = null;
            }
            base.OnExit(e);
        }
        /// <summary>
        /// Shows the full exception text rather than just the message, then logs it and asks
        /// whether to exit.
        /// </summary>
        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            MessageBox.Show(string.Format("An unhandled exception occurred: {0}", e.ExceptionObject), "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            LogExceptionError("CurrentDomain_UnhandledException:\n" + e.ExceptionObject);
        }
        void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show(string.Format("An unhandled exception occurred: {0}", e.Exception.Message), "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            // Marking the exception handled keeps the dispatcher alive, so the answer given in
            // LogExceptionError decides whether the application exits.
            e.Handled = true;
            LogExceptionError("DispatcherUnhandledException:\n" + e.Exception);
        }
    }
}
