/*
 * This is the main window of a WPF program that edits and runs a set of on-air controls, held by
 * m_onAirCtrlMgr, along with keyboard shortcuts held by a ShortCutMgr. A project is an XML file
 * whose root RemoteOnAirConfig holds an OnAirItemMgr element and a ShortcutMgr element. load fills
 * both managers from it and makes the on-air manager the shortcut manager's action provider; save
 * writes both back. MainViewModel is also the DataContext, and its project name, project type and
 * modified flag decide which save prompts the close, new and open paths show. At Loaded the window
 * opens the project, builds the language menu, applies the icon and magnified styles, and queues
 * auto-connect; at Closing it may save, then tears down and can start a new process after a
 * language change.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using RemoteOnAir.ViewModels;
using System.ComponentModel;
using RemoteOnAir.Controls;
using RemoteOnAir.ShortCuts;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using RemoteOnAir.Unmanaged;
using System.Windows.Controls;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Media.TextFormatting;

namespace RemoteOnAir
{
    /// <summary>
    ///     メインウィンドウクラス
    /// </summary>
    public partial class RemoteOnAirWindow : Window
    {
        //MainViewModel
        private MainViewModel _mainViewModel;

        //前回のWindowStateを格納する変数
        private WindowState _prevWindowState;
        //プロセスの再起動が必要かを格納する変数
        private bool _bRestart;

        /// <summary>
        /// Holds no state of its own and passes straight through to MainViewModel, so MainViewModel
        /// must be set first; the constructor does that before anything else.
        /// </summary>
        public bool Modified
        {
            get
            {
                return MainViewModel.Modified;
            }
            set
            {
                MainViewModel.Modified = value;
            }
        }

        public MainViewModel MainViewModel
        {
            get { return _mainViewModel; }
            // The setter also sets DataContext, so bindings always point at the same view model
            // this class reads and writes.
            private set
            {
                _mainViewModel = value;
                this.DataContext = _mainViewModel;
            }
        }

        /// <summary>
        /// A single instance that load fills from the registry path; GeneralMI_Click hands this
        /// same object to its dialog and saves it afterwards.
        /// </summary>
        private readonly GeneralOptions _generalOptions = new GeneralOptions();
        public GeneralOptions GeneralOptions
        {
            get { return _generalOptions; }
        }
        /// <summary>
        /// A single instance for the window's lifetime. reset clears its ShortCuts instead of
        /// replacing it, so ShortCutMgrDlg and the key handler always work on the same object.
        /// </summary>
        private readonly ShortCutMgr _shortCutMgr = new ShortCutMgr();
        private ShortCutMgr ShortCutMgr
        {
            get { return _shortCutMgr; }
        }
        /// <summary>
        /// MainWindow_StateChanged writes this for every state except Minimized.
        /// </summary>
        private WindowState PrevWindowState { get; set; }
        //一般的なSimple状態のテキスト領域の標準サイズ
        private static readonly double s_defaultSimpleTextSize = 10.0;
        //一般的なSimple状態のイメージ領域の標準サイズ
        private static readonly double s_defaultSimpleImageSize = 20.0;

        /// <summary>
        /// Base sizes that UpdateStyles multiplies by ButtonMagnification / 100. For example, 150
        /// gives a text size of 15.0, an image width of 30.0 and a wider image width of 60.0.
        /// </summary>
        private static readonly double s_defaultButtonTextSize = 10.0;
        private static readonly double s_defaultButtonImageSize = 20.0;
        private static readonly double s_defaultButtonWiderImageSize = 40.0;

        //Simple状態のテキストスタイル名
        private static readonly string s_simpleTextStyleName = "SimpleTextStyle";
        //Simple状態のイメージスタイル名
        private static readonly string s_simpleImageStyleName = "SimpleImageStyle";

        //ボタンのテキストスタイル名
        private static readonly string s_buttonTextStyleName = "ButtonTextStyle";
        //ボタンのイメージスタイル名
        private static readonly string s_buttonImageStyleName = "ButtonImageStyle";
        //ボタンのワイドイメージスタイル名
        private static readonly string s_buttonImageWiderStyleName = "ButtonImageWiderStyle";

        /// <summary>
        ///     コンストラクタ
        /// </summary>
        /// <param name="viewModel">参照元メインビューモデル</param>
        public RemoteOnAirWindow(MainViewModel viewModel)
        {
            //メインビューモデルを参照で保持
            this.MainViewModel = viewModel;

            // よく分からないが、起動時に背面に回る不具合が修正する
            this.SourceInitialized += RemoteOnAirWindow_SourceInitialized;

            // The SourceInitialized handler is attached before InitializeComponent so the
            // hook is in place when the window handle is created.
            InitializeComponent();

            //イベントハンドラ登録
            this.Loaded += MainWindow_Loaded;
            // Closing may cancel the close. None of its teardown runs until the save prompts allow
            // the close to go ahead.
            this.Closing += this.MainWindow_Closing;
        }

        /// <summary>
        ///     設定の読み込み
        /// </summary>
        /// <param name="fileName">設定ファイルパス</param>
        private void load(string fileName)
        {
            //ファイル名が空の場合、処理しない
            if (string.IsNullOrEmpty(fileName))
            {
                // A null or empty path leaves the current project as it is and shows no message.
                return;
            }

            var confDoc = new XmlDocument();
            // Any exception in the block is caught and shown in a message box. This covers a
            // missing file, malformed XML, a null DocumentElement, or a failure inside a manager's
            // load. Settings already applied before the throw stay in place.
            try
            {
                //設定ファイルからXML一読み込み
                confDoc.Load(fileName);
                //設定ファイルからOnAir設定をロード
                var onAirNode = confDoc.DocumentElement.SelectSingleNode("OnAirItemMgr") as XmlElement;
                // A missing element reaches the manager as null, because SelectSingleNode returns
                // null and the cast keeps it null. The shortcuts, the project name and edit mode
                // are touched only when the on-air manager accepts its node.
                if (m_onAirCtrlMgr.load(onAirNode))
                {
                    //設定ファイルからショートカット設定をロード
                    var shortCutNode = confDoc.DocumentElement.SelectSingleNode("ShortcutMgr") as XmlElement;
                    // The action provider is set only if the shortcuts load, and
                    // checkActionsExisting then runs against it. If the shortcuts fail to load,
                    // the project is still marked as loaded.
                    if (ShortCutMgr.load(shortCutNode))
                    {
                        //ショートカットにアクションプロバイダー(OnAir制御マネージャ)を設定
                        ShortCutMgr.ActionProvider = m_onAirCtrlMgr;
                        //ショートカットのアクションの登録確認
                        ShortCutMgr.checkActionsExisting();
                    }
                    //タイトルにファイル名を設定し、EditModeを許可する
                    MainViewModel.ProjectName = fileName;
                    // The freshly loaded state counts as unchanged, so closing right after an open
                    // asks nothing.
                    MainViewModel.Modified = false;
                    MainViewModel.ProjectType = MainViewModel.enumProjectType.Loaded;
                    // Writing EditMode on the manager also updates MainViewModel.EditMode, through
                    // the value-changed hook added in MainWindow_Loaded.
                    setEditMode(true);
                }

                //Generalオプション情報を登録
                this.GeneralOptions.load(MainViewModel.ConfigurationRegistryPath);
            }
            catch (Exception e)
            {
                // The caption is the title of Application.Current.MainWindow, and the same holds
                // for every message box in this class.
                MessageBox.Show(e.Message, Application.Current.MainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        ///     設定の保存
        /// </summary>
        /// <param name="fileName">設定ファイルパス</param>
        private bool save(string fileName)
        {
            // Only XmlException is caught here: it is shown in a message box and false is
            // returned; other exceptions from writing the file reach the caller. On any failure
            // the project name and modified flag are left unchanged, so the user is still asked to
            // save at close.
            try
            {
                //ルートのエレメントを作りドキュメントに追加
                var confDoc = new XmlDocument();
                // The root and child element names must match the names that load looks up under
                // DocumentElement, or a saved file will not read back.
                var rootElement = confDoc.CreateElement("RemoteOnAirConfig");
                confDoc.AppendChild(rootElement);

                //OnAir設定情報を親エレメントに追加
                var onAirElement = confDoc.CreateElement("OnAirItemMgr");
                // Each manager writes into its element before that element is appended. The file
                // therefore holds OnAirItemMgr first and ShortcutMgr second.
                m_onAirCtrlMgr.save(onAirElement, confDoc);
                rootElement.AppendChild(onAirElement);

                //ショートカット設定情報を親エレメントに追加
                var shortCutElement = confDoc.CreateElement("ShortcutMgr");
                // The shortcut manager writes its own settings the same way, into its element
                // before it is appended.
                ShortCutMgr.save(shortCutElement, confDoc);
                rootElement.AppendChild(shortCutElement);

                //XMLファイルの保存
                confDoc.Save(fileName);

                //タイトルにファイル名を設定し、Modifyを許可しない
                MainViewModel.ProjectName = fileName;
                // This runs only after the file is written. A project saved from New becomes
                // Loaded, so later saves through SaveMI_Click go straight to this path with no
                // dialog.
                MainViewModel.Modified = false;
                MainViewModel.ProjectType = MainViewModel.enumProjectType.Loaded;
                return true;
            }
            catch (XmlException e)
            {
                // Other exceptions, such as I/O errors from confDoc.Save, are not caught here and
                // reach the caller. On a false return the name and modified flag stay unchanged,
                // so the user is still asked to save later.
                MessageBox.Show(e.Message, Application.Current.MainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
        }

        /// <summary>
        ///     言語メニュー群を作成し、言語メニューに追加する
        /// </summary>
        private void fillLanguageMenu()
        {
            //現在設定されているカルチャー
            var app = Application.Current as App;

            //カルチャーメニューを作成、追加する
            foreach (var culture in app.CultureMgr.Cultures)
            {
                var languageMenuItem = new MenuItem();
                // The header is the culture's NativeName with its first character upper-cased.
                // languageMI_Click passes this exact header string to setCurrCulture, so both
                // sides must agree on the format.
                languageMenuItem.Header = string.Format("{0}{1}", culture.NativeName[0].ToString().ToUpper(), culture.NativeName.Substring(1));

                //現在設定されているカルチャーと一致した場合、Checkedにする
                if (string.Compare(culture.Name, app.CultureMgr.CurrCulture.Name) == 0)
                {
                    // The item is checked when its culture name equals the current culture's name
                    // under string.Compare.
                    languageMenuItem.IsChecked = true;
                }
                // Every language item shares one click handler, which reads the item's Header to
                // find out which culture was chosen.
                languageMenuItem.Click += languageMI_Click;

                m_menuItemLanguage.Items.Add(languageMenuItem);
            }
        }

        /// <summary>
        /// オートコネクトが有効な場合オンエアボタンを押す
        /// </summary>
        private void autoConnect()
        {
            // Nothing happens unless the view model's AutoConnect flag is set.
            if (MainViewModel.AutoConnect)
            {
                // Edit mode is turned off before all on-air controls are run.
                setEditMode(false);

                //Autoオプションがtrueの場合、全オンエアーボタンを押す
                m_onAirCtrlMgr.runAllOnAirs();
            }
        }

#region イベントハンドラ

        /// <summary>
        /// SourceInitialized is raised once the window handle exists, so AttachWndProc finds a
        /// handle that is not zero.
        /// </summary>
        private void RemoteOnAirWindow_SourceInitialized(object sender, EventArgs e)
        {
            AttachWndProc();
        }

        /// <summary>
        /// The work here runs in a fixed order: hook the edit-mode change, load the project, build
        /// the language menu, queue auto-connect, then apply the icon and the styles.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //OnAir編集モードの通知イベント登録
            DependencyPropertyDescriptor.FromProperty(OnAirControlMgr.EditModeProperty, typeof(OnAirControlMgr))
                .AddValueChanged(this.m_onAirCtrlMgr, this.OnOnAirControlMgrEditModeChanged);

            //オプション設定読み込み
            // Only a saved project has a full path; the default name of a new one is no file.
            if (System.IO.Path.IsPathRooted(MainViewModel.ProjectName))
            {
                // A new project's default name is not a rooted path, so only a saved project path
                // is loaded.
                load(MainViewModel.ProjectName);
            }

            //言語リストメニューの作成
            fillLanguageMenu();

            //Autoオプションがtrueの場合、全オンエアーボタンを押す
            // 安心して使うために VewModelをセットしてから 
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // BeginInvoke queues autoConnect on the dispatcher instead of running it here. It
                // therefore runs after the rest of this handler has loaded the project and applied
                // the icon and styles.
                autoConnect();
            }), new object[0]);

            //アイコンの読み込み
            LoadIconFromViewModel();

            //スタイルの更新
            UpdateStyles();
        }

        /// <summary>
        /// Failures fall back in two steps. If the custom file fails to open or decode, the inner
        /// catch loads the default icon. If the default also throws, the outer catch leaves the
        /// window with no icon. With no file name given, it goes straight to the default.
        /// </summary>
        private void LoadIconFromViewModel()
        {
            try
            {
                if (string.IsNullOrEmpty(MainViewModel.IconFileName))
                {//画像ファイルの指定がない場合は、標準アイコンを読み込む
                    LoadDefaultIconFromViewModel();
                }
                else
                {
                    try
                    {
                        //カスタムアイコンファイルの読み込み
                        using (var stream = new System.IO.FileStream(MainViewModel.IconFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                        {
                            // BitmapCacheOption.OnLoad reads the frames here, before the using
                            // block closes the stream.
                            var decoder = new IconBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                            // Only the first frame of the ICO file becomes the window icon.
                            Icon = decoder?.Frames[0];
                        }
                    }
                    catch
                    {
                        //読み込み失敗したら標準アイコンを読み込む
                        LoadDefaultIconFromViewModel();
                    }
                }
            }
            catch
            {//アイコン読み込みがまともにできない場合はアイコンなしにする
                Icon = null;
            }
        }

        /// <summary>
        /// Exceptions are not handled here. The only caller wraps this call in a try block and
        /// clears the icon on failure.
        /// </summary>
        private void LoadDefaultIconFromViewModel()
        {
            //標準アイコンの読み込み
            var decoder = new IconBitmapDecoder(
                new Uri(MainViewModel.s_mainIconPath, UriKind.RelativeOrAbsolute),
                BitmapCreateOptions.None, BitmapCacheOption.Default);
            Icon = decoder?.Frames[0];
        }

        /// <summary>
        /// There are three cases. A new, modified project asks for Save As. A loaded, modified
        /// project asks to save to its own path. An unmodified project asks nothing. Answering Yes
        /// but then failing or cancelling the save cancels the close; answering No closes without
        /// saving.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            //保存条件確認
            if ((MainViewModel.ProjectType == MainViewModel.enumProjectType.New) && MainViewModel.Modified)
            {
                // Yes saves through internalSaveAs, No closes without saving, and Cancel stops the
                // close.
                var result = MessageBox.Show(StringResources.Qst_MainWnd_SaveNewFile, Application.Current.MainWindow.Title, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    //ダイアログで対象ファイル名を入手
                    //internalSaveAs内で保存するのでここでは何もしない
                    if (!internalSaveAs())
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                else if (result == MessageBoxResult.Cancel)
                {//Cancelの場合は終了を中断する
                    e.Cancel = true;
                    return;
                }
            }
            else if (MainViewModel.Modified)
            {
                // The prompt text is formatted with the current project path as its argument.
                var result = MessageBox.Show(string.Format(StringResources.Qst_MainWnd_SaveChanges, MainViewModel.ProjectName),
                        Application.Current.MainWindow.Title,
                        MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    //変更を保存し、それから終了する
                    if (!save(MainViewModel.ProjectName))
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                else if (result == MessageBoxResult.Cancel)
                {//Cancelの場合は終了を中断する
                    e.Cancel = true;
                    return;
                }
            }

            //終了処理を実施する   
            MainViewModel.Save(this.RestoreBounds);

            //OnAirコントロールのStopAirコントロールの実行
            m_onAirCtrlMgr.removeAllOnAirCtrls();

            // The hook is removed while the window handle still exists, during Closing rather than
            // after the window is closed.
            DetachWndProc();

            //通知を受けた後、すぐに作動してしまわないように通知先を解除する
            DependencyPropertyDescriptor.FromProperty(OnAirControlMgr.EditModeProperty, typeof(OnAirControlMgr))
                .RemoveValueChanged(this.m_onAirCtrlMgr, this.OnOnAirControlMgrEditModeChanged);

            //言語変更に伴ったプロセスの再起動
            if (_bRestart)
            {
                // The restart is reached only after every prompt has allowed the close and the
                // teardown has run. The new process starts from the same executable while this one
                // goes on closing.
                var pProcess = new System.Diagnostics.Process();
                pProcess.StartInfo.FileName = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
                // Arguments are "#" plus the configuration number, with " -connect" added when
                // AutoConnect is set. For example, configuration 2 with AutoConnect gives "#2
                // -connect".
                pProcess.StartInfo.Arguments = MainViewModel.AutoConnect ? string.Format("#{0} -connect", MainViewModel.ConfigurationNumber) : string.Format("#{0}", MainViewModel.ConfigurationNumber);
                pProcess.Start();
            }
        }

        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            //最小化以外になるときは前回のWindowStateを保存する
            if (WindowState != WindowState.Minimized)
            {
                // Minimized is never stored, so the value is the last normal or maximized state.
                PrevWindowState = WindowState;
            }
        }

        /// <summary>
        ///     ウィンドウのキーダウンイベント処理
        /// </summary>
        /// <param name="e">キーイベント</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            //修飾キーの場合は何もせず終了
            if ((e.Key == Key.LeftAlt) || (e.Key == Key.RightAlt) || (e.SystemKey == Key.LeftAlt) || (e.SystemKey == Key.RightAlt) ||
                (e.Key == Key.LeftCtrl) || (e.Key == Key.RightCtrl) || (e.SystemKey == Key.LeftCtrl) || (e.SystemKey == Key.RightCtrl) ||
                (e.Key == Key.LeftShift) || (e.Key == Key.RightShift) || (e.SystemKey == Key.LeftShift) || (e.SystemKey == Key.RightShift))
            {
                // A press of Alt, Ctrl or Shift on its own is ignored and not marked handled. The
                // combination is processed when the non-modifier key arrives, with
                // Keyboard.Modifiers giving the keys held down.
                return;
            }

            // While Alt is held, WPF reports Key.System and the real key is in SystemKey. That is
            // why both branches build the key from whichever field holds it.
            ShortCutKey shortCutKey = null;
            //押されたキー情報を登録
            if (e.Key == Key.System)
            {
                //Altキーが押されているが、Altキーが入力されたわけではないので SystemKeyを使用する
                shortCutKey = new ShortCutKey(e.SystemKey, Keyboard.Modifiers);
            }
            else
            {
                shortCutKey = new ShortCutKey(e.Key, Keyboard.Modifiers);
            }

            //Shortcut異常に使用できないキーを押下した場合、現在の動作を停止する
            if (ShortCutMgr.NotAssignableKeys.Contains(shortCutKey))
            {
                //実行している動作を全て停止する
                m_onAirCtrlMgr.processKeyDown(shortCutKey);
                //次のキーハンドラは呼び出さない
                e.Handled = true;
                // Keys in NotAssignableKeys go to the on-air manager instead of the shortcut
                // lookup, and are marked handled so they go no further.
                return;
            }

            //ショートカットキー検索＆実行
            ShortCutMgr.processKey(shortCutKey);
            // Every other key is marked handled whether or not a shortcut matched. Because the
            // preview and bubbling key events share their arguments, child KeyDown handlers do not
            // see the key unless they are registered for handled events.
            e.Handled = true;
        }

        private void AddOnAir_click(object sender, RoutedEventArgs e)
        {
            var configDlg = new OnAirConfigDlg(MainViewModel.ConfigurationRegistryPath);

            // The dialog edits this new OnAirInfo in place. It is added only if the dialog returns
            // true and the manager's addOnAirCtrl accepts it.
            var onAirInfo = new OnAirInfo("OnAir1");
            configDlg.OnAirInfo = onAirInfo;
            configDlg.OnAirCtrlMgr = m_onAirCtrlMgr;

            configDlg.Owner = this;
            var result = configDlg.ShowDialog();
            // ShowDialog returns a nullable bool, so both HasValue and Value are checked before
            // the add is tried.
            if (result.HasValue && result.Value && m_onAirCtrlMgr.addOnAirCtrl(onAirInfo))
            {
                //Shortcutのアクションプロバイダーに設定の追加
                ShortCutMgr.ActionProvider = m_onAirCtrlMgr;
            }
        }

        private void RemoveAllOnAir_click(object sender, RoutedEventArgs e)
        {
            // All controls are removed only if the user confirms.
            var res = MessageBox.Show(StringResources.Qst_MainWnd_RemoveAllOnAir, Application.Current.MainWindow.Title, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (res == MessageBoxResult.Yes)
            {
                m_onAirCtrlMgr.removeAllOnAirCtrls();
            }
        }

        private void RemoveOnAir_click(object sender, RoutedEventArgs e)
        {
            // Nothing is asked when no control is selected.
            if (m_onAirCtrlMgr.SelectedOnAirCtrl != null)
            {
                var res = MessageBox.Show(StringResources.Qst_MainWnd_RemoveOneOnAir, Application.Current.MainWindow.Title, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (res == MessageBoxResult.Yes)
                {
                    m_onAirCtrlMgr.removeSelectedOnAirCtrl();
                }
            }
        }

        /// <summary>
        /// The dialog receives the window's own ShortCutMgr, so any changes made there apply to key
        /// handling at once.
        /// </summary>
        private void ShortCutConfig_click(object sender, RoutedEventArgs e)
        {
            //設定レジストリファイルパスの設定
            new ShortCutMgrDlg(MainViewModel.ConfigurationRegistryPath, this, ShortCutMgr) { Owner = this }.ShowDialog();
        }

        /**
         * @brief   「アプリケーション設定」メニューがクリックされたときに実行されるイベントハンドラです。
         * 
         * @param   sender  イベントのソース
         * @param   e       イベント データ
        **/
        private void miConfigurationSettings_Click(object sender, RoutedEventArgs e)
        {
            // The settings view model is a copy filled from the main view model. Values go back
            // only when the dialog returns true, and then the styles and the icon are rebuilt from
            // them.
            var viewModel = new ViewModels.ConfigurationSettingsViewModel();
            viewModel.FromMainViewModel(this.MainViewModel);

            var view = new Views.ConfigurationSettingsView(viewModel)
            {
                Owner = this
            };

            var result = view.ShowDialog();

            if (result.HasValue && result.Value)
            {
                view.ViewModel.ToMainViewModel(this.MainViewModel);
                this.UpdateStyles();
                this.LoadIconFromViewModel();
            }
        }

        /// <summary>
        /// Returns true only if all five style keys resolve through the resource lookup.
        /// UpdateStyles depends on this, so the styles must already exist somewhere in that lookup.
        /// </summary>
        private bool CheckStylesExistence()
        {
            return this.TryFindResource(s_simpleTextStyleName) != null
                && this.TryFindResource(s_simpleImageStyleName) != null
                && this.TryFindResource(s_buttonTextStyleName) != null
                && this.TryFindResource(s_buttonImageStyleName) != null
                && this.TryFindResource(s_buttonImageWiderStyleName) != null;
        }

        /**
         * @brief   文字・アイコンサイズスタイルを更新します。
        **/
        private void UpdateStyles()
        {
            // If any of the styles is missing, the magnification settings are ignored and the
            // existing styles stay.
            if (!this.CheckStylesExistence())
            {
                return;
            }

            // Magnifications are percentages turned into factors. ButtonMagnification 150 gives
            // 1.5, and SimpleMagnification 80 gives 0.8, so the simple text size becomes 8.0 and
            // the simple image width 16.0.
            double btnFactor = this.MainViewModel.ButtonMagnification / 100.0;
            double simpleFactor = this.MainViewModel.SimpleMagnification / 100.0;

            Style style = new Style();
            style.Setters.Add(new Setter(TextBlock.FontSizeProperty, s_defaultButtonTextSize * btnFactor));
            // A new Style is stored under the same key in the window's own Resources. Elements
            // that use the key as a DynamicResource pick up the change, while StaticResource uses
            // keep the old style.
            this.Resources[s_buttonTextStyleName] = style;

            style = new Style();
            // The image styles set only Width; the text styles set only TextBlock.FontSize.
            style.Setters.Add(new Setter(WidthProperty, s_defaultButtonImageSize * btnFactor));
            this.Resources[s_buttonImageStyleName] = style;

            style = new Style();
            style.Setters.Add(new Setter(WidthProperty, s_defaultButtonWiderImageSize * btnFactor));
            this.Resources[s_buttonImageWiderStyleName] = style;

            style = new Style();
            style.Setters.Add(new Setter(WidthProperty, s_defaultSimpleImageSize * simpleFactor));
            this.Resources[s_simpleImageStyleName] = style;

            style = new Style();
            style.Setters.Add(new Setter(TextBlock.FontSizeProperty, s_defaultSimpleTextSize * simpleFactor));
            this.Resources[s_simpleTextStyleName] = style;
        }

        /// <summary>
        /// This and the other Align handlers act only on the selected control and do nothing when
        /// none is selected.
        /// </summary>
        private void AlignBottom_click(object sender, RoutedEventArgs e)
        {
            if (m_onAirCtrlMgr.SelectedOnAirCtrl != null)
            {
                m_onAirCtrlMgr.SelectedOnAirCtrl.AlignBottom();
            }
        }

        /// <summary>
        /// As above, it does nothing without a selected control.
        /// </summary>
        private void AlignHorizontalCenter_click(object sender, RoutedEventArgs e)
        {
            if (m_onAirCtrlMgr.SelectedOnAirCtrl != null)
            {
                m_onAirCtrlMgr.SelectedOnAirCtrl.AlignHorizontalCenter();
            }
        }

        /// <summary>
        /// As above, it does nothing without a selected control.
        /// </summary>
        private void AlignVerticalCenter_click(object sender, RoutedEventArgs e)
        {
            if (m_onAirCtrlMgr.SelectedOnAirCtrl != null)
            {
                m_onAirCtrlMgr.SelectedOnAirCtrl.AlignVerticalCenter();
            }
        }

        /// <summary>
        /// As above, it does nothing without a selected control.
        /// </summary>
        private void AlignLeft_click(object sender, RoutedEventArgs e)
        {
            if (m_onAirCtrlMgr.SelectedOnAirCtrl != null)
            {
                m_onAirCtrlMgr.SelectedOnAirCtrl.AlignLeft();
            }
        }

        /// <summary>
        /// As above, it does nothing without a selected control.
        /// </summary>
        private void AlignRight_click(object sender, RoutedEventArgs e)
        {
            if (m_onAirCtrlMgr.SelectedOnAirCtrl != null)
            {
                m_onAirCtrlMgr.SelectedOnAirCtrl.AlignRight();
            }
        }

        /// <summary>
        /// As above, it does nothing without a selected control.
        /// </summary>
        private void AlignTop_click(object sender, RoutedEventArgs e)
        {
            if (m_onAirCtrlMgr.SelectedOnAirCtrl != null)
            {
                m_onAirCtrlMgr.SelectedOnAirCtrl.AlignTop();
            }
        }

        /// <summary>
        /// Fills the toolbox (shown in edit mode) with one disabled sample of each block type; a
        /// block dragged from it onto a row's canvas becomes a new DesignerItem there.
        /// </summary>
        private void Toolbox_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (Type blockType in OnAirItemStorage.ItemTypes)
            {
                // Each item is created from its type name. Any result that is not a UIElement is
                // skipped.
                var block = OnAirItemStorage.createItem(blockType.Name) as UIElement;
                if (block != null)
                {
                    // The sample is disabled so it does not react to clicks, and the Viewbox
                    // scales it to fit the toolbox item.
                    block.IsEnabled = false;
                    m_toolbox.Items.Add(new Designer.ToolboxItem { Content = new Viewbox { Child = block }, ToolTip = OnAirToolTipStorage.getToolTip(blockType.Name) });
                }
            }
        }

        /// <summary>
        /// オンエアリストの新規作成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NewMI_Click(object sender, RoutedEventArgs e)
        {
            // If checkModified returns false, the user cancelled a prompt or a save failed, and
            // the current project is kept.
            if (!checkModified())
            {//保存確認で中断された場合は処理を中断する 
                return;
            }

            //各項目のリセット
            reset();

            //表示ファイル名をデフォルトにリセットし、新規状態にする
            MainViewModel.ProjectName = MainViewModel.s_defaultProjectName;
            MainViewModel.ProjectType = MainViewModel.enumProjectType.New;
            // Modified is cleared last, so the empty new project asks nothing on close until it is
            // edited.
            MainViewModel.Modified = false;
        }

        /// <summary>
        /// オンエアーリストの保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveMI_Click(object sender, RoutedEventArgs e)
        {
            // A New project has no file path yet, so saving goes through the Save As dialog
            // instead.
            if (MainViewModel.ProjectType == MainViewModel.enumProjectType.New)
            {//新規ファイルの場合は名前をつけて保存と同じ処理をする
                SaveAsMI_Click(null, null);
                return;
            }

            save(MainViewModel.ProjectName);
        }

        /// <summary>
        /// オンエアーリストを名前をつけて保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveAsMI_Click(object sender, RoutedEventArgs e)
        {
            // The result is not used, because a failed or cancelled save already leaves the
            // project state unchanged.
            internalSaveAs();
        }

        /// <summary>
        /// オンエアリストを開く
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenMI_Click(object sender, RoutedEventArgs e)
        {
            // Unsaved changes are dealt with before the open dialog is shown.
            if (!checkModified())
            {//保存確認で中断された場合は処理を中断する 
                return;
            }

            //ダイアログを開いて読み込み元ファイルを特定する
            var openFileDlg = new Microsoft.Win32.OpenFileDialog();
            // The dialog starts from a directory derived from the current project path.
            openFileDlg.InitialDirectory = RemoteOnAir.Helpers.DirectoryPathHelper.GetInitialDirectory(MainViewModel.ProjectName);
            openFileDlg.Filter = StringResources.FileDlg_Filter;
            var result = openFileDlg.ShowDialog();
            if (result.HasValue && result.Value)
            {
                load(openFileDlg.FileName);
            }
        }

        private void ExitMI_Click(object sender, RoutedEventArgs e)
        {
            // Close goes through MainWindow_Closing, so the usual save prompts still apply.
            Close();
        }

        private void CutMI_Click(object sender, RoutedEventArgs e)
        {
            // Cut is a copy followed by deleting the selected items, in that order.
            m_onAirCtrlMgr.copy();
            m_onAirCtrlMgr.deleteSelectedItems();
        }

        private void CopyMI_Click(object sender, RoutedEventArgs e)
        {
            m_onAirCtrlMgr.copy();
        }

        private void PasteMI_Click(object sender, RoutedEventArgs e)
        {
            m_onAirCtrlMgr.paste();
        }

        private void DeleteMI_Click(object sender, RoutedEventArgs e)
        {
            m_onAirCtrlMgr.deleteSelectedItems();
        }

        private void SelectAllMI_Click(object sender, RoutedEventArgs e)
        {
            m_onAirCtrlMgr.selectAll();
        }

        private void ConnectMI_Click(object sender, RoutedEventArgs e)
        {
            // Connect, Disconnect and Config act only on the selected control and do nothing
            // without one.
            if (m_onAirCtrlMgr.SelectedOnAirCtrl != null)
            {
                m_onAirCtrlMgr.SelectedOnAirCtrl.connect();
            }
        }

        private void DisconnectMI_Click(object sender, RoutedEventArgs e)
        {
            if (m_onAirCtrlMgr.SelectedOnAirCtrl != null)
            {
                m_onAirCtrlMgr.SelectedOnAirCtrl.disconnect();
            }
        }

        private void ConfigMI_Click(object sender, RoutedEventArgs e)
        {
            if (m_onAirCtrlMgr.SelectedOnAirCtrl != null)
            {
                m_onAirCtrlMgr.SelectedOnAirCtrl.configOnAir();
            }
        }

        /// <summary>
        /// 言語メニューが押された場合に記録している言語割り当てと処理する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void languageMI_Click(object sender, RoutedEventArgs e)
        {
            // The item's Header string is the key passed to setCurrCulture. A sender that is not a
            // MenuItem, or a header that is not a string, is ignored.
            var menu = sender as MenuItem;
            var app = Application.Current as App;

            if (menu != null)
            {
                var lang = menu.Header as string;
                if(lang != null)
                {
                    if (app.CultureMgr.setCurrCulture(lang))
                    {
                        //言語変更されたらプロセスの再起動が必要。終了処理を走らせる
                        if (!menu.IsChecked)
                        {
                            resetCheckToLangMI();
                            menu.IsChecked = true;
                            _bRestart = true;
                            Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This mirrors the manager's EditMode into the view model whenever the value changes.
        /// Closing removes the hook again.
        /// </summary>
        private void OnOnAirControlMgrEditModeChanged(object sender, EventArgs e)
        {
            var onAirCtrlMgr = sender as OnAirControlMgr;
            if (onAirCtrlMgr != null)
            {
                MainViewModel.EditMode = onAirCtrlMgr.EditMode;
            }
        }

#endregion イベントハンドラ

        /// <summary>
        /// WndProc処理関数の登録
        /// </summary>
        private void AttachWndProc()
        {
            // A zero handle means the window source does not exist yet, and no hook is added.
            var hwnd = new WindowInteropHelper(this).Handle;
            if (hwnd != IntPtr.Zero)
            {
                var source = HwndSource.FromHwnd(hwnd);
                source.AddHook(this.WndProc);
            }
        }

        /// <summary>
        /// WndProc処理関数の登録を削除
        /// </summary>
        private void DetachWndProc()
        {
            // This is the same handle lookup as AttachWndProc; a zero handle means there is no
            // hook to remove.
            var hwnd = new WindowInteropHelper(this).Handle;
            if (hwnd != IntPtr.Zero)
            {
                var source = HwndSource.FromHwnd(hwnd);
                source.RemoveHook(this.WndProc);
            }
        }

        /// <summary>
        /// WndProcメッセージ判定処理 (復帰指令受信処理)
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // The window is restored only when WM_WND_ACTIVATE carries this window's
            // ConfigurationNumber in wParam. Other values are ignored, so each configuration's
            // window answers only its own number.
            if (msg == UnmanagedMethods.WM_WND_ACTIVATE)
            {
                if (wParam.ToInt32() == MainViewModel.ConfigurationNumber)
                {
                    UnmanagedMethods.ShowWindow(hwnd, (int)UnmanagedMethods.SHOW_WINDOW.SW_RESTORE);
                }
            }

            // It returns zero and leaves handled false, so every message, this one included, still
            // goes on to default processing.
            return IntPtr.Zero;
        }
        /// <summary>
        ///     言語一覧のメニューのChecked設定をすべてリセットする
        /// </summary>
        private void resetCheckToLangMI()
        {
            //カルチャーメニューからCheckedにしているものを近い
            foreach (MenuItem menuItem in m_menuItemLanguage.Items)
            {
                // Clears every check so that only the newly chosen item ends up checked.
                menuItem.IsChecked = false;
            }
        }

        /// <summary>
        /// EditMode状態の変更
        /// </summary>
        /// <param name="bState">EditMode設定(true:EditModeを許可する、false:実行モードにする)</param>
        private void setEditMode(bool bState)
        {
            // The change reaches MainViewModel.EditMode through the value-changed hook on the
            // manager.
            m_onAirCtrlMgr.EditMode = bState;
        }

        /// <summary>
        ///     状態を初期化する
        /// </summary>
        private void reset()
        {
            //変数のリセット
            m_onAirCtrlMgr.removeAllOnAirCtrls();
            // The shortcut list is cleared and its provider dropped, so no key runs an action on a
            // control that has been removed.
            ShortCutMgr.ShortCuts.Clear();
            ShortCutMgr.ActionProvider = null;

            //EditModeを解放する
            setEditMode(true);
        }

        /// <summary>
        /// 必ず対象ファイル名を取得するためのダイアログを表示する
        /// </summary>
        /// <returns>ダイアログでOKを押されたらtrue、キャンセルされた場合はfalse</returns>
        private bool internalSaveAs()
        {
            // On OK the file is saved at once; the return value tells callers whether a file was
            // chosen and saved.
            var saveFileDlg = new Microsoft.Win32.SaveFileDialog();
            // The dialog starts from a directory derived from the current project path.
            saveFileDlg.InitialDirectory = RemoteOnAir.Helpers.DirectoryPathHelper.GetInitialDirectory(MainViewModel.ProjectName);
            saveFileDlg.Filter = StringResources.FileDlg_Filter;
            var result = saveFileDlg.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // On OK the file is saved at once. The return value tells callers whether a file
                // was chosen and saved.
                return save(saveFileDlg.FileName);
            }
            return false;
        }

        /// <summary>
        ///     About開く
        /// </summary>
        private void ShowAboutDialog()
        {
            try
            {
                //コモンのハイパーリンクありダイアログの使用
                var aboutDlgType = Marshal.GetTypeFromCLSID(new Guid("92B01CAD-E832-4516-AE94-EB0BD965EDB6"));
                var dlg = Activator.CreateInstance(aboutDlgType) as SLAboutDialogLib.IShowAboutDlgDispatch;
                var strDlg = dlg as SLAboutDialogLib.ISLAboutSetString;
                // The string and extra-info interfaces are optional. Each is used only if the
                // object implements it.
                if (strDlg != null)
                {
                    //説明文に埋め込むテキストをセット
                    strDlg.SetString(3, StringResources.ProgramDescription);
                }
                var addDlg = dlg as SLAboutDialogLib.ISLAboutAddInfo;
                if (addDlg != null)
                {
                    addDlg.SetAddInfo(StringResources.AboutDialog_AddInfo_AddInfo.Replace("\\n", Environment.NewLine), StringResources.AboutDialog_AddInfo_Button, StringResources.AboutDialog_AddInfo_Caption);
                }
                var iconIndex = 1;
                // The owner handle and the module instance are passed as 64-bit integers, along
                // with the LCID of the current UI culture.
                dlg.ShowAboutDlg2(new WindowInteropHelper(this).Handle.ToInt64(),
                    Marshal.GetHINSTANCE(this.GetType().Module).ToInt64(),
                    32512, iconIndex, Thread.CurrentThread.CurrentUICulture.TextInfo.LCID);
            }
            catch
            {
                //コモンのコンポーネントが読み込めないときは内製ダイアログの使用
                var aboutWnd = new AboutWindow { Owner = Application.Current.MainWindow };
                aboutWnd.ShowDialog();
            }
        }

        private void AboutMI_Click(object sender, RoutedEventArgs e)
        {
            this.ShowAboutDialog();
        }

        private void GeneralMI_Click(object sender, RoutedEventArgs e)
        {
            // The dialog edits the window's GeneralOptions object. The Owner set in the
            // initializer is replaced by this window on the next line.
            var dlg = new GeneralOptionsDlg(MainViewModel.ConfigurationRegistryPath)
            {
                Owner = Application.Current.MainWindow,
                GeneralOptions = this.GeneralOptions
            };

            dlg.Owner = this;
            dlg.ShowDialog();
            // Only an OK result saves the options to the registry path and refreshes every on-air
            // control.
            if (dlg.DialogResult == true)
            {
                this.GeneralOptions.save(MainViewModel.ConfigurationRegistryPath);
                m_onAirCtrlMgr.updateOnAirControls();
            }
        }

        /// <summary>
        /// Returns false when the user cancels the prompt or the Save As dialog, or the save
        /// fails; the prompts and outcomes are the same as in MainWindow_Closing.
        /// </summary>
        private bool checkModified()
        {
            //保存条件確認
            if ((MainViewModel.ProjectType == MainViewModel.enumProjectType.New) && MainViewModel.Modified)
            {
                // A new, modified project asks for Save As; a Cancel in the Save As dialog returns
                // false.
                var result = MessageBox.Show(StringResources.Qst_MainWnd_SaveNewFile, Application.Current.MainWindow.Title, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    //ダイアログで対象ファイル名を入手
                    //internalSaveAs内で保存するのでここでは何もしない
                    if (!internalSaveAs())
                    {
                        return false;
                    }
                }
                else if (result == MessageBoxResult.Cancel)
                {
                    //Cancelの場合は処理を中断
                    return false;
                }
            }
            else if (MainViewModel.Modified)
            {
                // A loaded, modified project asks to save to its own path; the text names the
                // project path.
                var result = MessageBox.Show(string.Format(StringResources.Qst_MainWnd_SaveChanges, MainViewModel.ProjectName),
                        Application.Current.MainWindow.Title,
                        MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    //変更を保存
                    if (!save(MainViewModel.ProjectName))
                    {
                        return false;
                    }
                }
                else if (result == MessageBoxResult.Cancel)
                {//Cancelの場合は処理を中断する
                    return false;
                }
            }
            // Reached when nothing is modified, when the user answered No, or after a successful
            // save.
            return true;
        }
    }
}
