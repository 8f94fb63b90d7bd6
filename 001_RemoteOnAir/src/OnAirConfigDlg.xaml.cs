/*
 * Provides a WPF dialog that edits an OnAirInfo's alias, host name and OnAir number through
 * validated bindings. The caller sets OnAirInfo and then OnAirCtrlMgr before the window loads. On
 * load the window becomes the data context, the three text boxes get their rules, and the starting
 * values are recorded. OK re-runs every rule across the visual tree through ValidateBindings,
 * flags the main window as modified only when a value changed, and closes with a true result.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using RemoteOnAir.Controls;
using System.Windows.Media;

namespace RemoteOnAir
{
    /// <summary>
    /// OnAirConfigDlg.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OnAirConfigDlg : Window
    {
	/// <summary>
	/// Window_Loaded dereferences this, so it must be assigned before the window loads.
	/// </summary>
	private OnAirInfo _onAirInfo;
	public OnAirInfo OnAirInfo
	{
	    get { return _onAirInfo;  }
	    set { _onAirInfo = value; }
	}

	/// <summary>
	/// The rules are kept as fields so that the manager and current alias reach the same instances
	/// the bindings use.
	/// </summary>
	private OnAirAliasRule  _aliasRule = new OnAirAliasRule();
	private OnAirHostRule   _hostRule = new OnAirHostRule();
	private OnAirNumRule    _numRule = new OnAirNumRule();

	private OnAirAliasRule AliasRule { get { return _aliasRule;  } }
	private OnAirHostRule  HostRule { get { return _hostRule; } }
	private OnAirNumRule   NumRule { get { return _numRule; } }



	private OnAirControlMgr _onAirCtrlMgr;
	public OnAirControlMgr OnAirCtrlMgr
	{
	    get { return _onAirCtrlMgr; }
	    // CurrAlias is copied only when OnAirInfo is already set, so assign OnAirInfo first;
	    // otherwise an edited button's unchanged alias would be reported as already existing.
	    set
	    {
		_onAirCtrlMgr = value;
		AliasRule.OnAirCtrlMgr = value;
		HostRule.OnAirCtrlMgr = value;

		/* 대기 버튼을 편집하는 경우일 때 버튼의 기존 별칭을 갱신. */
		if (_onAirInfo != null)
		{
		    AliasRule.CurrAlias = _onAirInfo.Alias;
		}
	    }
	}



	/// <summary>
	/// 과거에 설정했던 내용을 기록.
	/// </summary>
	private string PrevAlias { get; set; }
	private string PrevHost { get; set; }
	private string PrevOnAirNum { get; set; }
	private string PrevQueue { get; set; }



	public OnAirConfigDlg(string regPath)
        {
            InitializeComponent();
        }


	private void OnBtnOkClick(object sender, RoutedEventArgs e)
	{
	    if (ValidateBindings(this))
	    {
		/* 
		 * 이전에 설정했던 것과 달라진 경우에만 수정되었다는 표시를 함 
		 */
		if (PrevHost != OnAirInfo.HostName ||
		    PrevAlias != OnAirInfo.Alias ||
		    PrevQueue != OnAirInfo.QueueName ||
		    PrevOnAirNum != OnAirInfo.OnAirName)
		{
		    RemoteOnAirWindow mainWnd = Application.Current.MainWindow as RemoteOnAirWindow;
		    if (mainWnd != null)
		    {
			mainWnd.Modified = true;
		    }
		}

		// ShowDialog returns this true value; Cancel leaves DialogResult unset, so ShowDialog
		// returns false there.
		DialogResult = true;
		Close();
	    }
	    else
	    {
		MessageBox.Show(StringResources.Err_OnAir_ValidationFail, Title, MessageBoxButton.OK, MessageBoxImage.Error);
	    }
	}


	private void OnBtnCancelClick(object sender, RoutedEventArgs e)
	{
	    Close();
	}

	/* 
	 * 원격 컴퓨터 이름을 브라우징하기 위한 핸들러. 
	 * 사용자가 확인을 눌렀으면 적절한 설정을 함.
	 */
	private void OnbtnFolderSelectClick(object sender, RoutedEventArgs e)
	{
	    Unmanaged.ComputerBrowser dlg = new RemoteOnAir.Unmanaged.ComputerBrowser();
	    dlg.Title = StringResources.Header_Dlg_HostOpen;
	    if (dlg.ShowDialog())
	    {
		// With the PropertyChanged trigger, setting Text pushes the name into HostName and runs
		// HostRule at once.
		m_hostBox.Text = dlg.DisplayName;
	    }
	}

	/*
	 * Window가 로딩되었을 때.
	 */
	private void Window_Loaded(object sender, RoutedEventArgs e)
	{
	    // Bindings created in addBindings have no Source, so they resolve their paths against this
	    // DataContext.
	    DataContext = _onAirInfo;

	    // Bindings are added before the snapshot, so the recorded values are the ones UpdateSource
	    // wrote back, including OnAirName after its round trip through the converter.
	    addBindings();

	    /* 설정 내역 기록 */

	    PrevAlias = _onAirInfo.Alias;
	    PrevHost = _onAirInfo.HostName;
	    PrevQueue = _onAirInfo.QueueName;
	    PrevOnAirNum = _onAirInfo.OnAirName;
	}

	private void addBindings()
	{
	    Binding binding;

	    /* 
	     * WPF는 DataBinding 객체의 별도의 ValidationRule을 등록하는 방식으로 검증을 수행.
	     */
	    binding = new Binding("Alias");
	    binding.ValidationRules.Add(AliasRule);
	    binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
	    m_aliasBox.SetBinding(TextBox.TextProperty, binding);
	    // Forcing UpdateSource runs the rule immediately, so an empty or duplicate alias is marked
	    // before the user types anything.
	    m_aliasBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();

	    binding = new Binding("HostName");
	    binding.ValidationRules.Add(HostRule);
	    binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
	    m_hostBox.SetBinding(TextBox.TextProperty, binding);
	    m_hostBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();

	    binding = new System.Windows.Data.Binding("OnAirName");
	    // The box shows the name without its first five characters and ConvertBack restores the
	    // prefix: "OnAir3" shows as "3", and typing "7" stores "OnAir7".
	    binding.Converter = new OnAirNameToNumConverter();
	    binding.ValidationRules.Add(NumRule);
	    binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
	    m_onAirNumBox.SetBinding(TextBox.TextProperty, binding);
	    m_onAirNumBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
	}


	/// <summary>
	/// 지정된 UI 객체가 binding된 객체들에 대한 밸리데이션을 수행.
	/// </summary>
	/// <param name="parent"></param>
	/// <returns></returns>
	public static bool ValidateBindings(DependencyObject parent)
	{
	    bool isValid = true;
	    // Only properties with a local value are checked, which is where SetBinding stores a
	    // binding.
	    for (var localValueEnumerator = parent.GetLocalValueEnumerator(); localValueEnumerator.MoveNext();)
	    {
		var localValueEntry = localValueEnumerator.Current;
		if (BindingOperations.IsDataBound(parent, localValueEntry.Property))
		{
		    var binding = BindingOperations.GetBinding(parent, localValueEntry.Property);
		    foreach (var validationRule in binding.ValidationRules)
		    {
			// The rule gets the target property's value, which is the box text, not the converted
			// source value. It gets a null culture. The loop does not stop at the first failure,
			// so every failing field is marked.
			var result = validationRule.Validate(parent.GetValue(localValueEntry.Property), null);
			if (!result.IsValid)
			{
			    var bindingExpression = BindingOperations.GetBindingExpression(parent, localValueEntry.Property);
			    Validation.MarkInvalid(bindingExpression,
				new ValidationError(validationRule, bindingExpression, result.ErrorContent, null));
			    isValid = false;
			}
		    }
		}
	    }

	    int n = VisualTreeHelper.GetChildrenCount(parent);

	    // Recursion covers all visual descendants; one invalid child makes the whole result false.
	    for (int i = 0; i != n; ++i)
	    {
		if (!ValidateBindings(VisualTreeHelper.GetChild(parent, i)))
		{
		    isValid = false;
		}
	    }

	    return isValid;
	}
    }



    [ValueConversion(typeof(string), typeof(string))]
    public class OnAirNameToNumConverter : IValueConverter
    {
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	{
	    // Assumes the five-character prefix, e.g. "OnAir12" becomes "12".
	    return value.ToString().Substring(5);
	}

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	{
	    return "OnAir" + value.ToString();
	}
    }





    public class OnAirAliasRule : ValidationRule
    {
	private string m_currAlias;	/* 현재 대기 버튼의 별칭 */
	public string CurrAlias
	{
	    get
	    {
		return m_currAlias;
	    }
	    set
	    {
		m_currAlias = value;
	    }
	}


	private OnAirControlMgr m_onAirCtrlMgr;
	public OnAirControlMgr OnAirCtrlMgr
	{
	    get
	    {
		return m_onAirCtrlMgr;
	    }
	    set
	    {
		m_onAirCtrlMgr = value;
	    }
	}

	public override ValidationResult Validate(object value, CultureInfo cultureInfo)
	{
	    string alias = value as string;

	    // Without a manager every value passes, the empty string included.
	    if (m_onAirCtrlMgr == null)
	    {
		return ValidationResult.ValidResult;
	    }
	    if (alias == null || alias == "")
	    {
		return new ValidationResult(false, StringResources.Tooltip_OnAir_AliasEmpty);
	    }

	    /* 동일한 결과인 경우 */
	    if (alias == m_currAlias)
	    {
		return ValidationResult.ValidResult;
	    }


	    // Reached only for a non-empty alias that differs from the button's own, so a button being
	    // edited can keep its name.
	    if (m_onAirCtrlMgr.findOnAirByAlias(alias) != null)
	    {
		return new ValidationResult(false, string.Format(StringResources.Tooltip_OnAir_AliasExist, alias));
	    }
	    return ValidationResult.ValidResult;
	}
    }



    public class OnAirHostRule : ValidationRule
    {
	private OnAirControlMgr m_onAirCtrlMgr;
	public OnAirControlMgr OnAirCtrlMgr
	{
	    get { return m_onAirCtrlMgr; }
	    set { m_onAirCtrlMgr = value; }
	}

	public override ValidationResult Validate(object value, CultureInfo cultureInfo)
	{
	    string host = value as string;
	    // Any non-empty text passes; no format or reachability check is made.
	    if (string.IsNullOrEmpty(host))
	    {
		return new ValidationResult(false, StringResources.Tooltip_OnAir_HostEmpty);
	    }
	    return ValidationResult.ValidResult;
	}
    }



    /// <summary>
    /// Checks the OnAir number shown by OnAirNameToNumConverter: digits only, within an int.
    /// </summary>
    public class OnAirNumRule : ValidationRule
    {
	public override ValidationResult Validate(object value, CultureInfo cultureInfo)
	{
	    string num = value as string;
	    if (string.IsNullOrEmpty(num))
	    {
		return new ValidationResult(false, StringResources.Tooltip_OnAir_NumEmpty);
	    }
	    foreach (char c in num)
	    {
		// Only ASCII digits pass, so signs and whitespace, which int.TryParse would otherwise
		// accept, are rejected here.
		if (c < '0' || c > '9')
		{
		    return new ValidationResult(false, StringResources.Tooltip_OnAir_NumDigitOnly);
		}
	    }
	    int n;
	    // Digits-only text can still exceed int: "2147483648" passes the loop but fails here with
	    // the overflow message.
	    if (!int.TryParse(num, out n))
	    {
		return new ValidationResult(false, StringResources.Tooltip_OnAir_NumOverflow);
	    }
	    return ValidationResult.ValidResult;
	}
    }
}
