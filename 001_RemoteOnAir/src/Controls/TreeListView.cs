/*
 * A tree view whose rows are TreeListViewItem containers and which turns clicks on schedule
 * markers into commands for the on-air control. A click on an edit-position border sends a
 * set-edit-position command at once. On a run-position border, a second click on the same line
 * within the system double-click time sends set-run-position and then set-run-schedule. The line
 * sent is one-based: block position plus line in block plus one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using RemoteOnAir.Helpers;
using RemoteOnAir.Interfaces;

namespace RemoteOnAir.Controls
{
    public class TreeListView : TreeView
    {
        /// <summary>
        /// Holds the event Timestamp of the last run-marker click, in milliseconds; _lastClickLine
        /// is -1 when no first click is pending.
        /// </summary>
        int _lastClickTime = 0;
        int _lastClickLine = -1;
        public IOnAirControl OnAirCtrl { get; set; }
        public int ScheduleNumber { get; set; }
        protected override DependencyObject GetContainerForItemOverride()
        {

            return new TreeListViewItem();          
        }

        /// <summary>
        /// Items that already are TreeListViewItem, such as the rows ScheduleDesc inserts, serve as
        /// their own containers instead of being wrapped.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(Object item)
        {
            return item is TreeListViewItem;
        }
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            /////////////////SetEditPosition
            if (e.OriginalSource is ScheduleEditPosBorder)
            {
                TreeListViewItem tlvi = VisualTreeOperationHelper.FindVisualParent<TreeListViewItem, TreeListViewItem>(e.OriginalSource as DependencyObject);
                if (tlvi != null && OnAirCtrl != null)
                {
                    OnAirCtrl.onOnAirItemStatusChanged(string.Format("Shedule.SetEditPosition {0} {1}", ScheduleNumber,
                        tlvi.ParentBlockDesc.BlockInfo.BlockPosition + tlvi.LineInBlock + 1));
                }
            }
            else if(e.OriginalSource is ScheduleRunPosBorder)
            {
                TreeListViewItem tlvi = VisualTreeOperationHelper.FindVisualParent<TreeListViewItem, TreeListViewItem>(e.OriginalSource as DependencyObject);
                if (tlvi != null && OnAirCtrl != null)
                {
                    int line = tlvi.ParentBlockDesc.BlockInfo.BlockPosition + tlvi.LineInBlock + 1;
                    if ( _lastClickLine >= 0 && _lastClickLine == line
                            && e.Timestamp - _lastClickTime < System.Windows.Forms.SystemInformation.DoubleClickTime )
                    {
                        OnAirCtrl.onOnAirItemStatusChanged(string.Format("Shedule.SetRunPosition {0} {1}", ScheduleNumber,
                            (tlvi.ParentBlockDesc.BlockInfo.BlockPosition + tlvi.LineInBlock + 1)));
                        OnAirCtrl.onOnAirItemStatusChanged(string.Format("Shedule.SetRunShedule {0}", ScheduleNumber));
                        this._lastClickLine = -1;
                    }
                    else
                    {
                        _lastClickLine = line;
                    }
                    _lastClickTime = e.Timestamp;
                }
            }
        }
    }
}
