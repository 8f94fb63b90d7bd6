/*
 * Holds the view choice (classic or selectable) and eight on/off switches for the F9–F12 and
 * FF9–FF12 buttons of small title blocks. Derived Enable flags tell bindings which switches may be
 * toggled. Each setter stores its value, raises its own change, and then calls
 * OnEnablePropertyChanged to re-announce every Enable flag and SelectionEnable, since any switch
 * can change ButtonsCount and, through it, all of those flags. In classic view nothing is enabled.
 * Otherwise a switch is locked only while it is the single one still on. Load and Save use the
 * property names as XML attribute names, and Clone copies all nine values.
 */
using System;
using System.ComponentModel;
using System.Xml;

namespace RemoteOnAir.ViewModels
{
    /// <summary>
    /// Модель представления параметров кнопок в малых блоках
    /// </summary>
    public class TitleSmallBlockConfigModel : INotifyPropertyChanged, ICloneable
    {
        #region Private Fields
        /// <summary>
        /// All nine values start true, so a fresh instance counts 8 buttons and, being in classic
        /// view, enables none of the switches.
        /// </summary>
        private bool _bUseClassicView = true;
        private bool _bShowF9 = true;
        private bool _bShowF10 = true;
        private bool _bShowF11 = true;
        private bool _bShowF12 = true;
        private bool _bShowFF9 = true;
        private bool _bShowFF10 = true;
        private bool _bShowFF11 = true;
        private bool _bShowFF12 = true;
        #endregion

        #region Constructor
        public TitleSmallBlockConfigModel()
        {
        }
        #endregion

        #region Property UseClassicView
        public bool UseClassicView
        {
            get => _bUseClassicView;

            set
            {
                // The field is stored before any notice, so handlers and the derived getters
                // already read the new value.
                _bUseClassicView = value;
                OnPropertyChanged(_pcea_useClassicView);
                // Switching classic view flips SelectionEnable and the Enable flags together, so
                // all of them are re-announced.
                OnEnablePropertyChanged();
            }
        }
        private static readonly PropertyChangedEventArgs _pcea_useClassicView = new PropertyChangedEventArgs("UseClassicView");

        #region Property TitleSmallBlockConfigModel
        public bool ShowF9
        {
            get => _bShowF9;

            set
            {
                _bShowF9 = value;
                OnPropertyChanged(_pcea_showF9);
                // Changing one switch changes ButtonsCount, which every Enable flag reads, so all
                // of them are re-announced, not just EnableF9.
                OnEnablePropertyChanged();
            }
        }
        private static readonly PropertyChangedEventArgs _pcea_showF9 = new PropertyChangedEventArgs("ShowF9");

        public bool ShowF10
        {
            get => _bShowF10;

            set
            {
                _bShowF10 = value;
                OnPropertyChanged(_pcea_showF10);
                OnEnablePropertyChanged();
            }
        }
        private static readonly PropertyChangedEventArgs _pcea_showF10 = new PropertyChangedEventArgs("ShowF10");

        public bool ShowF11
        {
            get => _bShowF11;

            set
            {
                _bShowF11 = value;
                OnPropertyChanged(_pcea_showF11);
                OnEnablePropertyChanged();
            }
        }
        private static readonly PropertyChangedEventArgs _pcea_showF11 = new PropertyChangedEventArgs("ShowF11");

        public bool ShowF12
        {
            get => _bShowF12;

            set
            {
                _bShowF12 = value;
                OnPropertyChanged(_pcea_showF12);
                OnEnablePropertyChanged();
            }
        }
        private static readonly PropertyChangedEventArgs _pcea_showF12 = new PropertyChangedEventArgs("ShowF12");
        #endregion
        #region Property TitleSmallBlockConfigModel
        /// <summary>
        /// The second group of four switches works the same way as F9–F12 and counts toward the
        /// same ButtonsCount.
        /// </summary>
        public bool ShowFF9
        {
            get => _bShowFF9;

            set
            {
                _bShowFF9 = value;
                OnPropertyChanged(_pcea_showFF9);
                OnEnablePropertyChanged();
            }
        }
        private static readonly PropertyChangedEventArgs _pcea_showFF9 = new PropertyChangedEventArgs("ShowFF9");

        public bool ShowFF10
        {
            get => _bShowFF10;

            set
            {
                _bShowFF10 = value;
                OnPropertyChanged(_pcea_showFF10);
                OnEnablePropertyChanged();
            }
        }
        private static readonly PropertyChangedEventArgs _pcea_showFF10 = new PropertyChangedEventArgs("ShowFF10");

        public bool ShowFF11
        {
            get => _bShowFF11;

            set
            {
                _bShowFF11 = value;
                OnPropertyChanged(_pcea_showFF11);
                OnEnablePropertyChanged();
            }
        }
        private static readonly PropertyChangedEventArgs _pcea_showFF11 = new PropertyChangedEventArgs("ShowFF11");

        public bool ShowFF12
        {
            get => _bShowFF12;

            set
            {
                _bShowFF12 = value;
                OnPropertyChanged(_pcea_showFF12);
                OnEnablePropertyChanged();
            }
        }
        private static readonly PropertyChangedEventArgs _pcea_showFF12 = new PropertyChangedEventArgs("ShowFF12");
        #endregion
        /// <summary>
        /// Readonly property: count of enabled buttonsss
        /// </summary>
        public int ButtonsCount
        {
            // Counts the switches that are on, from 0 to 8. For example, only F9 and FF12 on gives
            // 2.
            get
            {
                int nRes = 0;
                nRes = ShowF9 ? nRes + 1 : nRes;
                nRes = ShowF10 ? nRes + 1 : nRes;
                nRes = ShowF11 ? nRes + 1 : nRes;
                nRes = ShowF12 ? nRes + 1 : nRes;
                nRes = ShowFF9 ? nRes + 1 : nRes;
                nRes = ShowFF10 ? nRes + 1 : nRes;
                nRes = ShowFF11 ? nRes + 1 : nRes;
                nRes = ShowFF12 ? nRes + 1 : nRes;
                return nRes;
            }
        }
        #endregion

        #region Property enabled/disabled for SelectionMode
        /// <summary>
        /// Computed on each read, with no backing field. Its change notice comes only from
        /// OnEnablePropertyChanged.
        /// </summary>
        public bool SelectionEnable => !UseClassicView;
        /// <summary>
        /// Has no matching setter. These args are raised only by OnEnablePropertyChanged.
        /// </summary>
        private static readonly PropertyChangedEventArgs _pcea_selectionEnable = new PropertyChangedEventArgs("SelectionEnable");


        /// <summary>
        /// Trace, not classic, only F9 on: the count is 1, so EnableF9 is false and F9 cannot be
        /// turned off, while EnableF10 is true because F10 is off. With two or more switches on,
        /// every flag is true.
        /// </summary>
        public bool EnableF9 => !UseClassicView && ((ButtonsCount == 1 && !ShowF9) || (ButtonsCount > 1));
        private static readonly PropertyChangedEventArgs _pcea_enableF9 = new PropertyChangedEventArgs("EnableF9");

        public bool EnableF10 => !UseClassicView && ((ButtonsCount == 1 && !ShowF10) || (ButtonsCount > 1));
        private static readonly PropertyChangedEventArgs _pcea_enableF10 = new PropertyChangedEventArgs("EnableF10");

        public bool EnableF11 => !UseClassicView && ((ButtonsCount == 1 && !ShowF11) || (ButtonsCount > 1));
        private static readonly PropertyChangedEventArgs _pcea_enableF11 = new PropertyChangedEventArgs("EnableF11");

        public bool EnableF12 => !UseClassicView && ((ButtonsCount == 1 && !ShowF12) || (ButtonsCount > 1));
        private static readonly PropertyChangedEventArgs _pcea_enableF12 = new PropertyChangedEventArgs("EnableF12");

        public bool EnableFF9 => !UseClassicView && ((ButtonsCount == 1 && !ShowFF9) || (ButtonsCount > 1));
        private static readonly PropertyChangedEventArgs _pcea_enableFF9 = new PropertyChangedEventArgs("EnableFF9");

        public bool EnableFF10 => !UseClassicView && ((ButtonsCount == 1 && !ShowFF10) || (ButtonsCount > 1));
        private static readonly PropertyChangedEventArgs _pcea_enableFF10 = new PropertyChangedEventArgs("EnableFF10");

        public bool EnableFF11 => !UseClassicView && ((ButtonsCount == 1 && !ShowFF11) || (ButtonsCount > 1));
        private static readonly PropertyChangedEventArgs _pcea_enableFF11 = new PropertyChangedEventArgs("EnableFF11");

        public bool EnableFF12 => !UseClassicView && ((ButtonsCount == 1 && !ShowFF12) || (ButtonsCount > 1));
        private static readonly PropertyChangedEventArgs _pcea_enableFF12 = new PropertyChangedEventArgs("EnableFF12");

        /// <summary>
        /// Sends all nine derived notices every time, whatever value actually changed. It runs from
        /// every setter, including each assignment made by Load and Clone.
        /// </summary>
        private void OnEnablePropertyChanged()
        {
            OnPropertyChanged(_pcea_enableF9);
            OnPropertyChanged(_pcea_enableF10);
            OnPropertyChanged(_pcea_enableF11);
            OnPropertyChanged(_pcea_enableF12);
            OnPropertyChanged(_pcea_enableFF9);
            OnPropertyChanged(_pcea_enableFF10);
            OnPropertyChanged(_pcea_enableFF11);
            OnPropertyChanged(_pcea_enableFF12);
            OnPropertyChanged(_pcea_selectionEnable);
        }
        #endregion

        #region Load/Save XmlIO
        public void Load(XmlElement element)
        {
            // A null element throws before any value changes, so the model keeps its state.
            if (element == null)
                throw new ArgumentNullException("element must not be null");
            // Classic view is read first. Each later assignment re-announces the Enable flags, so
            // listeners get a notice after every loaded switch, not one at the end.
            var str = element.GetAttribute(_pcea_useClassicView.PropertyName);
            // A missing or non-boolean attribute keeps the current value, and TryParse ignores
            // case.
            if (bool.TryParse(str, out bool bRes))
                UseClassicView = bRes;
            str = element.GetAttribute(_pcea_showF9.PropertyName);
            if (bool.TryParse(str, out bRes))
                ShowF9 = bRes;
            str = element.GetAttribute(_pcea_showF10.PropertyName);
            if (bool.TryParse(str, out bRes))
                ShowF10 = bRes;
            str = element.GetAttribute(_pcea_showF11.PropertyName);
            if (bool.TryParse(str, out bRes))
                ShowF11 = bRes;
            str = element.GetAttribute(_pcea_showF12.PropertyName);
            if (bool.TryParse(str, out bRes))
                ShowF12 = bRes;
            str = element.GetAttribute(_pcea_showFF9.PropertyName);
            if (bool.TryParse(str, out bRes))
                ShowFF9 = bRes;
            str = element.GetAttribute(_pcea_showFF10.PropertyName);
            if (bool.TryParse(str, out bRes))
                ShowFF10 = bRes;
            str = element.GetAttribute(_pcea_showFF11.PropertyName);
            if (bool.TryParse(str, out bRes))
                ShowFF11 = bRes;
            str = element.GetAttribute(_pcea_showFF12.PropertyName);
            if (bool.TryParse(str, out bRes))
                ShowFF12 = bRes;
        }
        public void Save(XmlElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element must not be null");
            // Values are written as True or False, which Load parses back. Attribute names come
            // from the cached args, so they match the property names.
            element.SetAttribute(_pcea_useClassicView.PropertyName, UseClassicView.ToString());
            element.SetAttribute(_pcea_showF9.PropertyName, ShowF9.ToString());
            element.SetAttribute(_pcea_showF10.PropertyName, ShowF10.ToString());
            element.SetAttribute(_pcea_showF11.PropertyName, ShowF11.ToString());
            element.SetAttribute(_pcea_showF12.PropertyName, ShowF12.ToString());
            element.SetAttribute(_pcea_showFF9.PropertyName, ShowFF9.ToString());
            element.SetAttribute(_pcea_showFF10.PropertyName, ShowFF10.ToString());
            element.SetAttribute(_pcea_showFF11.PropertyName, ShowFF11.ToString());
            element.SetAttribute(_pcea_showFF12.PropertyName, ShowFF12.ToString());
        }
        #endregion

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs pcea)
        {
            // The local copy plus ?. invokes the handlers that were attached at that moment, and
            // does nothing when there are none.
            var ev = PropertyChanged;
            ev?.Invoke(this, pcea);
        }
        #endregion

        #region ICloneable Members
        public object Clone()
        {
            // The initializer setters raise notices on the new object, which has no subscribers
            // yet. All nine values are copied, so the clone's ButtonsCount and Enable flags match
            // the original's.
            return new TitleSmallBlockConfigModel
            {
                UseClassicView = this.UseClassicView,
                ShowF9 = this.ShowF9,
                ShowF10 = this.ShowF10,
                ShowF11 = this.ShowF11,
                ShowF12 = this.ShowF12,
                ShowFF9 = this.ShowFF9,
                ShowFF10 = this.ShowFF10,
                ShowFF11 = this.ShowFF11,
                ShowFF12 = this.ShowFF12
            };
        }
        #endregion
    }
}
