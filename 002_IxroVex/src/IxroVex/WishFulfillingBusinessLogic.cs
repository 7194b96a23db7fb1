/*
 * Adapts the wishlist engine's callback interface to this application. Most calls are forwarded
 * directly to the WishesList given at construction. Fulfilled-track notices and critical errors
 * are passed to the wishes tab logic, queued with BeginInvoke on the UI dispatcher because they
 * arrive on other threads. The overall fulfilled state comes from the job limits model built from
 * the tab data model. setWishesTabBusinessLogicBase must be called before either dispatched
 * callback runs, because both read that field.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using ManagedConfig;
using BelsaTra.Utils;
using Wishlist;

namespace IxroVex
{
	/// <summary>
	/// This adapter class knows how to execute the business methods of Wishlist.
	/// </summary>
	public class WishFulfillingBusinessLogic : IWishFulfillingBusinessLogic
	{
		#region Construction && Initialization

		private WishesList wishesList;
		private WishesTabBusinessLogicBase wishesTabBusinessLogic;

		public WishFulfillingBusinessLogic(WishesList wl, WishesTabDataModel dm)
		{
			this.wishesList = wl;
			this.JobLimitsDataModel = new JobLimits.WishlistJobLimitsDataModel(dm);
		}

		public JobLimits.WishlistJobLimitsDataModel JobLimitsDataModel { get; private set; }
		public void setWishesTabBusinessLogicBase(WishesTabBusinessLogicBase wt)
		{
			this.wishesTabBusinessLogic = wt;
		}
		#endregion

		#region IWishFulfillingBusinessLogic interface
		/// <summary>
		/// The download-start and download-end notices are forwarded on the caller's thread without
		/// going through the dispatcher.
		/// </summary>
		void IWishFulfillingBusinessLogic.track_DownloadStarted(string artist, string title, string wishUid)
		{
			wishesList.onTrackDownloadStarted(wishUid, artist, title);
		}
		void IWishFulfillingBusinessLogic.track_DownloadEnded(string artist, string title, string wishUid)
		{
			wishesList.onTrackDownloadEnded(wishUid, artist, title);
		}
		/// <summary>
		/// BeginInvoke returns at once, so the caller does not wait for the UI update.
		/// </summary>
		void IWishFulfillingBusinessLogic.track_IsFulfilled(string artist, string title, string wishUid)
		{
			UIDispatcher.BeginInvoke(new Action(() =>  // kommt hier typischerweise ein Thread
			{
				wishesTabBusinessLogic.onTrackIsFulfilled(wishUid, artist + " - " + title);
			}));
		}

		/// <summary>
		/// The argument order changes on the way through: the title goes before the artist.
		/// </summary>
		string IWishFulfillingBusinessLogic.getFinalWishId(string artistOrTrackWishUid, string title, string artist)
		{
			return wishesList.getWishIdOfTrackOrArtistChild(artistOrTrackWishUid, title, artist);
		}
		bool IWishFulfillingBusinessLogic.isWishFulfilled(string wishUid)
		{
			return wishesList.isWishFulfilled(wishUid);
		}
		WishedItemTags IWishFulfillingBusinessLogic.retrieveWishedTags(string wishUid)
		{
			return wishesList.getWishedItemTags(wishUid);
		}
		bool IWishFulfillingBusinessLogic.isWishListFulfilled()
		{
			return JobLimitsDataModel.IsFulfilled;
		}

		Dictionary<string, WishLimitInfo> IWishFulfillingBusinessLogic.GetWishLimitInfos()
		{
			return wishesList.getWishLimitInfos();
		}

		void IWishFulfillingBusinessLogic.handleCriticalWishHuntingError(string errorMessage)
		{
			UIDispatcher.BeginInvoke(new Action(() =>  // kommt hier typischerweise ein Thread
			{
				onCriticalWishHuntingError(errorMessage);
			}));
		}

		void IWishFulfillingBusinessLogic.DumpWishList(string message)
		{
			wishesList.dumpWishlist( message);
		}

		/// <summary>
		/// isHit is passed through to the wish list when the child title is created.
		/// </summary>
		string IWishFulfillingBusinessLogic.getOrCreateArtistChildWishId(string artistWishUid, string title, bool isHit)
		{
			return wishesList.createTitleOfArtistWish(artistWishUid, title, isHit);
		}
		#endregion




		/// <summary>
		/// Runs on the UI thread. Disables the activate button first, then stops fulfilment in the
		/// way the configuration flag selects. A message box is shown only for a non-empty message,
		/// using the main window's title as its caption.
		/// </summary>
		private void onCriticalWishHuntingError(string errorMessage)
		{
			wishesTabBusinessLogic.DataModel.IsActivateButtonEnabled = false;

			if (CMusicFinderConfig.Instance.WishlistFulfillmentConfigurationDialog)
				wishesTabBusinessLogic.stopAllWishlistsFulfilling();
			else
				wishesTabBusinessLogic.stopWishlist_OLD_IMPLEMENTATION(false);

			if (!string.IsNullOrEmpty(errorMessage))
				MessageBox.Show(errorMessage, Application.Current.MainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
		}
	}
}
