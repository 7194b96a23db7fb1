using System;
using System.ComponentModel;
using ManagedConfig;
using ManagedInterfaces;
using Wishlist;
using AutostopType = ManagedConfig.WishlistJobSettingsConfig.eAutostopLimitType;

namespace IxroVex.JobLimits
{
	/// <summary>
	/// The autostop limit of the local wishlist fulfilment (files, data amount, duration or end
	/// time, from the job settings). A job starts when the tab's data model reports the radio hunt
	/// or the web load active; JobFinishedEvent is raised once a count reaches the limit.
	/// </summary>
	public class WishlistJobLimitsDataModel : BindableObject
	{
		readonly WishesTabDataModel dataModel;
		bool running;
		DateTime jobStart;

		public WishlistJobLimitsDataModel(WishesTabDataModel dm)
		{
			dataModel = dm;
			dataModel.PropertyChanged += onDataModelChanged;
		}

		public event Action JobFinishedEvent;

		/// <summary>
		/// The user stopped the job.
		/// </summary>
		public bool ManualStop { get; set; }

		private int downloadedKB;
		public int DownloadedKB
		{
			get { return downloadedKB; }
			private set { SetAndNotify(ref downloadedKB, value); }
		}

		private int downloadedTrackCount;
		public int DownloadedTrackCount
		{
			get { return downloadedTrackCount; }
			private set { SetAndNotify(ref downloadedTrackCount, value); }
		}

		void onDataModelChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!running && dataModel.isFulfillingInProgress_OLD_IMPLEMENTATION())
			{
				running = true;
				ManualStop = false;
				jobStart = DateTime.Now;
				DownloadedKB = 0;
				DownloadedTrackCount = 0;
			}
		}

		public void IncrementDownloadedKB(int kb)
		{
			DownloadedKB += kb;
			checkLimit();
		}

		public void IncrementDownloadedTrackCount()
		{
			DownloadedTrackCount++;
			checkLimit();
		}

		public void OnWishlistStopped()
		{
			running = false;
		}

		/// <summary>
		/// Never true while autostop is off; an end time that does not parse is never reached.
		/// </summary>
		public bool IsFulfilled
		{
			get
			{
				WishlistJobSettingsConfig settings = WishlistJobSettingsConfig.Instance;
				if (!settings.IsAutostopWishlistFulfillingEnabled)
					return false;

				DateTime endTime;
				switch (settings.AutostopLimitType)
				{
					case AutostopType.filesCount: return DownloadedTrackCount >= settings.AutoStopLimitFilesCount;
					case AutostopType.dataAmount: return DownloadedKB / 1024 >= settings.AutoStopLimitDataAmountMB;
					case AutostopType.duration: return DateTime.Now - jobStart >= TimeSpan.FromMinutes(settings.AutoStopLimitDurationMinutes);
					case AutostopType.endTime: return DateTime.TryParse(settings.AutoStopLimitEndTime, out endTime) && DateTime.Now >= endTime;
				}
				return false;
			}
		}

		void checkLimit()
		{
			if (running && IsFulfilled && JobFinishedEvent != null)
			{
				running = false;
				JobFinishedEvent();
			}
		}
	}
}
