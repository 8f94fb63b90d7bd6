/*
 * Drag-and-drop data naming the dragged content's type, with an optional desired size.
 */
using System;
using System.Windows;

namespace RemoteOnAir
{
    public class DragObject
    {
        private Type m_type;

        public Type Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public Size? DesiredSize
        {
            get;
            set;
        }
    }
}
