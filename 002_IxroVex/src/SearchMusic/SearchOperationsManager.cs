/*
 * Tracks server-controlled search operations in two dictionaries keyed by search ID, one for
 * running operations and one for operations being canceled. Starting a search adds its operation
 * to the running set. Canceling moves the operation to the canceled set, and each operation's
 * completion callback, OnSearchFinished, removes it from whichever set holds it. At shutdown a
 * flag blocks new starts, then running searches are canceled repeatedly while the canceled set is
 * polled until it is empty or about two seconds have passed. Each dictionary is accessed only
 * under a lock on itself.
 */
using System;
using System.Collections.Generic;

using BelsaTra.Utils;

namespace SearchMusic
{
	// --------------------------------------------------------------------------------------------

	class SearchOperationsManager
	{
		/// <summary>
		/// Both dictionaries are also touched from the operations' worker threads through
		/// OnSearchFinished, which is why each access locks the dictionary.
		/// </summary>
		private readonly Dictionary<string, ServerControlledSearchOperation> runningSearches = new Dictionary<string, ServerControlledSearchOperation>();
		private readonly Dictionary<string, ServerControlledSearchOperation> canceledSearches = new Dictionary<string, ServerControlledSearchOperation>();
		/// <summary>
		/// The flag is set in CancelAllSearchesAtShutdown and never reset here, so after shutdown
		/// no new search is ever started.
		/// </summary>
		private volatile bool isSearchFinished;

		// ------------------------------------------------------------------------

		public void StartNewSearch( jData.events.Search.DoSearch doSearchEvent, IBackgroundSearcher backgroundSearcher )
		{
			if ( isSearchFinished )
			{
				// skip all starting searches
				return;
			}

			ServerControlledSearchOperation searchOp = new ServerControlledSearchOperation( doSearchEvent, OnSearchFinished, backgroundSearcher );
			Logger.Instance().WriteLog( LogLevels.info, "ServerSearch.DoSearch - Starting search: " + searchOp );
			// If an operation with the same ID is already running, it is replaced in the
			// dictionary and returned. The new search is started first, and the old one is
			// canceled afterwards.
			ServerControlledSearchOperation sameSearchOp = syncAddSearchOp( searchOp, runningSearches );
			searchOp.StartSearchAsync();

			if ( sameSearchOp != null )
			{
				Logger.Instance().WriteLog( LogLevels.warning, string.Format( "ServerSearch.DoSearch - Found duplicate search ID: {0} -> {1}", sameSearchOp, searchOp ) );
				sameSearchOp.CancelSearchAsync( false );
			}
		}

		/// <summary>
		/// Moving the operation to canceledSearches keeps it findable when its worker later reports
		/// completion. Unknown IDs are only logged.
		/// </summary>
		public void cancelSearchOperation( string searchId )
		{
			ServerControlledSearchOperation searchOp = syncRemoveSearchOp( searchId, runningSearches );
			if ( searchOp != null )
			{
				Logger.Instance().WriteLog( LogLevels.info, "ServerSearch.CancelSearch - Canceled search: " + searchOp );
				syncAddSearchOp( searchOp, canceledSearches );
				searchOp.CancelSearchAsync( false );
			}
			else
			{
				Logger.Instance().WriteLog( LogLevels.warning, "ServerSearch.CancelSearch - Search ID not found: " + searchId );
			}
		}

		/// <summary>
		/// With stopSendingReports true, the canceled operations send no further results or status
		/// to the server.
		/// </summary>
		public void cancelAllRunningSearches( bool stopSendingReports )
		{
			// avoid long-lasting lock to runningSearches at cancel time in order to allow quicker onSearchFinished
			List<ServerControlledSearchOperation> searchOpsToCancel;
			lock ( runningSearches )
			{
				searchOpsToCancel = new List<ServerControlledSearchOperation>( runningSearches.Values );
				runningSearches.Clear();
			}
			// avoid multiple locks to canceledSearches and do this in 1 block
			foreach ( ServerControlledSearchOperation searchOp in searchOpsToCancel )
			{
				syncAddSearchOp( searchOp, canceledSearches );
				searchOp.CancelSearchAsync( stopSendingReports );
			}
		}

		/// <summary>
		/// Cancels again on every round, then waits 200 ms while any canceled operation has not
		/// finished, giving up once more than 2000 ms have elapsed. For example, if all
		/// cancellations finish after 500 ms, the fourth check (at about 600 ms) sees 0. The
		/// TickCount difference stays correct across counter wrap-around, because int subtraction
		/// is unchecked by default.
		/// </summary>
		public void CancelAllSearchesAtShutdown()
		{
			isSearchFinished = true;	// stop new searches from hadling events, which are being received now and sometimes leads to crashes
			Logger.Instance().WriteLog( LogLevels.info, string.Format( "ServerSearch - Canceling ALL searches: cnt.running={0}, cnt.canceling={1}",
					runningSearches.Count, canceledSearches.Count ) );

			// cancel all running searches and all canceled searches, which have not been finished yet
			// avoid deadlocks: DO NOT wait inside a locked section of these 2 containers!
			int start_tick_count = Environment.TickCount;
			int cntCanceling = 0;
			int duration = 0;
			while ( true )
			{
				cancelAllRunningSearches( true );

				lock ( canceledSearches )
				{
					cntCanceling = canceledSearches.Count;
				}
				duration = Environment.TickCount - start_tick_count;
				if ( cntCanceling == 0 || duration > 2000 )
				{
					break;
				}
				else
				{
					// NOT finished: wait for some more canceled searches to finish to a maximum time
					Logger.Instance().WriteLog( LogLevels.verbose, string.Format( "ServerSearch - Canceling all searches, waiting: cnt.canceling={0}, duration={1} ms",
							cntCanceling, duration ) );
					System.Threading.Thread.Sleep( 200 );
				}
			}

			if ( cntCanceling == 0 )
			{
				Logger.Instance().WriteLog( LogLevels.info, string.Format( "ServerSearch - DONE Canceling all searches: duration={0} ms", duration ) );
			}
			else
			{
				Logger.Instance().WriteLog( LogLevels.warning, string.Format( "ServerSearch - TIMED OUT Canceling all searches: cnt.canceling={0}, duration={1} ms",
						cntCanceling, duration ) );
			}
		}


		// ------------------------------------------------------------------------

		private void OnSearchFinished( string searchId )
		{
			// Runs on the finishing operation's worker thread. The running set is checked first,
			// then the canceled set. An ID found in neither is only logged.
			ServerControlledSearchOperation searchOp = syncRemoveSearchOp( searchId, runningSearches );
			if ( searchOp != null )
			{
				Logger.Instance().WriteLog( LogLevels.info, "ServerSearch - Finished RUNNING search: " + searchOp );
				return;
			}

			searchOp = syncRemoveSearchOp( searchId, canceledSearches );
			if ( searchOp != null )
			{
				Logger.Instance().WriteLog( LogLevels.info, "ServerSearch - Finished CANCELED search: " + searchOp );
				return;
			}

			Logger.Instance().WriteLog( LogLevels.warning, "ServerSearch - Finished search, but search ID not found: " + searchId );
		}


		// ------------------------------------------------------------------------

		private ServerControlledSearchOperation syncAddSearchOp( ServerControlledSearchOperation searchOp, Dictionary<string, ServerControlledSearchOperation> dictSearches )
		{
			// Always stores the new operation and returns the one it displaced under the same ID,
			// or null if there was none.
			string searchId = searchOp.SearchID;
			ServerControlledSearchOperation result = null;
			lock ( dictSearches )
			{
				if ( dictSearches.ContainsKey( searchId ) )
				{
					result = dictSearches[ searchId ];
				}
				dictSearches[ searchId ] = searchOp;
			}
			return result;
		}

		/// <summary>
		/// Returns and removes the operation with this ID, or returns null without changing
		/// anything if the ID is absent.
		/// </summary>
		private ServerControlledSearchOperation syncRemoveSearchOp( string searchId, Dictionary<string, ServerControlledSearchOperation> dictSearches )
		{
			ServerControlledSearchOperation result = null;
			lock ( dictSearches )
			{
				if ( dictSearches.ContainsKey( searchId ) )
				{
					result = dictSearches[ searchId ];
					dictSearches.Remove( searchId );
				}
			}
			return result;
		}
	}

	// --------------------------------------------------------------------------------------------
}
