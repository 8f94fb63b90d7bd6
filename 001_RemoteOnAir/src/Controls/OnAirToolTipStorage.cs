/*
 * Maps a block type's short class name to its localized tooltip text by comparing it with
 * typeof(...).Name for each known block, and returns null for any other name.
 */
using System.Windows;

namespace RemoteOnAir.Controls
{
    static class OnAirToolTipStorage
    {
        /// <summary>
        /// Takes the name without a namespace, for example "TimeBlock". The comparison is
        /// case-sensitive, and a null name matches nothing.
        /// </summary>
        public static string getToolTip(string name)
        {
            if (name == typeof(AdvertInsertionBlock).Name)
            {
                return StringResources.Tooltip_Advertinserion;
            }
            if (name == typeof(TimeBlock).Name)
            {
                return StringResources.Tooltip_Time;
            }
            else if (name == typeof(FullVideoSmallBlock).Name)
            {
                return StringResources.Tooltip_FullVideoSmall;
            }
            else if (name == typeof(FullVideoLargeBlock).Name)
            {
                return StringResources.Tooltip_FullVideoLarge;
            }
            else if (name == typeof(TitleSmallBlock).Name)
            {
                return StringResources.Tooltip_TitlesSmall;
            }
            else if (name == typeof(TitleLargeBlock).Name)
            {
                return StringResources.Tooltip_TitlesLarge;
            }
            else if (name == typeof(AudioBlock).Name)
            {
                return StringResources.Tooltip_Audio;
            }
            else if (name == typeof(ScheduleBlock).Name)
            {
                return StringResources.Tooltip_Schedule;
            }
            else if (name == typeof(ScheduleEditBlock).Name)
            {
                return StringResources.Tooltip_ScheduleEdit;
            }
            // Reached for unknown names, so callers must handle a null tooltip.
            return null;
        }
    }
}
