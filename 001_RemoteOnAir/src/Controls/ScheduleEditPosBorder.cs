/*
 * Border subclass with no added behavior; only its type distinguishes it.
 */
using System.Windows.Controls;

namespace RemoteOnAir.Controls
{
    public class ScheduleEditPosBorder : Border
    {
        public ScheduleEditPosBorder()
        {
        }
    }
}
