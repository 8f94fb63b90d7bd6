/*
 * Items control that places each item in a ToolboxItem container and stores an item size that
 * defaults to 50 by 50.
 */
using System.Windows;
using System.Windows.Controls;

namespace RemoteOnAir
{
    public class Toolbox : ItemsControl
    {
        private Size itemSize = new Size(50, 50);
        public Size ItemSize
        {
            get { return itemSize; }
            set { itemSize = value; }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ToolboxItem();
        }

        /// <summary>
        /// An item that is already a ToolboxItem acts as its own container, so it is not wrapped
        /// again.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return (item is ToolboxItem);
        }
    }
}
