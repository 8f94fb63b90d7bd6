/*
 * Mirrors one schedule's blocks as rows of a tree list view, keeping a pool of pre-styled row
 * containers that blocks borrow and hand back. BlockCount builds batched Player.BlockInfo
 * requests, which updateAllBlocks sends, for example whenever EditID changes. Each reply goes to
 * updateBlock, which creates, moves, resizes or refreshes the matching BlockDesc and collects line
 * requests. When the reply for the last block number arrives, blocks not touched during that pass
 * are dropped and the collected requests are sent. State markers are staged, drawn by
 * updateScheduleStates, and then moved to the old list so the next draw hides them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RemoteOnAir.Interfaces;
using RemoteOnAir.Helpers;

namespace RemoteOnAir.Controls
{
    using RemoteOnAir.OnAirCommands;
    class ScheduleDesc
    {
        /// <summary>
        /// Markers staged for the next draw; updateScheduleStates shows them.
        /// </summary>
        private readonly List<ScheduleStateDesc> _newStates = new List<ScheduleStateDesc>();
        /// <summary>
        /// Markers from the previous draw; updateScheduleStates hides them before showing the new
        /// ones.
        /// </summary>
        private readonly List<ScheduleStateDesc> _oldStates = new List<ScheduleStateDesc>();
        /// <summary>
        /// Batched Player.BlockInfo request strings, rebuilt by the BlockCount setter and sent by
        /// updateAllBlocks.
        /// </summary>
        private readonly List<string> _allBlocksRequests = new List<string>();
        /// <summary>
        /// Pool of row containers. An item whose ParentBlockDesc is null is free for
        /// allocateItemToBlock to reuse.
        /// </summary>
        private readonly List<TreeListViewItem> _itemViews = new List<TreeListViewItem>();
        /// <summary>
        /// Upper bound for one request string; batches are closed before they reach it.
        /// </summary>
        private static readonly int s_requestMaxLen = 4096;
        private int _editPosition = -1;
        private int _runPosition = -1;
        private int _scheduleNum;
        private int _length = 0;
        private int _blockCount = 0;
        private int _editID = -1;


        private IOnAirControl _onAirCtrl;
        private TreeListView _scheduleView;
        private readonly List<BlockDesc> _blocks = new List<BlockDesc>();
        /// <summary>
        /// Line requests gathered by updateBlock during one pass, then sent and cleared once the
        /// last block's reply arrives.
        /// </summary>
        private readonly List<string> _blocksUpdateRequests = new List<string>();


        public ScheduleBlock ScheduleBlock { get; private set; }

        public IOnAirControl OnAirCtrl
        {
            get { return _onAirCtrl; }
            set
            {
                _onAirCtrl = value;
                if (_scheduleView != null)
                    _scheduleView.OnAirCtrl = value;
            }
        }

        public Style TreeViewItemStyle { get; set; }
        public TreeListView ScheduleView
        {
            get { return _scheduleView; }
            set { _scheduleView = value; }
        }

        public ScheduleDesc(int scheduleNum, ScheduleBlock scheduleBlock)
        {
            if (scheduleBlock == null)
                throw new ArgumentNullException("scheduleBlock must not be null");

            this.ScheduleBlock = scheduleBlock;
            ScheduleNum = scheduleNum;
        }

        public int ScheduleNum
        {
            get { return _scheduleNum; }
            private set { _scheduleNum = value; }
        }

        public int EditPosition
        {
            get { return _editPosition; }
            set { _editPosition = value; }
        }

        public int RunPosition
        {
            get { return _runPosition; }
            set { _runPosition = value; }
        }

        public int Length
        {
            get { return _length; }
            set
            {
                // Growing the length pre-creates hidden, styled containers; the loop runs n+1
                // times, so going from 0 to 3 adds 4. Shrinking leaves the pool as it is.
                if(value > _length)
                {
                    int n = value - _length;
                    for(int i=0; i<=n; i++)
                    {
                        TreeListViewItem tlvi = new TreeListViewItem();
                        tlvi.Style = TreeViewItemStyle;
                        // The template is applied and a layout pass is run so that template parts
                        // can be found later by UpdateScheduleStates.
                        tlvi.ApplyTemplate();
                        tlvi.Visibility = Visibility.Hidden;
                        tlvi.UpdateLayout();
                        _itemViews.Add(tlvi);
                    }
                }
                _length = value;
            }
        }
        public int BlockCount
        {
            get { return _blockCount; }
            set 
            {
                // Only a changed count rebuilds the batches. Each block adds one line, and the
                // builder is flushed once it holds 4046 characters or more, which leaves headroom
                // under the 4096 limit. A count of 0 leaves the list empty, so updateAllBlocks
                // then sends nothing.
                if(value != _blockCount)
                {
                    _blockCount = value;
                    StringBuilder sb = new StringBuilder();
                    _allBlocksRequests.Clear();
                    for(int i=0; i<_blockCount; i++)
                    {
                        sb.AppendFormat("Player.BlockInfo {0} {1}\n", ScheduleNum, i);
                        if(sb.Length >= s_requestMaxLen-50)
                        {
                            _allBlocksRequests.Add(sb.ToString());
                            sb.Length = 0;
                        }
                    }
                    if(sb.Length>0)
                    {
                        _allBlocksRequests.Add(sb.ToString());
                    }
                }
            }
        }
        public int EditID
        {
            get { return _editID; }
            set 
            {
                // The requests are resent before the new ID is stored. When reset sets -1,
                // BlockCount 0 has already emptied the batches, so nothing is sent.
                if(_editID!=value)
                {
                    updateAllBlocks();
                    _editID = value;
                }
            }
        }
        public List<BlockDesc> BlocksLst
        {
            get { return _blocks; }
        }
        public void AddNewState(ScheduleStateDesc state)
        {
            _newStates.Add(state);
        }
        public void ClearStates()
        {
            _newStates.Clear();
        }
        /// <summary>
        /// An error marker in either the drawn list or the staged list counts.
        /// </summary>
        public bool HasErrors()
        {
            return _oldStates.Any(s => s.State == ScheduleStateHelper.enumScheduleState.Error)
                || _newStates.Any(s => s.State == ScheduleStateHelper.enumScheduleState.Error);
        }
        /// <summary>
        /// Hides the previous markers first and then shows the new ones, so a line found in both
        /// lists ends up visible. copyNewToOldStates is what later moves the staged list into the
        /// old one.
        /// </summary>
        public void updateScheduleStates()
        {
            UpdateScheduleStates(_oldStates, false);
            UpdateScheduleStates(_newStates, true);
        }
        void UpdateScheduleStates(List<ScheduleStateDesc> states, bool isOn)
        {
            foreach(ScheduleStateDesc State in states)
            {
                TreeListViewItem tlvi = getTreeListViewItemByLine(State.Position);
                if (tlvi == null)
                    continue;

                // A hidden pooled row is made visible and laid out so its header presenter and
                // cells exist for the lookups below.
                if (tlvi.Visibility != Visibility.Visible)
                {
                    tlvi.Visibility = Visibility.Visible;
                    tlvi.UpdateLayout();
                }
                
                GridViewRowPresenter myHeader = tlvi.Template.FindName("PART_Header", tlvi) as GridViewRowPresenter;
                // Rows without a generated header are skipped. Child 1 of the header is taken as
                // the presenter for column 1, whose cell template holds one named TextBlock per
                // state.
                if (myHeader == null || VisualTreeHelper.GetChildrenCount(myHeader) == 0)
                    continue;

                ContentPresenter cp1 = VisualTreeHelper.GetChild(myHeader, 1) as ContentPresenter;
                TextBlock tb = myHeader.Columns[1].CellTemplate.FindName(GetBlockNameByScheduleState(State.State), cp1) as TextBlock;
                if(tb != null)
                {
                    tb.Visibility = isOn ? Visibility.Visible : Visibility.Hidden;
                }

            }
        }
        /// <summary>
        /// Maps a state to the element name used in the cell template; any other state gives an
        /// empty name.
        /// </summary>
        string GetBlockNameByScheduleState(ScheduleStateHelper.enumScheduleState state)
        {
            switch(state)
            {
                case ScheduleStateHelper.enumScheduleState.Ready:
                    return "ReadyBlock";
                case ScheduleStateHelper.enumScheduleState.Load:
                    return "LoadBlock";
                case ScheduleStateHelper.enumScheduleState.Error:
                    return "ErrorBlock";
                case ScheduleStateHelper.enumScheduleState.Invalid:
                    return "InvalidBlock";
                case ScheduleStateHelper.enumScheduleState.Warning:
                    return "WarningBlock";
                case ScheduleStateHelper.enumScheduleState.Play:
                    return "PlayBlock";
                default:
                    break;
            }
            return string.Empty;
        }
        /// <summary>
        /// Moves the staged markers into the old list and empties the staged list, so the next
        /// updateScheduleStates hides them unless they are staged again.
        /// </summary>
        public void copyNewToOldStates()
        {
            _oldStates.Clear();
            foreach(ScheduleStateDesc desc in _newStates)
            {
                _oldStates.Add(desc);
            }
            _newStates.Clear();
        }
        public void updateAllBlocks()
        {
            //blockInfo: ScheduleNum BlockNumber
            if(_onAirCtrl!=null)
            {
                // Sends every batched BlockInfo request; nothing is sent while no control link is
                // set.
                _allBlocksRequests.ForEach(r => _onAirCtrl.onRequestToOnAir(r));
            }
        }
        /// <summary>
        /// Drops free containers from the pool, so only rows held by a block remain; later
        /// allocations create new ones.
        /// </summary>
        private void removeUnusedTreeListViewItem()
        {
            _itemViews.RemoveAll(i => i.ParentBlockDesc == null);
        }
        public BlockDesc getBlockDescByLine(int line)
        {
            BlockDesc bd = null;
            // A line past Length gives null; a line equal to Length is still searched.
            if (line > Length)
                return null;
            foreach(BlockDesc tbd in _blocks)
            {
                // Picks the last block starting at or before the line, as
                // getTreeListViewItemByLine does; null when the line comes before the first block.
                if (tbd.BlockInfo.BlockPosition > line)
                    break;
                bd = tbd;
            }
            return bd;
        }
        /// <summary>
        /// Merges one block reply. Replies for another schedule number return null. Blocks are
        /// matched by BlockID. A change of edit ID, position or length moves or resizes the rows
        /// and queues line requests; otherwise only the timing fields are copied. An unknown ID
        /// gets a new BlockDesc with rows from the pool and is inserted at its BlockNumber, or gets
        /// nothing if allocation fails.
        /// </summary>
        public BlockDesc updateBlock(BlockInfo blockInfo)
        {
            if (blockInfo.ScheduleNumber != this.ScheduleNum)
                return null;
            BlockDesc bd = null;
            foreach (BlockDesc tbd in _blocks)
            {
                if(tbd.BlockInfo.BlockID == blockInfo.BlockID)
                {
                    bd = tbd;
                    break;
                }
            }
            if(bd != null)
            {
                if (blockInfo.EditID != bd.BlockInfo.EditID
                    || blockInfo.BlockPosition != bd.BlockInfo.BlockPosition
                    || blockInfo.BlockLength != bd.BlockInfo.BlockLength)
                {
                    // A new BlockNumber moves both the block and its header row to that index,
                    // keeping the list and the view in the same order.
                    if (blockInfo.BlockNumber != bd.BlockInfo.BlockNumber)
                    {
                        _blocks.Remove(bd);
                        // Insert by BlockNumber assumes the list already holds at least that many
                        // blocks once bd is removed. The view's rows follow the same order.
                        _blocks.Insert(blockInfo.BlockNumber, bd);
                        _scheduleView.Items.Remove(bd.BlockItem);
                        _scheduleView.Items.Insert(blockInfo.BlockNumber, bd.BlockItem);
                    }
                    // Example: a length change from 5 to 8 borrows 3 more containers, and a change
                    // from 8 to 5 passes 3 to freeNBlockTreeListViewItem.
                    if (blockInfo.BlockLength > bd.BlockInfo.BlockLength)
                    {
                        allocateItemToBlock(bd, blockInfo.BlockLength - bd.BlockInfo.BlockLength);
                    }
                    else if(blockInfo.BlockLength < bd.BlockInfo.BlockLength)
                    {
                        bd.freeNBlockTreeListViewItem(bd.BlockInfo.BlockLength - blockInfo.BlockLength);
                    }
                    // The new info is stored only after resizing, because the differences above
                    // are computed from the old length.
                    bd.BlockInfo = blockInfo;
                    AppendBlockUpdateRequests(bd, _blocksUpdateRequests);
                }
                else
                {
                    // Layout is unchanged, so only the timing fields are copied and no line
                    // requests are queued.
                    bd.BlockInfo.PlayedTime = blockInfo.PlayedTime;
                    bd.BlockInfo.Duration = blockInfo.Duration;
                    bd.BlockInfo.StartTime = blockInfo.StartTime;
                }
            }
            else
            {
                bd = new BlockDesc();
                bd.Schedule = this;
                bd.BlockInfo = blockInfo;
                if(allocateItemToBlock(bd, bd.BlockInfo.BlockLength))
                {
                    _blocks.Insert(bd.BlockInfo.BlockNumber, bd);
                    _scheduleView.Items.Insert(bd.BlockInfo.BlockNumber, bd.BlockItem);
                    AppendBlockUpdateRequests(bd, _blocksUpdateRequests);
                }
                else
                {
                    bd.freeBlockTreeListViewItem();
                    bd = null;
                }
            }
            if(bd != null)
            {
                // Marks the block as seen in the current pass, so the end-of-pass sweep keeps it.
                bd.Accessed = true;
            }
            // The reply for the last block number ends a pass. Blocks not marked during it are
            // removed along with their rows, the marks are cleared for the next pass, free
            // containers are trimmed, and the queued line requests are sent and then cleared.
            if (blockInfo.BlockNumber == _blockCount - 1)
            {
                // Unmarked blocks are collected first because _blocks cannot be changed while it
                // is being enumerated.
                List<BlockDesc> list = new List<BlockDesc>();
                foreach(BlockDesc tbd in _blocks)
                {
                    if(!tbd.Accessed)
                    {
                        list.Add(tbd);
                    }
                    else
                    {
                        tbd.Accessed = false;
                    }
                }
                foreach(BlockDesc tbd in list)
                {
                    _scheduleView.Items.Remove(tbd.BlockItem);
                    tbd.freeBlockTreeListViewItem();
                    _blocks.Remove(tbd);
                }

                removeUnusedTreeListViewItem();

                if(_onAirCtrl!=null)
                {
                    foreach(string req in _blocksUpdateRequests)
                    {
                        _onAirCtrl.onRequestToOnAir(req);
                    }
                }
                _blocksUpdateRequests.Clear();
            }
            return bd;
        }
        /// <summary>
        /// Goes on filling the last, possibly partial, batch: that batch is taken off the list and
        /// reopened, and each request is appended with a newline. A batch is closed when the next
        /// line plus two characters would reach 4096; for example, a batch at 4090 characters and a
        /// 10-character line give 4102, so the batch is closed first.
        /// </summary>
        private void AppendBlockUpdateRequests(BlockDesc currBlockDesc, List<string> blockUpdateRequests)
        {
            StringBuilder sb = new StringBuilder();
            if (blockUpdateRequests.Count > 0)
            {
                sb.Append(blockUpdateRequests[blockUpdateRequests.Count - 1]);
                blockUpdateRequests.RemoveAt(blockUpdateRequests.Count - 1);
            }
            foreach (string request in currBlockDesc.BlockLinesRequest)
            {
                if(sb.Length + request.Length + 2 >= s_requestMaxLen)
                {
                    blockUpdateRequests.Add(sb.ToString());
                    sb.Length = 0;
                }
                sb.AppendFormat("{0}\n", request);
            }
            if(sb.Length>0)
            {
                blockUpdateRequests.Add(sb.ToString());
            }
        }

        /// <summary>
        /// Detaches every block's rows from the view and frees them, then drops free containers.
        /// BlockCount 0 runs before EditID -1, so the edit-ID change finds no batches to send.
        /// </summary>
        public void reset()
        {
            foreach (BlockDesc tbd in _blocks)
            {
                _scheduleView.Items.Remove(tbd.BlockItem);
                tbd.freeBlockTreeListViewItem();
            }
            
            _blocks.Clear();
            removeUnusedTreeListViewItem();
            Length = 0;
            BlockCount = 0;
            EditID = -1;
            RunPosition = -1;
        }
        public TreeListViewItem getTreeListViewItemByLine(int itemLine)
        {
            BlockDesc bd = null;
            if (itemLine > Length)
                return null;
            foreach(BlockDesc xbd in _blocks)
            {
                if (xbd.BlockInfo.BlockPosition >  itemLine)
                    break;
                bd = xbd;
            }
            if (bd == null)
                return null;
            int lineInBlock = itemLine - bd.BlockInfo.BlockPosition;
            if (lineInBlock > bd.BlockItems.Count)
                return null;
            if (lineInBlock == 0)
                return bd.BlockItem;
            return bd.BlockItems[lineInBlock - 1];
        }
        /// <summary>
        /// Gives the last child row of the last block, or null when there are no blocks or the last
        /// block has no child rows.
        /// </summary>
        public TreeListViewItem GetLastTreeListViewItem()
        {
            if (_blocks == null || _blocks.Count == 0)
                return null;
            List<TreeListViewItem> lastBlockItems = _blocks[_blocks.Count - 1].BlockItems;
            if (lastBlockItems == null || lastBlockItems.Count == 0)
                return null;
            return lastBlockItems[lastBlockItems.Count - 1];
        }

        /// <summary>
        /// Gives n containers to a block, first free ones from the pool in pool order, then new
        /// hidden styled ones. The first container assigned becomes the block's own row (BlockItem)
        /// and the rest go to BlockItems. buildBlockTree runs once all n are attached. Example:
        /// with n=3 and one free container, that container becomes the block row and two new ones
        /// become children.
        /// </summary>
        private bool allocateItemToBlock(BlockDesc blockDesc, int n)
        {
            int taken = 0;
            foreach(TreeListViewItem tlvi in _itemViews)
            {
                if(tlvi.ParentBlockDesc == null)
                {
                    tlvi.ParentBlockDesc = blockDesc;
                    if (blockDesc.BlockItem == null)
                        blockDesc.BlockItem = tlvi;
                    else
                        blockDesc.BlockItems.Add(tlvi);
                    if (++taken == n)
                    {
                        // Returns as soon as the n-th container is attached, leaving later free
                        // containers in the pool.
                        blockDesc.buildBlockTree();
                        return true;
                    }
                }
            }
            for(; taken<n; taken++)
            {
                TreeListViewItem itemView = new TreeListViewItem();
                itemView.Style = TreeViewItemStyle;
                itemView.ApplyTemplate();
                itemView.Visibility = Visibility.Hidden;
                itemView.UpdateLayout();
                _itemViews.Add(itemView);
                itemView.ParentBlockDesc = blockDesc;
                if (blockDesc.BlockItem == null)
                    blockDesc.BlockItem = itemView;
                else
                    blockDesc.BlockItems.Add(itemView);
            }
            if (taken != n)
                return false;
            blockDesc.buildBlockTree();
            return true;
        }
    }
}
