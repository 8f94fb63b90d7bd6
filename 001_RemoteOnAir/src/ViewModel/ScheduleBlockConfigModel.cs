/*
 * Holds eight show/hide switches for the columns of rows in a schedule block, all on by default,
 * and exposes them to WPF binding through INotifyPropertyChanged. Each setter stores its value and
 * raises PropertyChanged with a cached static event-args object. That object's PropertyName is
 * also the XML attribute name, so Load and Save use attributes named exactly like the properties.
 * Load changes only attributes that parse as booleans and keeps the current values otherwise.
 * Clone copies all eight switches into a new instance that has no subscribers.
 */
using System;
using System.ComponentModel;
using System.Xml;

namespace RemoteOnAir.ViewModel
{
    /// <summary>
    /// Модель представления параметров строк в блоке
    /// </summary>
    public class ScheduleBlockConfigModel : INotifyPropertyChanged, ICloneable
    {
        #region Private Fields
        /// <summary>
        /// Every switch starts true, so on a fresh instance a missing or unparseable attribute in
        /// Load leaves that column shown.
        /// </summary>
        private bool _bShowLength = true;
        private bool _bShowStart = true;
        private bool _bShowTransition = true;
        private bool _bShowLogo = true;
        private bool _bShowTitles = true;
        private bool _bShowBlock = true;
        private bool _bShowItemType = true;
        private bool _bShowSimultaneously = true;
        #endregion

        #region Constructor
        public ScheduleBlockConfigModel()
        {
        }
        #endregion

        #region ScheduleBlockColumnConfigModel

        #region Property ShowLength
        public bool ShowLength
        {
            get => _bShowLength; set
            {
                // No equality check: assigning the same value still raises PropertyChanged, and so
                // does every assignment made by Load and Clone.
                _bShowLength = value;
                OnPropertyChanged(_pcea_showLength);
            }
        }
        /// <summary>
        /// One shared args object per property avoids allocating on each notification. Its string
        /// must equal the property name for bindings to refresh, and Load and Save reuse it as the
        /// attribute name, so renaming the property means changing this string too.
        /// </summary>
        private static readonly PropertyChangedEventArgs _pcea_showLength = new PropertyChangedEventArgs("ShowLength");
        #endregion

        #region Property ShowStart
        public bool ShowStart
        {
            get => _bShowStart; set
            {
                _bShowStart = value;
                OnPropertyChanged(_pcea_showStart);
            }
        }
        private static readonly PropertyChangedEventArgs _pcea_showStart = new PropertyChangedEventArgs("ShowStart");
        #endregion

        #region Property ShowTransition
        public bool ShowTransition
        {
            get => _bShowTransition; set
            {
                _bShowTransition = value;
                OnPropertyChanged(_pcea_showTransition);
            }
        }
        private static readonly PropertyChangedEventArgs _pcea_showTransition = new PropertyChangedEventArgs("ShowTransition");
        #endregion

        #region Property ShowLogo
        public bool ShowLogo
        {
            get => _bShowLogo; set
            {
                _bShowLogo = value;
                OnPropertyChanged(_pcea_showLogo);
            }
        }
        private static readonly PropertyChangedEventArgs _pcea_showLogo = new PropertyChangedEventArgs("ShowLogo");
        #endregion

        #region Property ShowTitles
        public bool ShowTitles
        {
            get => _bShowTitles; set
            {
                _bShowTitles = value;
                OnPropertyChanged(_pcea_showTitles);
            }
        }
        private static readonly PropertyChangedEventArgs _pcea_showTitles = new PropertyChangedEventArgs("ShowTitles");
        #endregion

        #region Property ShowBlock
        public bool ShowBlock
        {
            get => _bShowBlock; set
            {
                _bShowBlock = value;
                OnPropertyChanged(_pcea_showBlock);
            }
        }
        private static readonly PropertyChangedEventArgs _pcea_showBlock = new PropertyChangedEventArgs("ShowBlock");
        #endregion

        #region Property ShowItemType
        public bool ShowItemType
        {
            get => _bShowItemType; set
            {
                _bShowItemType = value;
                OnPropertyChanged(_pcea_showItemType);
            }
        }
        private static readonly PropertyChangedEventArgs _pcea_showItemType = new PropertyChangedEventArgs("ShowItemType");
        #endregion

        #region Property ShowSimultaneously
        public bool ShowSimultaneously
        {
            get => _bShowSimultaneously; set
            {
                _bShowSimultaneously = value;
                OnPropertyChanged(_pcea_showSimultaneously);
            }
        }
        private static readonly PropertyChangedEventArgs _pcea_showSimultaneously = new PropertyChangedEventArgs("ShowSimultaneously");
        #endregion
        #endregion

        #region Load/Save XmlIO
        public void Load(XmlElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element must not be null");
            // GetAttribute gives an empty string for a missing attribute, and TryParse rejects it,
            // so absent keys keep their current value. Parsing ignores case, so FALSE and false
            // both read as false.
            string str = element.GetAttribute(_pcea_showBlock.PropertyName);
            bool bRes = false;
            // Each accepted value goes through the setter, so listeners get one notice per
            // attribute that was loaded.
            if (bool.TryParse(str, out bRes))
                ShowBlock = bRes;
            str = element.GetAttribute(_pcea_showLength.PropertyName);
            if (bool.TryParse(str, out bRes))
                ShowLength = bRes;
            str = element.GetAttribute(_pcea_showLogo.PropertyName);
            if (bool.TryParse(str, out bRes))
                ShowLogo = bRes;
            str = element.GetAttribute(_pcea_showTitles.PropertyName);
            if (bool.TryParse(str, out bRes))
                ShowTitles = bRes;
            str = element.GetAttribute(_pcea_showStart.PropertyName);
            if (bool.TryParse(str, out bRes))
                ShowStart = bRes;
            str = element.GetAttribute(_pcea_showTransition.PropertyName);
            if (bool.TryParse(str, out bRes))
                ShowTransition = bRes;
            str = element.GetAttribute(_pcea_showItemType.PropertyName);
            if (bool.TryParse(str, out bRes))
                ShowItemType = bRes;
            str = element.GetAttribute(_pcea_showSimultaneously.PropertyName);
            if (bool.TryParse(str, out bRes))
                ShowSimultaneously = bRes;
        }

        public void Save(XmlElement element)
        {
            // A null element throws before any attribute is written.
            if (element == null)
                throw new ArgumentNullException("element must not be null");
            // bool.ToString writes True or False, which Load's TryParse reads back.
            element.SetAttribute(_pcea_showBlock.PropertyName, ShowBlock.ToString());
            element.SetAttribute(_pcea_showLength.PropertyName, ShowLength.ToString());
            element.SetAttribute(_pcea_showLogo.PropertyName, ShowLogo.ToString());
            element.SetAttribute(_pcea_showTitles.PropertyName, ShowTitles.ToString());
            element.SetAttribute(_pcea_showStart.PropertyName, ShowStart.ToString());
            element.SetAttribute(_pcea_showTransition.PropertyName, ShowTransition.ToString());
            element.SetAttribute(_pcea_showItemType.PropertyName, ShowItemType.ToString());
            element.SetAttribute(_pcea_showSimultaneously.PropertyName, ShowSimultaneously.ToString());
        }
        #endregion

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null-conditional call does nothing when no handler is attached.
        /// </summary>
        protected void OnPropertyChanged(PropertyChangedEventArgs pcea)
        {
            PropertyChanged?.Invoke(this, pcea);
        }
        #endregion

        #region ICloneable Members
        public object Clone()
        {
            // The initializer goes through the setters, which raise notices on the new object
            // while it has no handlers yet. All fields are bools, so the clone shares no state
            // with the original.
            return new ScheduleBlockConfigModel
            {
                ShowBlock = this.ShowBlock,
                ShowLength = this.ShowLength,
                ShowLogo = this.ShowLogo,
                ShowStart = this.ShowStart,
                ShowTransition = this.ShowTransition,
                ShowTitles = this.ShowTitles,
                ShowItemType = this.ShowItemType,
                ShowSimultaneously = this.ShowSimultaneously,
            };
        }
        #endregion
    }
}
