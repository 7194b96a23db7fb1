/*
 * Runs searches on the client when the server asks for them, and reports results and plugin states
 * back. A singleton listens for "tracksearch" messages once Initialize registers it. Each valid
 * DoSearch starts an operation through SearchOperationsManager, with a new background searcher
 * from the stored factory. CancelSearch cancels by ID, and a session change cancels all running
 * searches. Each ServerControlledSearchOperation runs a BackgroundWorker loop that polls its
 * searcher for results and plugin statuses. The loop sends batched results and per-plugin states
 * through SearchAPI, then reports completion to the manager through a callback. Cancellation runs
 * in a second BackgroundWorker, which sends "canceling" states and asks the search worker to stop.
 */
using System;
using System.Collections.Generic;
using System.Text;

using IxroVex.TormeraEvents;
using IxroVex.TormeraServerAPI;
using IxroVex.TormeraSessions;
using jData.events;
using jData.events.Search;
using BelsaTra.Utils;
using System.ComponentModel;

using SearchMusicMessage = jData.events.Search;

namespace SearchMusic
{
	// --------------------------------------------------------------------------------------------

	public class ServerControlledSearchManager
	{
		public static ServerControlledSearchManager Instance { get; private set; }
		/// <summary>
		/// The static constructor creates the only instance. Its private constructor already
		/// subscribes to session changes, before Initialize is called.
		/// </summary>
		static ServerControlledSearchManager() { Instance = new ServerControlledSearchManager(); }
		/// <summary>
		/// The same functionality name and listener are used to add and to remove the message
		/// listener, so they must stay identical.
		/// </summary>
		private const string SEARCH_SLAVE_EVENT_FUNCTIONALITY = "tracksearch";

		/// <summary>
		/// The delegate is kept in a field so that Shutdown removes the very instance that
		/// Initialize added.
		/// </summary>
		private readonly MessageEventDelegate myEventListener;
		private readonly SearchOperationsManager searchOpManager;
		private System.Func<IBackgroundSearcher> backgroundSearcherFactory;		// called on every MY_MUSIC search event


		// ------------------------------------------------------------------------

		private ServerControlledSearchManager()
		{
			myEventListener = new MessageEventDelegate( OnSearchControlEvent );
			searchOpManager = new SearchOperationsManager();

			TormeraSession.Instance.TormeraSessionChanged += OnTormeraSessionChanged;
		}

		/// <summary>
		/// Search events only arrive after this registers the listener, so the factory is set
		/// before any DoSearch is handled.
		/// </summary>
		public void Initialize( System.Func<IBackgroundSearcher> backgroundSearcherFactory )
		{
			this.backgroundSearcherFactory = backgroundSearcherFactory;
			TormeraEventsFacade.Instance.AddMessageListener( SEARCH_SLAVE_EVENT_FUNCTIONALITY, null, myEventListener );
		}

		private void OnTormeraSessionChanged( bool accountChanged )
		{
			// Passing true stops the canceled searches from reporting anything more to the server
			// after the session change.
			searchOpManager.cancelAllRunningSearches( true );
		}

		/// <summary>
		/// Unregistering first keeps new events from starting searches while everything is
		/// canceled. CancelAllSearchesAtShutdown blocks the caller for up to about two seconds.
		/// </summary>
		public void Shutdown()
		{
			// remove event handlers to avoid searches at session changed
			TormeraSession.Instance.TormeraSessionChanged -= OnTormeraSessionChanged;
			TormeraEventsFacade.Instance.RemoveMessageListener( SEARCH_SLAVE_EVENT_FUNCTIONALITY, null, myEventListener );

			// cancel all pending searches in parallel at app shutdown
			searchOpManager.CancelAllSearchesAtShutdown();
		}


		// ------------------------------------------------------------------------

		private void OnSearchControlEvent( TormeraAPIEventBase searchControlEvent )
		{
			if ( searchControlEvent is SearchMusicMessage.DoSearch )
			{
				SearchMusicMessage.DoSearch doSearchEvent = searchControlEvent as SearchMusicMessage.DoSearch;
				// A DoSearch without an ID, without a search string, or with an empty plugin list
				// is silently ignored. The factory is invoked once per accepted search, so each
				// operation gets its own searcher.
				if ( !string.IsNullOrEmpty( doSearchEvent.searchId )
						&& !string.IsNullOrEmpty( doSearchEvent.searchString )
						&& doSearchEvent.plugins.Count > 0 )
				{
					searchOpManager.StartNewSearch( doSearchEvent, backgroundSearcherFactory.Invoke() );
				}
			}
			else if ( searchControlEvent is SearchMusicMessage.CancelSearch )
			{
				SearchMusicMessage.CancelSearch cancelSearchEvent = searchControlEvent as SearchMusicMessage.CancelSearch;
				if ( !string.IsNullOrEmpty( cancelSearchEvent.searchId ) )
				{
					searchOpManager.cancelSearchOperation( cancelSearchEvent.searchId );
				}
			}
			else if ( null != searchControlEvent )
			{
				// A null event is skipped silently; only events of an unknown, non-null type are
				// logged.
				Logger.Instance().WriteLog( LogLevels.warning, "ServerSearch - unknown event type: " + searchControlEvent.GetType().FullName );
			}
		}
	}

	// --------------------------------------------------------------------------------------------

	class ServerControlledSearchOperation
	{
		/// <summary>
		/// These values are in milliseconds or result counts. Buffered results are sent once 200
		/// are waiting, 5000 ms have passed since the last send, a plugin has finished, or sending
		/// is forced. A single send carries at most 1000 results unless it is forced.
		/// </summary>
		private const int MIN_DURATION_FOR_SEND_RESULTS = 5000;
		private const int MIN_COUNT_FOR_SEND_RESULTS = 200;
		private const int MAX_COUNT_FOR_SEND_RESULTS = 1000;
		private const string PLUGIN_SEARCH_STATUS_STARTED = "started";
		private const string PLUGIN_SEARCH_STATUS_CANCELING = "canceling";
		private const string PLUGIN_SEARCH_STATUS_CANCELED = "canceled";

		/// <summary>
		/// Holds the IDs of plugins not yet reported as finished. It starts with all requested
		/// plugins and shrinks as their final states are sent.
		/// </summary>
		private readonly HashSet<string> runningPlugins = new HashSet<string>();
		private readonly DoSearch doSearchEvent;
		/// <summary>
		/// The result buffer is filled by FetchResults and drained in batches, only from the search
		/// worker thread.
		/// </summary>
		private readonly List<SearchResultToSend> resultsToSend = new List<SearchResultToSend>();
		private readonly string myToString;
		private readonly System.Action<string> onFinishedAction;
		private readonly IBackgroundSearcher backgroundSearcher;

		/// <summary>
		/// Set only by the canceling worker; it makes every cancel after the first one do nothing.
		/// </summary>
		private volatile bool isCanceled;
		/// <summary>
		/// Checked under lock before each send. When true, results and status updates are dropped
		/// without being sent.
		/// </summary>
		private volatile bool stopSendingReports;
		private int tickCountSinceLastSend;
		private int cntTotalResultsSent;
		/// <summary>
		/// The ID comes straight from the DoSearch event and keys the operation in
		/// SearchOperationsManager.
		/// </summary>
		public string SearchID { get { return doSearchEvent.searchId; } }


		// ------------------------------------------------------------------------

		public ServerControlledSearchOperation( DoSearch doSearchEvent, System.Action<string> onFinishedAction, IBackgroundSearcher backgroundSearcher )
		{
			this.doSearchEvent = doSearchEvent;
			myToString = "ServerSearchOp[" + doSearchEvent.searchId + "/" + doSearchEvent.searchString + "]";
			this.onFinishedAction = onFinishedAction;
			this.backgroundSearcher = backgroundSearcher;
		}

		BackgroundWorker searchWorkerThread;

		/// <summary>
		/// DoWork runs on a thread-pool thread. searchWorkerThread must be set here before any
		/// cancel reaches onCancelingBackgroundWorker, which calls CancelAsync on it.
		/// </summary>
		public void StartSearchAsync()
		{
			searchWorkerThread = new BackgroundWorker();
			searchWorkerThread.WorkerSupportsCancellation = true;
			searchWorkerThread.DoWork += onSearchRunning;
			searchWorkerThread.RunWorkerAsync();
		}

		/// <summary>
		/// The flag is overwritten on every call, so the last cancel request decides whether
		/// reports are still sent.
		/// </summary>
		public void CancelSearchAsync( bool stopSendingReports )
		{
			lock ( this )
			{
				this.stopSendingReports = stopSendingReports;
			}

			// canceling is done in a separate BackgroundWorker in order not to block the calling thread too long
			// Also, we let the current BackgroundWorker stop sending cancel events and finish some some time
			BackgroundWorker bgWorker = new BackgroundWorker();
			bgWorker.WorkerSupportsCancellation = false;
			bgWorker.DoWork += onCancelingBackgroundWorker;
			bgWorker.RunWorkerAsync();
		}

		/// <summary>
		/// Only the first cancel acts; a second one logs "Already canceled" and returns. The first
		/// cancel stops the searcher and sends "canceling" for the plugins still running. It then
		/// requests cancellation, and the worker loop notices this at its next check.
		/// </summary>
		private void onCancelingBackgroundWorker( object sender, DoWorkEventArgs e )
		{
			bool wasCanceled;
			lock ( this )
			{
				wasCanceled = this.isCanceled;
				this.isCanceled = true;
			}
			if ( wasCanceled )
			{
				Logger.Instance().WriteLog( LogLevels.debug, myToString + " Already canceled native search worker" );
				return;
			}

			Logger.Instance().WriteLog( LogLevels.info, myToString + " Canceling native search worker ..." );
			backgroundSearcher.CancelSearchAsync();

			SendFixedPluginStates( PLUGIN_SEARCH_STATUS_CANCELING );
			searchWorkerThread.CancelAsync();
		}


		private void sendSearchResultsToServer( List<SearchResultToSend> results )
		{
			lock ( this )
			{
				if ( stopSendingReports )
					return;
			}

			// Results are sent synchronously on the calling worker thread.
			SearchAPI.sendSearchResults( SearchID, results );
		}

		private void sendStatusToServer( Dictionary<string, string> status )
		{
			lock ( this )
			{
				if ( stopSendingReports )
					return;
			}

			SearchAPI.sendSearchStatus( SearchID, status );
		}


		public override string ToString()
		{
			return myToString;
		}


		// ------------------------------------------------------------------------

		private void onSearchRunning( object sender, DoWorkEventArgs e )
		{
			Logger.Instance().WriteLog( LogLevels.debug, string.Format( "{0} -  Search worker STARTED: maxDuration={1}, maxPages={2}",
					myToString, doSearchEvent.maximumSearchDuration, doSearchEvent.maximumNumberOfResultPagesToVisit ) );
			int start_tick_count = Environment.TickCount;

			BackgroundWorker bgWorker = sender as BackgroundWorker;

			runningPlugins.UnionWith( doSearchEvent.plugins );
			backgroundSearcher.StartSearch( doSearchEvent.searchString, doSearchEvent.plugins,
					doSearchEvent.maximumSearchDuration, doSearchEvent.maximumNumberOfResultPagesToVisit );
			SendFixedPluginStates( PLUGIN_SEARCH_STATUS_STARTED );

			this.tickCountSinceLastSend = Environment.TickCount;

			bool searchIsFinished = false;
			int cntMsMaxRuntime = MAX_COUNT_FOR_SEND_RESULTS * doSearchEvent.maximumSearchDuration + 3000;
			int cntMsRuntime = 0;
			while ( !searchIsFinished && !bgWorker.CancellationPending && cntMsRuntime <= cntMsMaxRuntime )
			{
				PeriodicSendResultsToSearchAPI( bgWorker, false );
				searchIsFinished = resultsToSend.Count == 0 && runningPlugins.Count == 0;
				cntMsRuntime = Environment.TickCount - start_tick_count;
			}

			// A forced send empties the buffer in one batch, whatever its size.
			if ( resultsToSend.Count > 0 )
			{
				Logger.Instance().WriteLog( LogLevels.info, string.Format( "{0} Search worker - sending {1} leftover results", myToString, resultsToSend.Count ) );
				PeriodicSendResultsToSearchAPI( bgWorker, true );
			}

			if ( cntMsRuntime >= cntMsMaxRuntime )
			{
				Logger.Instance().WriteLog( LogLevels.info, string.Format( "{0} Search worker - EXCEEDED duration: {1} >= {2} ms)", myToString, cntMsRuntime, cntMsMaxRuntime ) );
				CheckAndLogPluginsWhichAreNotFinished();
				backgroundSearcher.CancelSearchAsync();
			}

			// This is the runtime minus the nominal duration. For example, 31500 ms against
			// maximumSearchDuration 30 gives 1500.
			int cntDiffMsMaxRuntime = cntMsRuntime - doSearchEvent.maximumSearchDuration * MAX_COUNT_FOR_SEND_RESULTS;
			Logger.Instance().WriteLog( LogLevels.info, string.Format( "{0} Search worker - finished loop: duration={1} ms (delta={2} ms)",
					myToString, cntMsRuntime, cntDiffMsMaxRuntime ) );

			// Any plugin still in runningPlugins here is reported as "canceled", so the server
			// receives a final state for each one unless reports are stopped.
			if ( !searchIsFinished )
			{
				Logger.Instance().WriteLog( LogLevels.info,
						string.Format( "{0} Search worker - cancel leftovers: {1} results still buffered, {2} plugins still running",
								myToString, resultsToSend.Count, runningPlugins.Count ) );
				SendFixedPluginStates( PLUGIN_SEARCH_STATUS_CANCELED );
				CheckAndLogPluginsWhichAreNotFinished();
			}

			
			runningPlugins.Clear();
			resultsToSend.Clear();

			backgroundSearcher.CleanUpSearch();

			// The callback comes last, so the manager drops the operation only after cleanup has
			// run.
			if ( onFinishedAction != null )
			{
				onFinishedAction( SearchID );
			}

			Logger.Instance().WriteLog( LogLevels.info, string.Format( "{0} Search worker FINISHED: sent {1} results", myToString, cntTotalResultsSent ) );
		}

		private void SendFixedPluginStates( string pluginStateForAllPlugins )
		{
			int cntPlugins = 0;
			// Sends one message that gives the same state to all remaining plugins; nothing is
			// sent when none remain. The plugin set is not changed here.
			lock ( runningPlugins )
			{
				cntPlugins = runningPlugins.Count;
				if ( cntPlugins > 0 )
				{
					Dictionary<string, string> pluginStates = new Dictionary<string, string>();
					foreach ( string pluginId in runningPlugins )
					{
						pluginStates[ pluginId ] = pluginStateForAllPlugins;
					}
					sendStatusToServer( pluginStates );
				}
			}
			if ( cntPlugins > 0 )
			{
				Logger.Instance().WriteLog( LogLevels.debug, string.Format( "{0} Sent fixed plugin states: {1}, cnt.running.plugins={2}",
						myToString, pluginStateForAllPlugins.ToUpper(), cntPlugins ) );
			}
		}

		/// <summary>
		/// Drains the buffer in batches of at most 1000. For example, 2500 buffered results go out
		/// as 1000, then 1000, then the remaining 500, which are at most 1000 and are sent
		/// together. Finished-plugin states are sent only when the buffer is empty, so a plugin's
		/// results go out before its finished state. The method sleeps 100 ms when it sent nothing.
		/// </summary>
		private void PeriodicSendResultsToSearchAPI( BackgroundWorker myWorker, bool forceSendAllResults )
		{
			bool bSent = false;

			backgroundSearcher.FetchResults( resultsToSend );
			Dictionary<string, string> pluginsFinished = new Dictionary<string, string>();
			collectFinishedPlugins( pluginsFinished );

			bool bHasEnouhResultsForSend = resultsToSend.Count >= MIN_COUNT_FOR_SEND_RESULTS;
			bool bHasWaitedTooLong = Environment.TickCount - tickCountSinceLastSend >= MIN_DURATION_FOR_SEND_RESULTS;

			if ( ( forceSendAllResults | bHasEnouhResultsForSend | bHasWaitedTooLong | pluginsFinished.Count > 0 ) && resultsToSend.Count > 0 )
			{
				// send buffered results
				List<SearchResultToSend> results = new List<SearchResultToSend>();

				// exception: If this is called BEFORE a plugin-finished-event, then ALL results must be sent
				if ( forceSendAllResults || resultsToSend.Count <= MAX_COUNT_FOR_SEND_RESULTS )
				{
					results.AddRange( resultsToSend );
					resultsToSend.Clear();
				}
				else
				{
					// copy and remove some fixed portion of all buffered results
					results.AddRange( resultsToSend.GetRange( 0, MAX_COUNT_FOR_SEND_RESULTS ) );
					resultsToSend.RemoveRange( 0, MAX_COUNT_FOR_SEND_RESULTS );
				}

				int tickSendStart = Environment.TickCount;
				sendSearchResultsToServer( results );
				tickSendStart = Environment.TickCount - tickSendStart;

				bSent = true;
				cntTotalResultsSent += results.Count;
				tickCountSinceLastSend = Environment.TickCount;

				Logger.Instance().WriteLog( LogLevels.verbose, string.Format( "{0} Sent results: duration={1} ms, cnt.sent={2}, total.sent={3}, cnt.buffered={4}, cnt.running.plugins={5}",
						myToString, tickSendStart, results.Count, cntTotalResultsSent, resultsToSend.Count, runningPlugins.Count ) );
			}

			// Plugin states and results are fetched again. If no new results arrived, the newer
			// and possibly larger finished set is sent. If new results did arrive, only the
			// earlier set is sent, so plugins that finished meanwhile wait until their new results
			// have gone out.
			if ( resultsToSend.Count == 0 && pluginsFinished.Count > 0 )
			{
				// send plugin states as fast as possible
				Dictionary<string, string> pluginsFinished2 = new Dictionary<string, string>();
				collectFinishedPlugins( pluginsFinished2 );

				backgroundSearcher.FetchResults( resultsToSend );
				if ( resultsToSend.Count == 0 )
				{
					pluginsFinished = pluginsFinished2;		// no new results were collected -> send the latest plugin states
				}

				int cntPluginsBefore;
				int cntPluginsAfter;
				lock ( runningPlugins )
				{
					cntPluginsBefore = runningPlugins.Count;
					sendStatusToServer( pluginsFinished );
					// Reported plugins leave the running set, so each finished state is sent at
					// most once. This also happens when reports are being dropped.
					runningPlugins.ExceptWith( pluginsFinished.Keys );
					cntPluginsAfter = runningPlugins.Count;
				}

				bSent = true;
				Logger.Instance().WriteLog( LogLevels.debug, string.Format( "{0} Sent {1} finished plugin states: running.BEFORE={2}, running.AFTER={3}, sent.results={4}",
						myToString, pluginsFinished.Count, cntPluginsBefore, cntPluginsAfter, cntTotalResultsSent ) );
			}


			// do not use 100% CPU here:
			if ( !bSent && !myWorker.CancellationPending )
			{
				System.Threading.Thread.Sleep( 100 );
			}
		}

		/// <summary>
		/// Only plugins still in runningPlugins are checked, so plugins already reported are never
		/// collected again.
		/// </summary>
		private void collectFinishedPlugins( Dictionary<string, string> pluginsFinished )
		{
			foreach ( string pluginId in runningPlugins )
			{
				EPluginStatus pluginStatus = backgroundSearcher.GetPluginStatus( pluginId );
				if ( EPluginStatus.RUNNING != pluginStatus )
				{
					// Any status other than RUNNING counts as finished. It is sent as the
					// lowercase enum name.
					pluginsFinished[ pluginId ] = Enum.GetName( typeof( EPluginStatus ), pluginStatus ).ToLower();
				}
			}
		}


		/// <summary>
		/// Logs only those remaining plugins whose searcher status is still RUNNING.
		/// </summary>
		private void CheckAndLogPluginsWhichAreNotFinished()
		{
			if ( runningPlugins.Count == 0 )
			{
				return;
			}

			StringBuilder pluginIdsNotFinished = new StringBuilder();
			int cntNotFinished = 0;
			foreach ( string pluginId in runningPlugins )
			{
				if ( EPluginStatus.RUNNING == backgroundSearcher.GetPluginStatus( pluginId ) )
				{
					pluginIdsNotFinished.Append( " " ).Append( pluginId );
					cntNotFinished++;
				}
			}
			if ( cntNotFinished > 0 )
			{
				Logger.Instance().WriteLog( LogLevels.info, string.Format( "{0} NOT finished plugins: cnt.running={1}, not.finished={2} :{3}",
						myToString, runningPlugins.Count, cntNotFinished, pluginIdsNotFinished.ToString() ) );
			}
		}
	}

	// --------------------------------------------------------------------------------------------
}
