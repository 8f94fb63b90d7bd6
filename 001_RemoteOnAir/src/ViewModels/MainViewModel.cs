/*
 * Holds the main window's state for one numbered configuration: window bounds and state, toolbox
 * width, edit mode, project name, icon and two magnification values, most of which raise
 * PropertyChanged for binding. Several setters drive others. ProjectName, Modified,
 * ConfigurationName and ConfigurationNumber rebuild Title, ConfigurationNumber also sets the
 * registry key path that Save and Load use, and IconFileName decodes Icon from disk. Save writes
 * the values under that key and Load reads them back, so ConfigurationNumber must already be set,
 * as the constructor does. WindowState and ToolBoxWidth remember their previous values for Save
 * and for edit-mode toggling.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using RemoteOnAir.Helpers;

namespace RemoteOnAir.ViewModels
{
    public class MainViewModel : INotifyPropertyChanged
    {
        #region Consts
        /// <summary>
        /// Used until a project is loaded; only the name without its extension appears in the
        /// title.
        /// </summary>
        public static readonly string s_defaultProjectName = "NewProject.SLRemOnAirCfg";
        public static readonly double s_defaultWidth = 600.0;
        public static readonly double s_defaultHeight = 600.0;
        public static readonly int s_defaultConfigurationNumber = 1;
        public static readonly string s_defaultConfigurationName = "Configuration name";
        public static readonly double s_defaultToolBoxWidth = 250.0;
        public static readonly double s_defaultLeft = 0.0;
        public static readonly double s_defaultTop = 0.0;
        /// <summary>
        /// Pack URI of the icon built into the application's resources. It is used whenever no icon
        /// file is set or the file can't be read.
        /// </summary>
        public static readonly string s_mainIconPath = "pack://application:,,,/RemoteOnAir;Component/Resources/RemoteOnAir.ico";
        public static readonly int s_defaultMagnification = 100;
        #endregion Consts

        #region Fields
        /// <summary>
        /// Registry key of the current configuration. It is rebuilt on every ConfigurationNumber
        /// set and raises no change notification.
        /// </summary>
        private string _configurationRegistryPath;

        private static readonly PropertyChangedEventArgs _pcea_title = new PropertyChangedEventArgs("Title");
        private string _title;

        private static readonly PropertyChangedEventArgs _pcea_projectName = new PropertyChangedEventArgs("ProjectName");
        private string _projectName;

        private static readonly PropertyChangedEventArgs _pcea_modified = new PropertyChangedEventArgs("Modified");
        private bool _bModified;

        private static readonly PropertyChangedEventArgs _pcea_configurationNumber = new PropertyChangedEventArgs("ConfigurationNumber");
        private int _configurationNumber;

        private static readonly PropertyChangedEventArgs _pcea_configurationName = new PropertyChangedEventArgs("ConfigurationName");
        private string _configurationName;

        private int _simpleMagnification = s_defaultMagnification;
        private static readonly PropertyChangedEventArgs _pcea_simpleMagnification = new PropertyChangedEventArgs("SimpleMagnification");

        private int _buttonMagnification = s_defaultMagnification;
        private static readonly PropertyChangedEventArgs _pcea_buttonMagnification = new PropertyChangedEventArgs("ButtonMagnification");

        private static readonly PropertyChangedEventArgs _pcea_width = new PropertyChangedEventArgs("Width");
        private double _width = s_defaultWidth;

        private static readonly PropertyChangedEventArgs _pcea_height = new PropertyChangedEventArgs("Height");
        private double _height = s_defaultHeight;

        private static readonly PropertyChangedEventArgs _pcea_top = new PropertyChangedEventArgs("Top");
        private double _top;

        private static readonly PropertyChangedEventArgs _pcea_left = new PropertyChangedEventArgs("Left");
        private double _left;

        private static readonly PropertyChangedEventArgs _pcea_toolBoxWidth = new PropertyChangedEventArgs("ToolBoxWidth");
        private GridLength _toolBoxWidth;

        private static readonly PropertyChangedEventArgs _pcea_windowState = new PropertyChangedEventArgs("WindowState");
        private WindowState _windowState;

        private static readonly PropertyChangedEventArgs _pcea_editMode = new PropertyChangedEventArgs("EditMode");
        private bool _bEditMode;

        private static readonly PropertyChangedEventArgs _pcea_projectType = new PropertyChangedEventArgs("ProjectType");
        public enum enumProjectType
        {
            New,
            Loaded
        }
        private enumProjectType _projectType;

        private static readonly PropertyChangedEventArgs _pcea_icon = new PropertyChangedEventArgs("Icon");
        private ImageSource _icon;

        private static readonly PropertyChangedEventArgs _pcea_iconFileName = new PropertyChangedEventArgs("IconFileName");
        private string _iconFileName;

        private static readonly PropertyChangedEventArgs _pcea_autoConnect = new PropertyChangedEventArgs("AutoConnect");
        private bool _bAutoConnect;

        #endregion Fields

        #region Constructor
        /// <summary>
        /// ConfigurationNumber is set before the names so the registry path exists from the start.
        /// Each of the three setters rebuilds Title, and the last one yields "RemoteOnAir #1:
        /// Configuration name -- NewProject". Icon stays null until IconFileName is assigned.
        /// </summary>
        public MainViewModel()
        {
            ToolBoxWidth = new GridLength(s_defaultToolBoxWidth);
            ConfigurationNumber = s_defaultConfigurationNumber;
            ConfigurationName = s_defaultConfigurationName;
            ProjectName = s_defaultProjectName;
        }
        #endregion Constructor

        #region Properties
        public int SimpleMagnification
        {
            get { return _simpleMagnification; }
            set
            {
                _simpleMagnification = value;
                OnPropertyChanged(_pcea_simpleMagnification);
            }
        }
        public int ButtonMagnification
        {
            get { return _buttonMagnification; }
            set
            {
                _buttonMagnification = value;
                OnPropertyChanged(_pcea_buttonMagnification);
            }
        }

        public string ConfigurationRegistryPath
        {
            get { return _configurationRegistryPath; }
            private set
            {
                _configurationRegistryPath = value;
            }
        }
        public string Title
        {
            get { return _title; }
            private set
            {
                _title = value;
                OnPropertyChanged(_pcea_title);
            }
        }
        public string ProjectName
        {
            get { return _projectName; }
            set
            {
                _projectName = value;
                SetTitle();
                OnPropertyChanged(_pcea_projectName);
            }
        }
        public bool Modified
        {
            get { return _bModified; }
            set
            {
                _bModified = value;
                SetTitle();
                OnPropertyChanged(_pcea_modified);
            }
        }
        public int ConfigurationNumber
        {
            get { return _configurationNumber; }
            set
            {
                _configurationNumber = value;
                SetTitle();
                // Path.Combine inserts the directory separator, so number 3 gives
                // RegistryConfigPath followed by \#3, and each number gets its own key.
                ConfigurationRegistryPath = Path.Combine(DirectoryPathHelper.RegistryConfigPath, $"#{_configurationNumber}");
                OnPropertyChanged(_pcea_configurationNumber);
            }
        }
        public string ConfigurationName
        {
            get { return _configurationName; }
            set
            {
                _configurationName = value;
                SetTitle();
                OnPropertyChanged(_pcea_configurationName);
            }
        }
        public double Width
        {
            get { return _width; }
            set
            {
                _width = value;
                OnPropertyChanged(_pcea_width);
            }
        }
        public double Height
        {
            get { return _height; }
            set
            {
                _height = value;
                OnPropertyChanged(_pcea_height);
            }
        }
        public double Top
        {
            get { return _top; }
            set
            {
                _top = value;
                OnPropertyChanged(_pcea_top);
            }
        }
        public double Left
        {
            get { return _left; }
            set
            {
                _left = value;
                OnPropertyChanged(_pcea_left);
            }
        }
        public WindowState WindowState
        {
            get { return _windowState; }
            set
            {
                // Every set, even to the same value, moves the old value into PrevWindowState.
                // Save reads it to store the state held before the window was minimized.
                PrevWindowState = _windowState;
                _windowState = value;
                OnPropertyChanged(_pcea_windowState);
            }
        }
        public WindowState PrevWindowState { get; private set; }

        public GridLength ToolBoxWidth
        {
            get { return _toolBoxWidth; }
            set
            {
                // Each set records the outgoing width, and EditMode restores that width.
                PrevToolBoxWidth = _toolBoxWidth;
                _toolBoxWidth = value;
                OnPropertyChanged(_pcea_toolBoxWidth);
            }
        }
        public GridLength PrevToolBoxWidth { get; private set; }

        public bool EditMode
        {
            get { return _bEditMode; }
            set
            {
                _bEditMode = value;
                // Leaving edit mode hides the toolbox at width 0, and that assignment stores the
                // visible width as previous; entering edit mode restores it. Trace: from width
                // 250, false gives width 0 with previous 250, then true gives width 250 with
                // previous 0. The restore depends on each true following a false.
                if (!_bEditMode) ToolBoxWidth = new GridLength(0.0);
                else ToolBoxWidth = PrevToolBoxWidth;
                OnPropertyChanged(_pcea_editMode);
            }
        }
        /// <summary>
        /// Raises no PropertyChanged. Save reads it to decide whether to store the project name.
        /// </summary>
        public enumProjectType ProjectType
        {
            get { return _projectType; }
            set
            {
                _projectType = value;
            }
        }
        public ImageSource Icon
        {
            get { return _icon; }
            private set
            {
                _icon = value;
                OnPropertyChanged(_pcea_icon);
            }
        }

        public string IconFileName
        {
            get { return _iconFileName; }
            set
            {
                _iconFileName = value;
                SetIcon(_iconFileName);
                OnPropertyChanged(_pcea_iconFileName);
            }
        }
        public bool AutoConnect
        {
            get { return _bAutoConnect; }
            set
            {
                _bAutoConnect = value;
                OnPropertyChanged(_pcea_autoConnect);
            }
        }
        #endregion Properties

        #region PropertyChanges
        /// <summary>
        /// For example, number 2, name "Studio", project "Show.SLRemOnAirCfg" and Modified true
        /// give "RemoteOnAir #2: Studio -- Show*". A null name or project name formats as empty
        /// text.
        /// </summary>
        private void SetTitle()
        {
            var title = new StringBuilder();
            title.AppendFormat("RemoteOnAir #{0}: {1} -- {2}", ConfigurationNumber, ConfigurationName, Path.GetFileNameWithoutExtension(ProjectName));
            if (Modified)
                title.Append('*');
            Title = title.ToString();
        }
        /// <summary>
        /// There are three outcomes. A null or empty name gives the built-in icon, and an
        /// unreadable or undecodable file also falls back to it. If loading the built-in icon
        /// throws too, the outer catch leaves Icon null.
        /// </summary>
        private void SetIcon(string fileName)
        {
            try
            {
                if (String.IsNullOrEmpty(fileName))
                    SetDefaultIcon();
                else
                    try
                    {
                        using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                        {
                            // Only the first frame of the .ico file is used. OnLoad reads it
                            // before the stream is closed.
                            Icon = new IconBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad)?.Frames[0];
                        }
                    }
                    catch
                    {
                        SetDefaultIcon();
                    }
            }
            catch { Icon = null; }
        }
        private void SetDefaultIcon()
        {
            Icon = new IconBitmapDecoder(new Uri(s_mainIconPath, UriKind.RelativeOrAbsolute), BitmapCreateOptions.None, BitmapCacheOption.Default)?.Frames[0];
        }
        /// <summary>
        /// A null args object throws; with no subscribers, nothing is raised.
        /// </summary>
        protected void OnPropertyChanged(PropertyChangedEventArgs pcea)
        {
            if (pcea == null) throw new ArgumentNullException("pcea");
            if (PropertyChanged != null)
                PropertyChanged(this, pcea);
        }
        #endregion PropertyChanges

        public event PropertyChangedEventHandler PropertyChanged;

        #region Methods
        /// <summary>
        /// Writes the configuration to its registry key, one value per property. Each value is
        /// named by the PropertyName of the cached event args, so Save and Load agree on the names.
        /// When the window is minimized, restoreBounds supplies the position and PrevWindowState
        /// the state, so the stored values describe the window as it was before minimizing.
        /// </summary>
        public void Save(Rect restoreBounds)
        {
            double left = Left;
            double top = Top;
            WindowState ws = WindowState;

            if (ws == WindowState.Minimized)
            {
                left = restoreBounds.Left;
                top = restoreBounds.Top;
                ws = PrevWindowState;
            }
            // A null icon name is stored as empty, which Load turns back into the built-in icon. A
            // project of type New is stored with an empty name, so after Load its title shows
            // nothing after "--".
            Registry.SetValue(ConfigurationRegistryPath, _pcea_iconFileName.PropertyName, IconFileName ?? string.Empty);
            Registry.SetValue(ConfigurationRegistryPath, _pcea_configurationName.PropertyName, ConfigurationName);
            Registry.SetValue(ConfigurationRegistryPath, _pcea_projectName.PropertyName, ProjectType == enumProjectType.New ? string.Empty : ProjectName);
            // The state is stored as its enum name, for example "Maximized", which Load parses
            // back.
            Registry.SetValue(ConfigurationRegistryPath, _pcea_windowState.PropertyName, ws.ToString());

            // Position, size and magnifications use RegistryValueKind.DWord, the 32-bit integer
            // kind, and Load parses them back from their text form.
            Registry.SetValue(ConfigurationRegistryPath, _pcea_top.PropertyName, top, RegistryValueKind.DWord);
            Registry.SetValue(ConfigurationRegistryPath, _pcea_left.PropertyName, left, RegistryValueKind.DWord);

            Registry.SetValue(ConfigurationRegistryPath, _pcea_width.PropertyName, Width, RegistryValueKind.DWord);
            Registry.SetValue(ConfigurationRegistryPath, _pcea_height.PropertyName, Height, RegistryValueKind.DWord);

            Registry.SetValue(ConfigurationRegistryPath, _pcea_simpleMagnification.PropertyName, SimpleMagnification, RegistryValueKind.DWord);
            Registry.SetValue(ConfigurationRegistryPath, _pcea_buttonMagnification.PropertyName, ButtonMagnification, RegistryValueKind.DWord);
        }

        /// <summary>
        /// Reads each value back from the configuration key. Registry.GetValue returns null when
        /// the key doesn't exist, so on a first run every property keeps its current value. A
        /// missing value name under an existing key yields the default passed in. ProjectType,
        /// Modified, EditMode, AutoConnect and ConfigurationNumber are not touched.
        /// </summary>
        public void Load()
        {
            double val;
            Object obj = Registry.GetValue(ConfigurationRegistryPath, _pcea_width.PropertyName, s_defaultWidth);
            if (obj != null)
            {
                // TryParse leaves val at 0 when the text doesn't parse, and that 0 is still
                // assigned. For example, stored 800 gives Width 800, and stored "abc" gives 0.
                double.TryParse(obj.ToString(), out val);
                Width = val;
            }
            
            obj = Registry.GetValue(ConfigurationRegistryPath, _pcea_height.PropertyName, s_defaultHeight);
            if (obj != null)
            {
                double.TryParse(obj.ToString(), out val);
                Height = val;
            }
            
            obj = Registry.GetValue(ConfigurationRegistryPath, _pcea_top.PropertyName, s_defaultTop);
            if (obj != null)
            {
                double.TryParse(obj.ToString(), out val);
                Top = val;
            }
            
            obj = Registry.GetValue(ConfigurationRegistryPath, _pcea_left.PropertyName, s_defaultLeft);
            if (obj != null)
            {
                double.TryParse(obj.ToString(), out val);
                Left = val;
            }
            
            obj = Registry.GetValue(ConfigurationRegistryPath, _pcea_windowState.PropertyName, WindowState.Normal);
            if (obj != null)
            {
                try
                {
                    // An unknown name makes Enum.Parse throw. The exception is swallowed, leaving
                    // WindowState unchanged.
                    WindowState = (WindowState)Enum.Parse(typeof(WindowState), obj.ToString());
                }
                catch { }
            }
            
            // Always reset to the default width rather than read; this set also records the old
            // width as PrevToolBoxWidth.
            ToolBoxWidth = new GridLength(s_defaultToolBoxWidth);
            obj = Registry.GetValue(ConfigurationRegistryPath, _pcea_projectName.PropertyName, string.Empty);
            if (obj != null)
            {
                // An empty stored name, as Save writes for New projects, sets ProjectName to empty
                // text.
                ProjectName = obj.ToString();
            }

            obj = Registry.GetValue(ConfigurationRegistryPath, _pcea_configurationName.PropertyName, s_defaultConfigurationName);
            if (obj != null)
            {
                ConfigurationName = obj.ToString();
            }

            obj = Registry.GetValue(ConfigurationRegistryPath, _pcea_iconFileName.PropertyName, string.Empty);
            if (obj != null)
            {
                // Goes through the setter, so the icon is decoded from the file right away, or the
                // built-in one is used when the name is empty or the file is unreadable.
                IconFileName = obj.ToString();
            }

            int magnification;
            // The default is passed as the text "100", while stored DWord values come back as int.
            // ToString handles both before int.TryParse, and text that doesn't parse gives 0.
            obj = Registry.GetValue(ConfigurationRegistryPath, _pcea_simpleMagnification.PropertyName, s_defaultMagnification.ToString());
            if (obj != null)
            {
                int.TryParse(obj.ToString(), out magnification);
                SimpleMagnification = magnification;
            }

            obj = Registry.GetValue(ConfigurationRegistryPath, _pcea_buttonMagnification.PropertyName, s_defaultMagnification.ToString());
            if (obj != null)
            {
                int.TryParse(obj.ToString(), out magnification);
                ButtonMagnification = magnification;
            }

        }
        #endregion Methods
    }
}
