using System;

namespace RemoteOnAir.Controls
{
    /// <summary>
    /// The block types a row's canvas takes, and their creation by the short type name that
    /// DesignerItem.save writes.
    /// </summary>
    static class OnAirItemStorage
    {
        /// <summary>
        /// The nine block types, in the order the toolbox shows them.
        /// </summary>
        public static readonly Type[] ItemTypes =
        {
            typeof(TimeBlock), typeof(FullVideoSmallBlock), typeof(FullVideoLargeBlock),
            typeof(TitleSmallBlock), typeof(TitleLargeBlock), typeof(AudioBlock),
            typeof(AdvertInsertionBlock), typeof(ScheduleBlock), typeof(ScheduleEditBlock),
        };

        /// <summary>
        /// Returns a new block of the named type, or null for a name that is not a block type.
        /// </summary>
        public static Interfaces.IOnAirItem createItem(string name)
        {
            Type itemType = Array.Find(ItemTypes, t => t.Name == name);
            return itemType != null ? Activator.CreateInstance(itemType) as Interfaces.IOnAirItem : null;
        }
    }
}
