/*
 * A row container that records which BlockDesc owns it and its line within that block, and works
 * out its tree depth lazily. Setting the owner to null resets the line and the cached depth to -1,
 * so a pooled row starts fresh.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using RemoteOnAir.Interfaces;

namespace RemoteOnAir.Controls
{
    class TreeListViewItem : TreeViewItem
    {
        private BlockDesc _parentBlockDesc;
        private int _lineInBlock = -1;
        private int _level = -1;
        public BlockDesc ParentBlockDesc
        {
            get { return _parentBlockDesc; }
            set
            {
                _parentBlockDesc = value;
                if(value == null)
                {
                    this.LineInBlock = -1;
                    this._level = -1;
                }
            }
        }
        public int LineInBlock
        {
            get { return _lineInBlock; }
            set { _lineInBlock = value; }
        }
        public int Level
        {
            get
            {
                // The depth is cached on first read: 0 when the owning items control is not a
                // TreeListViewItem, otherwise the parent's level plus one.
                if (_level == -1)
                {
                    TreeListViewItem parent = ItemsControl.ItemsControlFromItemContainer(this) as TreeListViewItem;
                    _level = parent != null ? parent.Level + 1 : 0;
                }
                return _level;
            }
        }
    

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(Object item)
        {
            return item is TreeListViewItem;
        }

    }
}
