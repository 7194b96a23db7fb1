/*
 * Progress state for copy operations. MoCopyOpProgressViewModel tracks one operation's position
 * against its maximum and exposes the result as a percentage. MoCopyProgressViewModel holds one
 * such tracker for import and one for export, together with header and status texts and visibility
 * flags. Both trackers are created with the model and exposed without setters, so bindings to them
 * keep the same objects.
 */
using ManagedInterfaces;
using System;

namespace MOP
{
	public class MoCopyOpProgressViewModel : BindableObject
	{
		protected bool isVisible;
		public bool IsVisible
		{
			set { SetAndNotify(ref isVisible, value, "IsVisible"); }
			get { return isVisible; }
		}

		private double pos;
		public double Pos
		{
			set
			{
				// Setting Pos or Max recomputes PosPercent and notifies that property, but raises
				// nothing for Pos or Max themselves. The order of the two assignments does not
				// change the result.
				pos = value;
				updatePosPercent();
			}
			get { return pos; }
		}

		private double posPercent;
		public double PosPercent
		{
			get
			{
				return posPercent;
			}
		}

		/// <summary>
		/// The percentage is pos / max * 100, so pos 25 with max 200 gives 12.5. A max of zero or
		/// below yields 0 instead of an infinite or NaN value. A pos above max gives more than 100,
		/// since no clamp is applied.
		/// </summary>
		void updatePosPercent()
		{
			if (max > 0)
			{
				posPercent = (pos / max) * 100;
			}
			else
				posPercent = 0;
			Notify("PosPercent");
		}
		private double max;
		public double Max
		{
			set
			{
				max = value;
				updatePosPercent();
			}
			get { return max; }
		}

		/// <summary>
		/// Fixed at 100 with no setter, giving a constant scale next to PosPercent.
		/// </summary>
		private double maxPercent = 100;
		public double MaxPercent
		{
			get { return maxPercent; }
			
		}

		private string text = String.Empty;
		public string Text
		{
			set { SetAndNotify(ref text, value, "Text"); }
			get { return text; }
		}
	}

	// --------------------------------------------------------

	public class MoCopyProgressViewModel : BindableObject
	{

		protected bool isHeaderTextVisible;
		protected bool isVisibleInMo;
		protected bool isVisibleInMp;
        protected bool isVisibleInTabPL;
		protected bool isStatusTextVisible;

		public MoCopyOpProgressViewModel ImportProgress 
		{
			get	{ return importProgress; }
		}

		public MoCopyOpProgressViewModel ExportProgress
		{
			get { return exportProgress; }
		}

		public string HeaderText
		{
			set { SetAndNotify(ref headerText, value, "HeaderText"); }
			get { return headerText; }
		}

		public bool IsHeaderTextVisible
		{
			set { SetAndNotify(ref isHeaderTextVisible, value, "IsHeaderTextVisible"); }
			get { return isHeaderTextVisible; }
		}

		public bool IsVisibleInMo
		{
			set { SetAndNotify(ref isVisibleInMo, value, "IsVisibleInMo"); }
			get { return isVisibleInMo; }
		}

		public bool IsVisibleInMp
		{
			set { SetAndNotify(ref isVisibleInMp, value, "IsVisibleInMp"); }
			get { return isVisibleInMp; }
		}
        public bool IsVisibleInTabPL
        {
            set { SetAndNotify(ref isVisibleInTabPL, value, "IsVisibleInTabPL"); }
            get { return isVisibleInTabPL; }
        }


		public string StatusText
		{
			set { SetAndNotify(ref statusText, value, "StatusText"); }
			get { return statusText; }
		}

		public bool IsStatusTextVisible
		{
			set { SetAndNotify(ref isStatusTextVisible, value, "IsStatusTextVisible"); }
			get { return isStatusTextVisible; }
		}

        bool isCancelButtonClose = false;
        public bool IsCancelButtonClose
        {
            set { SetAndNotify(ref isCancelButtonClose, value, "IsCancelButtonClose"); }
            get { return isCancelButtonClose; }
        }

        bool isDetailsButtonVisible;
        public bool IsDetailsButtonVisible
        {
            set { SetAndNotify(ref isDetailsButtonVisible, value, "IsDetailsButtonVisible"); }
            get { return isDetailsButtonVisible; }
        }

        /// <summary>
        /// Created once per model, and the header and status texts start empty rather than null.
        /// </summary>
        protected MoCopyOpProgressViewModel importProgress = new MoCopyOpProgressViewModel();
		protected MoCopyOpProgressViewModel exportProgress = new MoCopyOpProgressViewModel();
		protected string headerText = String.Empty;
		protected string statusText = String.Empty;
	}
}
