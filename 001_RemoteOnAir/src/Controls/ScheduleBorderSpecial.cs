/*
 * A WPF Border subclass whose only member, an empty constructor, leaves Border's behavior
 * unchanged.
 */
using System.Windows;
using System.Windows.Controls;

namespace RemoteOnAir.Controls
{
    public class ScheduleBorderSpecial : Border
    {
        public ScheduleBorderSpecial()
        {
        }
    }
}
