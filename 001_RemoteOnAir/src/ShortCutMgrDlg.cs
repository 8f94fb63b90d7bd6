using System;
using System.Windows;

namespace RemoteOnAir
{
    /// <summary>
    /// The shortcut key settings dialog opened from the main window's menu.
    /// Outline only, so that the main window builds; issue 5 brings its view and body.
    /// </summary>
    public partial class ShortCutMgrDlg : Window
    {
        public ShortCutMgrDlg(string regPath, RemoteOnAirWindow owner, ShortCuts.ShortCutMgr shortCutMgr)
        {
            throw new NotImplementedException();
        }
    }
}
