/*
 * Tracks one schedule block as shown in a tree list: the branch item that heads it, the row items
 * under it, and the text request lines that fetch each row. Setting BlockInfo rebuilds the request
 * lines only when the block's position or length changes, and it reads Schedule, so Schedule has
 * to be set first. buildBlockTree hangs the rows under the branch in list order and numbers them.
 * The two free methods detach rows (all, or only the first n), clear their back-reference and line
 * number, and hide them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RemoteOnAir.OnAirCommands;
using System.Windows;

namespace RemoteOnAir.Controls
{
    /// <summary>
    /// Описывает блок в схеме
    /// </summary>
    class BlockDesc
    {
        private ScheduleDesc _schedule;

        /// <summary>
        /// Must be assigned before BlockInfo, because the BlockInfo setter reads
        /// Schedule.ScheduleNum for every request line.
        /// </summary>
        public ScheduleDesc Schedule
        {
            get => _schedule;
            set => _schedule = value;
        }


        // if blockItem is null - block not displayed
        private TreeListViewItem _blockItem;

        public TreeListViewItem BlockItem
        {
            get => _blockItem;
            set { _blockItem = value; }
        }
        // items in block
        private readonly List<TreeListViewItem> _blockItems = new List<TreeListViewItem>();

        public List<TreeListViewItem> BlockItems 
            => _blockItems;

        /// <summary>
        /// Size limit for one request chunk. The setter closes a chunk once it reaches 50 below
        /// this, so a chunk stays under 4096 characters as long as each appended line is at most 50
        /// characters.
        /// </summary>
        private static readonly int s_requestMaxLen = 4096;

        private readonly List<string> _blockLinesRequest = new List<string>();

        public List<string> BlockLinesRequest 
            => _blockLinesRequest;


        private RemoteOnAir.OnAirCommands.BlockInfo _blockInfo;
        public RemoteOnAir.OnAirCommands.BlockInfo BlockInfo
        {
            get => _blockInfo;
            set
            {
                // The lines depend only on length, position and schedule number, so an unchanged
                // length and position skip the rebuild. The first assignment always builds,
                // because _blockInfo is still null.
                if (_blockInfo == null || value.BlockLength != _blockInfo.BlockLength || value.BlockPosition != _blockInfo.BlockPosition)
                {
                    StringBuilder sbLine = new StringBuilder();
                    _blockLinesRequest.Clear();
                    for (int i = 0; i < value.BlockLength; i++)
                    {
                        // Example: schedule 2, position 10, length 3 gives three lines for items
                        // 10, 11 and 12, all joined into one chunk.
                        sbLine.AppendFormat("Shedule.Item {0} {1}\n", Schedule.ScheduleNum, value.BlockPosition + i);
                        if (sbLine.Length >= s_requestMaxLen - 50)
                        { // string end is sneaked in
                            _blockLinesRequest.Add(sbLine.ToString());
                            sbLine.Length = 0;
                        }
                    }
                    // Adds the remainder. A length of 0 adds nothing, which leaves the request
                    // list empty.
                    if (sbLine.Length > 0)
                    { // string end is sneaked in
                        _blockLinesRequest.Add(sbLine.ToString());
                    }
                }
                _blockInfo = value;
            }
        }

        private bool _bAccessed;
        public bool Accessed
        {
            get => _bAccessed;
            set { _bAccessed = value; }
        }


        /// <summary>
        /// Builds block tree of block, every time as you wish, block (branch) must be visible
        /// </summary>
        public void buildBlockTree()
        {
            if (_blockItem == null)
                return;
            // Clearing first lets the tree be rebuilt repeatedly without duplicate rows.
            _blockItem.Items.Clear();
            int line = 0;
            foreach (TreeListViewItem tlvi_item in _blockItems)
            {
                // Row numbers follow list order from 0, so they are always contiguous after a
                // rebuild.
                tlvi_item.LineInBlock = line;
                line++;
                _blockItem.Items.Add(tlvi_item);
            }
            _blockItem.IsExpanded = true;
        }

        /// <summary>
        /// Frees DisplayState (BlockDesc and TreeListViewItem's), block (branch) become invisible 
        /// </summary>
        public void freeBlockTreeListViewItem()
        {
            // All items become unvisible
            foreach (TreeListViewItem tlvi_item in _blockItems)
            {
                // -1 marks a row that belongs to no block.
                tlvi_item.LineInBlock = -1;
                tlvi_item.ParentBlockDesc = null;
                tlvi_item.Visibility = Visibility.Hidden;
            }
            _blockItems.Clear();


            if (_blockItem != null)
            {
                // Block become unvisible
                _blockItem.ParentBlockDesc = null;
                _blockItem.Visibility = Visibility.Hidden;
                _blockItem.UpdateLayout();
                _blockItem.Items.Clear();
                _blockItem = null;
            }
        }

        /// <summary>
        /// Frees DisplayState (BlockDesc and TreeListViewItem's) of 0 to n items in block (branch) 
        /// </summary>
        /// <param name="n">0..n items will free</param>
        public void freeNBlockTreeListViewItem(int n)
        {
            int i = 0;

            // Clamps n into 0..Count so RemoveRange stays in range. With 5 rows, n = 7 frees all 5
            // and n = -1 frees none.
            n = (n < 0) ? 0 : n;
            n = (n > _blockItems.Count) ? _blockItems.Count : n;

            foreach (TreeListViewItem tlvi_item in _blockItems)
            {
                if (i == n)
                    break;
                tlvi_item.ParentBlockDesc = null;
                tlvi_item.Visibility = Visibility.Hidden;
                tlvi_item.LineInBlock = -1;
                i++;
            }
            _blockItems.RemoveRange(0, n);
            buildBlockTree(); // Rebuild block tree
        }

    }
}
