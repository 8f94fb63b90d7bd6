using System;

namespace RemoteOnAir.Designer
{
    public class DragObject
	{
		/// <summary>
		/// Type
		/// </summary>
		public Type Type
		{
			get;
			set;
		}
		/// <summary>
		/// Desired size
		/// </summary>
		public System.Drawing.Size? DesiredSize
		{
			get;
			set;
		}
	}
}
