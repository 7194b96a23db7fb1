/*
 * Bindable display state for one device entry. It holds text, a type description, an icon index,
 * enabled, hidden and missing flags, and the fill-state values shown in the fill-state control.
 * Every setter passes its field and its own property name to the inherited SetAndNotify, and the
 * class computes nothing from these values.
 */
using ManagedInterfaces;
using BelsaTra.Utils;

namespace MOP
{
	public class MoDeviceViewModel : BindableObject
	{
		private string text;
		public string Text
		{
			set { SetAndNotify(ref text, value, "Text"); }
			get { return text; }
		}


		private string typeDescription;
		public string TypeDescription
		{
			set { SetAndNotify(ref typeDescription, value, "TypeDescription"); }
			get { return typeDescription; }
		}

		private int iconIndex;
		public int IconIndex
		{
			set { SetAndNotify(ref iconIndex, value, "IconIndex"); }
			get { return iconIndex; }
		}

		/// <summary>
		/// Devices start enabled, and the other flags start false.
		/// </summary>
		private bool isEnabled = true;
		public bool IsEnabled
		{
			set { SetAndNotify(ref isEnabled, value, "IsEnabled"); }
			get { return isEnabled; }
		}

		private bool isFillStateControlVisible;
		public bool IsFillStateControlVisible
		{
			set { SetAndNotify(ref isFillStateControlVisible, value, "IsFillStateControlVisible"); }
			get { return isFillStateControlVisible; }
		}
		private string fillStateControlTooltip;
		public string FillStateControlTooltip
		{
			set { SetAndNotify(ref fillStateControlTooltip, value, "FillStateControlTooltip"); }
			get { return fillStateControlTooltip; }
		}

		private bool hasEnoughSpace;
		public bool HasEnoughSpace
		{
			set { SetAndNotify(ref hasEnoughSpace, value, "HasEnoughSpace"); }
			get { return hasEnoughSpace; }
		}

		/// <summary>
		/// Used and needed space are separate whole-number percentages that are not checked for
		/// range or sum here. HasEnoughSpace is assigned separately rather than derived from them.
		/// </summary>
		private int usedSpacePercent;
		public int UsedSpacePercent
		{
			set { SetAndNotify(ref usedSpacePercent, value, "UsedSpacePercent"); }
			get { return usedSpacePercent; }
		}

		private int neededSpacePercent;
		public int NeededSpacePercent
		{
			set { SetAndNotify(ref neededSpacePercent, value, "NeededSpacePercent"); }
			get { return neededSpacePercent; }
		}


		private bool isHidden;
		public bool IsHidden
		{
			set { SetAndNotify(ref isHidden, value, "IsHidden"); }
			get { return isHidden; }
		}

		private bool isMissing;
		public bool IsMissing
		{
			set { SetAndNotify(ref isMissing, value, "IsMissing"); }
			get { return isMissing; }
		}
	}
}
