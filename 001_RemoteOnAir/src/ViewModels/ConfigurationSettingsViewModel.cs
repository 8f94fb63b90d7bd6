/*
 * Keeps an editable copy of a configuration's name, icon file path and two magnification values,
 * and the settings dialog window uses it as its data context. FromMainViewModel fills it from a
 * MainViewModel and ToMainViewModel writes the four values back, so dialog edits reach the main
 * view model only when ToMainViewModel is called. CanClear is derived from IconFileName on every
 * set. Every property setter raises PropertyChanged with a cached event-args instance.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace RemoteOnAir.ViewModels
{
    public class ConfigurationSettingsViewModel : INotifyPropertyChanged, ICloneable
    {
        #region Fields
        private static readonly PropertyChangedEventArgs _pcea_configurationName = new PropertyChangedEventArgs("ConfigurationName");
        private static readonly PropertyChangedEventArgs _pcea_iconFileName = new PropertyChangedEventArgs("IconFileName");
        /// <summary>
        /// Each event-args object is created once per property and reused for every notification.
        /// Its name must match the property name, or bindings will not refresh.
        /// </summary>
        private static readonly PropertyChangedEventArgs _pcea_canClear = new PropertyChangedEventArgs("CanClear");

        private int _simpleMagnification;
        private static readonly PropertyChangedEventArgs _pcea_simpleMagnification = new PropertyChangedEventArgs("SimpleMagnification");

        private int _buttonMagnification;
        private static readonly PropertyChangedEventArgs _pcea_buttonMagnification = new PropertyChangedEventArgs("ButtonMagnification");

        private string _configurationName;
        private string _iconFileName;
        private bool _bCanClear;
        #endregion Fields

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

        public string ConfigurationName
        {
            get { return _configurationName; }
            set
            {
                _configurationName = value;
                OnPropertyChanged(_pcea_configurationName);
            }
        }
        public string IconFileName
        {
            get { return _iconFileName; }
            set
            {
                _iconFileName = value;
                // CanClear is recomputed before IconFileName's own notification, so a null or
                // empty path gives false. For example, "a.ico" gives true and String.Empty gives
                // false.
                CanClear = !String.IsNullOrEmpty(_iconFileName);
                OnPropertyChanged(_pcea_iconFileName);
            }
        }
        public bool CanClear
        {
            get { return _bCanClear; }
            set
            {
                _bCanClear = value;
                OnPropertyChanged(_pcea_canClear);
            }
        }
        #endregion Properties

        #region PropertyChanges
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
        /// Builds a new instance with the four values copied. CanClear matches IconFileName because
        /// the initializer goes through that setter, and no PropertyChanged subscribers carry over
        /// to the copy.
        /// </summary>
        public object Clone()
        {
            return new ConfigurationSettingsViewModel()
            {
                ConfigurationName = ConfigurationName,
                IconFileName = IconFileName,
                SimpleMagnification = SimpleMagnification,
                ButtonMagnification = ButtonMagnification
            };
        }
        public void FromMainViewModel(MainViewModel mainVM)
        {
            ConfigurationName = mainVM.ConfigurationName;
            IconFileName = mainVM.IconFileName;
            SimpleMagnification = mainVM.SimpleMagnification;
            ButtonMagnification = mainVM.ButtonMagnification;
        }

        /// <summary>
        /// Assigning through MainViewModel's setters makes it rebuild its title and decode its icon
        /// again from the new file name.
        /// </summary>
        public void ToMainViewModel(MainViewModel mainVM)
        {
            mainVM.ConfigurationName = ConfigurationName;
            mainVM.IconFileName = IconFileName;
            mainVM.SimpleMagnification = SimpleMagnification;
            mainVM.ButtonMagnification = ButtonMagnification;
        }
        #endregion Methods
    }
}
