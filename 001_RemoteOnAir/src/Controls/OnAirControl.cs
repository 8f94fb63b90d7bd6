using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Xml;

namespace RemoteOnAir.Controls
{
    using RemoteOnAir.Interfaces;

    /// <summary>
    /// One OnAir row of OnAirControlMgr: its communicator and a designer canvas of blocks.
    /// Outline only, so that the manager and the main window build: the members are those that
    /// they call; issue 6 fills the bodies that throw.
    /// </summary>
    public partial class OnAirControl : UserControl, IActionProvider, IStorable
    {
        private readonly OnAirControlMgr _onAirCtrlMgr;

        public OnAirControl(OnAirControlMgr onAirCtrlMgr)
        {
            _onAirCtrlMgr = onAirCtrlMgr;
            ProportionSize = 1.0;
        }

        public OnAirCommunicator OnAirCommunicator { get; private set; }

        public bool EditMode { get; set; }

        public double ProportionSize { get; set; }

        public bool initialize(OnAirInfo onAirInfo) { throw new NotImplementedException(); }

        public void deinitialize() { throw new NotImplementedException(); }

        public void connect() { throw new NotImplementedException(); }

        public void disconnect() { throw new NotImplementedException(); }

        public void configOnAir() { throw new NotImplementedException(); }

        public void setSelection(bool selected) { throw new NotImplementedException(); }

        public void updateItems() { throw new NotImplementedException(); }

        public bool copy(XmlElement currElement, XmlDocument doc) { throw new NotImplementedException(); }

        public void paste(XmlElement currElement) { throw new NotImplementedException(); }

        public void selectAll() { throw new NotImplementedException(); }

        public void deleteSelectedItems() { throw new NotImplementedException(); }

        public void AlignBottom() { throw new NotImplementedException(); }

        public void AlignHorizontalCenter() { throw new NotImplementedException(); }

        public void AlignVerticalCenter() { throw new NotImplementedException(); }

        public void AlignLeft() { throw new NotImplementedException(); }

        public void AlignRight() { throw new NotImplementedException(); }

        public void AlignTop() { throw new NotImplementedException(); }

        #region IStorable
        public bool load(XmlElement currElement) { throw new NotImplementedException(); }

        public void save(XmlElement currElement, XmlDocument doc) { throw new NotImplementedException(); }
        #endregion

        #region IActionProvider
        public List<ActionDesc> getActionsList() { throw new NotImplementedException(); }

        public bool executeAction(string actionName) { throw new NotImplementedException(); }

        public string ProviderName { get; set; }

        public event OnAPNameChangedHandler APNameChanged;

        public event OnAPRemovedHandler APRemoved;
        #endregion
    }
}
