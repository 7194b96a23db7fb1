using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Threading;
using ManagedInterfaces;
using AutoRip;
using BelsaTra.Utils;
using System.Windows.Controls;
using jData.broadcast;

namespace IxroVex.AutoRipContext
{
    public class RipperManager : AutoRip.IRipperManagerLimits
    {
        private RTBusinessLogic _bussinesLogic;

        private BandwidthThreshold _bandwidthThreshold;
        private RTDataModel _radioDataModel;
        private RipServerPickupMechanism _pickUpMechanism;

      
        private List<RTRippingItem> _rippingItems;
        private List<IRippingWrapper> _runningThreads;
        private List<IRippingWrapper> _dyingThreads;
        
        private readonly int MAX_WMA_THREADS = 3;
        private readonly int DONT_ADD_NEW_SERVER_QUEUE_ITEMS_LIMIT = 40;


        private IRipManagerWrapper ripManagerWrapper;

        private Dispatcher _mainDispatcher;
        private DispatcherTimer _bandwidthSpanTimer;
        private DispatcherTimer _softStopTimer;
        private DispatcherTimer _stopReporterTimer;

        
        private RipActionUpdater _tormeraAction;

        private Dictionary<string, int> _mapForStartStopListenEvents = new Dictionary<string, int>();

        private int _maxAlowedBandwidth=0;
        private int _autoRip_serverLimit = 0;
        private int _autoRip_bandwidthLimit = 0;
        private int _wishHuntingRip_serverLimit = 0;
        private int _wishHuntingRip_bandwidthLimit = 0;
        private bool _isAutomaticRunning;
        private int _addCounterOnAutomatic = 0;

        #region Initialization
        public RipperManager(RTBusinessLogic bsLogic, RTDataModel dtModel, ITormeraInterfaces tormeraInterface)
		{
            _bussinesLogic = bsLogic;
            _radioDataModel = dtModel;

            _bandwidthThreshold = new BandwidthThreshold(tormeraInterface.getTormeraConfig().getAutoRipConfig().getRippingThresholdConfig());
            _tormeraAction = new RipActionUpdater();

            _dyingThreads = new List<IRippingWrapper>();
            _runningThreads = new List<IRippingWrapper>();
            _rippingItems = new List<RTRippingItem>();

            _pickUpMechanism = new RipServerPickupMechanism();

            _mainDispatcher = Dispatcher.FromThread(System.Threading.Thread.CurrentThread);


            _bandwidthSpanTimer = new DispatcherTimer();
            _bandwidthSpanTimer.Tick += new EventHandler(bandwidthSpanTimer_Tick);
            _maxAlowedBandwidth = _bandwidthThreshold.StartBandwidth;


            _stopReporterTimer = new DispatcherTimer();
            _stopReporterTimer.Interval = new TimeSpan(0, 0, 10);
            _stopReporterTimer.Tick += new EventHandler(stopReporterTimer_Tick);


            _softStopTimer = new DispatcherTimer();
            _softStopTimer.Interval = new TimeSpan(0, tormeraInterface.getTormeraConfig().getAutoRipConfig().getSoftStopTimeOut(), 0);
            _softStopTimer.Tick += new EventHandler(softStopTimer_Tick);
        }

        public bool IsAutomaticRunning
        {
            get { return _isAutomaticRunning; }
            set { _isAutomaticRunning = value; }
        }

        public bool IsSoftStopActive
        {
            get { return _softStopTimer.IsEnabled; }
        }

        public int RunningBandwidth
        {
            get
            {
                int total = (from itm in _rippingItems select itm.StreamItem.Bitrate).Sum();
                return total;
            }
        }

        public int AutomaticRunningBandwidth
        {
            get
            {
                int total = (from itm in _rippingItems where itm.IsAutomatic == true select itm.StreamItem.Bitrate).Sum();
                return total;
            }
        }

        public int WishHuntingRunningBandwidth
        {
            get
            {
                int total = (from itm in _rippingItems where itm.IsWishHunting == true select itm.StreamItem.Bitrate).Sum();
                return total;
            }
        }

        public int RunningBandwidthNotJustStarted
        {
            get
            {
                return (from itm in _rippingItems where itm.IsJustStarted == false select itm.StreamItem.Bitrate).Sum();
            }
        }

        public long TotalDownladedLastRefresh
        {
            get
            {
                long bytes = (from itm in _rippingItems select itm.DownloadedLastRefresh).Sum();  
                _rippingItems.ForEach(itm =>
                {
                    if (itm.IsJustStarted == false)
                    {
                        itm.DownloadedBytes = 0;
                    }
                });
				
                return bytes;
            }
        }
        

        public int RunningServers
        {
            get { return _rippingItems.Count; }

        }
        public int NotJustStartedServersCount
        {
            get
            {
                return (from itm in _rippingItems where itm.IsJustStarted == false select itm).Count();
            }
        }

        public int AutomaticRunningServers
        {
            get
            {
                return (from itm in _rippingItems where itm.IsAutomatic == true select itm).Count();
            }
        }

        public int WMARunnginServers
        {
            get
            {
                return (from itm in _rippingItems where (itm.StreamItem.StreamType == eStreamType.ST_WMA || itm.StreamItem.StreamType == eStreamType.ST_WMA_HIRES) select itm).Count();
            }
        }

        public int WishhuntingRunningServers
        {
            get
            {
                return (from itm in _rippingItems where itm.IsWishHunting == true select itm).Count();
            }
        }

        public bool IsRoomFull
        {
            get
            {
                if (RunningBandwidth >= _maxAlowedBandwidth)
                    return true;

                return false;
            }
        }


        private void stopReporterTimer_Tick(object sender, EventArgs e)
        {
            if (RunningServers == 0)
            {
                _bussinesLogic.StopReporter();
            }

            _stopReporterTimer.Stop();
        }


        private void softStopTimer_Tick(object sender, EventArgs e)
        {
            StopAutomatic();
            _bussinesLogic.ShowSoftStopFinnishMessage(true);
        }

        private void StopBandwidthManagementTimer()
        {
            if (_bandwidthSpanTimer.IsEnabled)
            {
                _bandwidthSpanTimer.Stop();
                _bandwidthThreshold.LastTime = 0;
            }

        }

        private void StartBandwidthManagementTimer()
        {
            if (_bandwidthSpanTimer.IsEnabled == false)
            {
                var span = _bandwidthThreshold.GetTimerTickcount(RunningServers);
                _bandwidthSpanTimer.Interval = span;
                _bandwidthSpanTimer.Start();
            }
        }

        private void bandwidthSpanTimer_Tick(object sender, EventArgs e)
        {
            var action = _bandwidthThreshold.CheckAction(RunningBandwidthNotJustStarted, TotalDownladedLastRefresh, NotJustStartedServersCount);

            if (action == BandwidthThreshold.eAction.shouldStop)
            {
                if (IsAutomaticRunning == true)
                {
                    if (_autoRip_serverLimit > 100 || _autoRip_serverLimit == -1)
                    {
                        var itm = FindWorstRunningItem();
                        if (itm != null)
                        {
                            if (itm.IsListening == false)
                            {
                                KillItem(itm.StreamItem.StreamUID, eKillItemCode.span_timer);
                                _maxAlowedBandwidth = _maxAlowedBandwidth - itm.StreamItem.Bitrate;
                            }
                        }
                    }
                    
                }
				
				_addCounterOnAutomatic = 2;
            }
            else if (action == BandwidthThreshold.eAction.shouldStart)
			{
				if (_addCounterOnAutomatic == 0)
				{
					if ((_maxAlowedBandwidth + _bandwidthThreshold.BandwidthIncrementStep) < (_bandwidthThreshold.MaxBitrate+this.RunningBandwidth))
					{
						_maxAlowedBandwidth = _maxAlowedBandwidth + _bandwidthThreshold.BandwidthIncrementStep;
					}

					if (IsAutomaticRunning == true)
					{
						if (IsSoftStopActive == true)
							return;

						var itm = Find_Automatic_BestServer();
						if (itm != null)
						{
						#if !SKIP_TOO_MANAY_ITEMS_CHECK
							if (TooManyItemsInQueue() == false)
						#endif
							{
								StopBandwidthManagementTimer();
								StartItemAutomatic(itm);
								StartBandwidthManagementTimer();
							}
						}
					}
                }

                if (_addCounterOnAutomatic > 0)
                    _addCounterOnAutomatic--;
            }
        }
      
        #endregion // Timers

        #region Ripping Queue
        public void SetRipManagerWrapper(IRipManagerWrapper rm)
        {
            this.ripManagerWrapper = rm;
        }

        private RTRippingItem FindDuplicateItem(string stationUID)
        {
            var itm = _rippingItems.FirstOrDefault(ritm => ritm.StreamItem.StationUID == stationUID);


            return itm;
        }

        private RTRippingItem FindRunningItem(string streamUid)
        {
            var itm = _rippingItems.FirstOrDefault(ritm => ritm.StreamItem.StreamUID == streamUid);

            return itm;
        }

        private RTRippingItem FindPlayingItem()
        {
            var itm = _rippingItems.FirstOrDefault(ritm => ritm.IsListening == true);
            return itm;
        }



        private RTRippingItem FindWorstRunningItem()
        {
            string uid = string.Empty;

            var rpm = new RipPriorityManager();
            uid = rpm.GetWorstRunningItem(_rippingItems, RipPriorityManager.MAXPRIO_LEVEL, false);


            var itm = _rippingItems.FirstOrDefault(ritm => ritm.StreamItem.StreamUID == uid);
            return itm;
        }

        private RTRippingItem FindWorstRunningItem(eRipMode ripMode)
        {
            string uid = string.Empty;

            var rpm = new RipPriorityManager();
            if (ripMode == eRipMode.automatic)
            {
                uid = rpm.GetWorst_Automatic_RunningItem(_rippingItems);

            }
            else if (ripMode == eRipMode.manual || ripMode == eRipMode.manual_countinous)
            {
                uid = rpm.GetWorst_Manual_RunningItem(_rippingItems);
            }
            else if (ripMode == eRipMode.wishunting)
            {
                uid = rpm.GetWorst_WishHunting_RunningItem(_rippingItems);
            }


            var itm = _rippingItems.FirstOrDefault(ritm => ritm.StreamItem.StreamUID == uid);
            return itm;
        }

        private RTStreamItem FindNextServer(int maxBitrate = -1)
        {
            RTStreamItem itm = null;
            
                while ((itm = _pickUpMechanism.GetNext()) != null)
                {
                    if (maxBitrate == -1 || itm.Bitrate <= maxBitrate)
                    {
                        if (FindRunningItem(itm.StreamUID) == null)
                        {
                            if (FindDuplicateItem(itm.StationUID) == null)
                            {
                                if (_dyingThreads.FirstOrDefault(witm => witm.StreamUID == itm.StreamUID) == null)
                                {
                                    if (_bussinesLogic.FailedSrvManager.IsServerFailed(itm.StreamUID) == false)
                                    {

                                        if ((itm.StreamType != eStreamType.ST_WMA && itm.StreamType != eStreamType.ST_WMA_HIRES) || WMARunnginServers < MAX_WMA_THREADS)
                                        {
                                            return itm;
                                        }

                                    }
                                }
                            }
                        }
                    }
                }

            return null;
        }

        private bool CheckUserLimits(RTStreamItem itm, eRipMode ripMode)
        {
            if (ripMode == eRipMode.automatic)
            {
                return Check_Automatic_UserLimits(itm);
            }
            else if (ripMode == eRipMode.wishunting)
            {
                return Check_WishHunting_UserLimits(itm);
            }
            return true;
        }
        private bool Check_Automatic_UserLimits(RTStreamItem itm)
        {
            if ((this.AutomaticRunningServers < _autoRip_serverLimit)
                && (this.AutomaticRunningBandwidth + itm.Bitrate <= _autoRip_bandwidthLimit))
            {
                return true;
            }

            return false;
        }

        private bool Check_WishHunting_UserLimits(RTStreamItem itm)
        {
            if ((this.WishhuntingRunningServers < _wishHuntingRip_serverLimit)
                && (this.WishHuntingRunningBandwidth + itm.Bitrate <= _wishHuntingRip_bandwidthLimit))
            {
                return true;
            }

            return false;
        }

        public bool ShouldITryStartWishHuntingItem()
        {
            if (this.WishhuntingRunningServers >= _wishHuntingRip_serverLimit)
            {
                return false;
            }

            return true;
        }



        private double RipModeToPriorityItemLevel(eRipMode ripMode, bool isItemFavorite)
        {
            RipPriorityManager ripManager = new RipPriorityManager();

            RipPriorityManager.ePriorityType ripType = RipPriorityManager.ePriorityType.none;
            bool isManual = false;

            switch (ripMode)
            {
                case eRipMode.manual:
                case eRipMode.manual_countinous:
                    {
                        ripType = RipPriorityManager.ePriorityType.manual;
                        isManual = true;
                    }
                    break;
                case eRipMode.wishunting:
                    {
                        ripType = RipPriorityManager.ePriorityType.wishhunting;
                        isManual = false;
                    }
                    break;
                case eRipMode.recording_job:
                    {
                        ripType = RipPriorityManager.ePriorityType.rectimer;
                        isManual = false;
                    }
                    break;
            }

            return ripManager.GetStartLevelPriority(ripType, isItemFavorite, isManual);
        }


        private bool MakeRoom(eRipMode ripMode, RTStreamItem item)
        {
            RipPriorityManager ripManager = new RipPriorityManager();

            RipPriorityManager.ePriorityType ripType = RipPriorityManager.ePriorityType.none;
            bool isManual = false;

            switch (ripMode)
            {
                case eRipMode.manual:
                case eRipMode.manual_countinous:
                    {
                        ripType = RipPriorityManager.ePriorityType.manual;
                        isManual = true;
                    }
                    break;
                case eRipMode.wishunting:
                    {
                        ripType = RipPriorityManager.ePriorityType.wishhunting;
                        isManual = false;
                    }
                    break;
                case eRipMode.recording_job:
                    {
                        ripType = RipPriorityManager.ePriorityType.rectimer;
                        isManual = false;
                    }
                    break;
            }


            while (this.RunningBandwidth + item.Bitrate > _maxAlowedBandwidth || MustStopWMA(item) == true)
            {
                bool mustCheckWMA = false;
                if (ripType == RipPriorityManager.ePriorityType.manual)
                {
                    mustCheckWMA = MustStopWMA(item);
                }

                double priority = ripManager.GetStartLevelPriority(ripType, item.IsFavorite, isManual);
                string uid = ripManager.GetWorstRunningItem(_rippingItems, priority, mustCheckWMA);


                var itm = FindRunningItem(uid);

                if (itm == null)
                    return false;


                KillItem(itm.StreamItem.StreamUID, eKillItemCode.start_new_server);


            }

            return true;
        }

        //////////////////////////////////////////////////////////////////////////
        // Recording timer
        // RecordingTimerJob recJob
        //////////////////////////////////////////////////////////////////////////
        public bool StartRecTimerItem(RecordingTimerJob recJob)
        {
            if (recJob.StreamItem == null)
            {
                BelsaTra.Utils.Logger.Instance().WriteLog(LogLevels.info, string.Format("StartRecTimerItem falied becuase ServerItem is null ( streamID={0} )", recJob.StreamUID));
                recJob.RecordingStatus = eRecordingTimerStatus.failed;
                recJob.StopCode = eRecordingTimerStopCode.unknown;
                return false;
            }

            if (_dyingThreads.FirstOrDefault(ditm => ditm.StreamUID == recJob.StreamUID) != null)
            {
                BelsaTra.Utils.Logger.Instance().WriteLog(LogLevels.info, string.Format("StartRecTimerItem falied becuase streamID={0} is dying", recJob.StreamUID));
                return false;
            }


            RTRippingItem ritem = this.FindRunningItem(recJob.StreamUID);
            if (ritem != null)
            {
                if (ritem.IsRecordingTimer == true)
                {
                    recJob.RecordingStatus = eRecordingTimerStatus.failed;
                    recJob.StopCode = eRecordingTimerStopCode.server_running;
                    return false;
                }
                else
                {
                    ritem.IsRecordingTimer = true;
                    ritem.IsDownloading = true;

                    recJob.StopCode = eRecordingTimerStopCode.none;
                    recJob.RecordingStatus = eRecordingTimerStatus.running;


                    var wrapper = _runningThreads.FirstOrDefault(itm => itm.StreamUID == recJob.StreamUID);
                    if (wrapper != null)
                    {
                        wrapper.SetRecordingTimer();
                    }
                }
            }
            else
            {
                bool result = this.StartItem(recJob.StreamItem, eRipMode.recording_job, null, recJob.Comment);
                if (result == false)
                {
                    recJob.RecordingStatus = eRecordingTimerStatus.failed;
                    recJob.StopCode = eRecordingTimerStopCode.bandwidth_limit;
                    return result;
                }

                ritem = this.FindRunningItem(recJob.StreamItem.StreamUID);
                if (ritem != null)
                {
                    ritem.IsRecordingTimer = true;
                }

                recJob.StopCode = eRecordingTimerStopCode.none;
                recJob.RecordingStatus = eRecordingTimerStatus.running;
            }
            return true;
        }
        //////////////////////////////////////////////////////////////////////////



        private bool StartItem(RTStreamItem item, eRipMode ripMode, ManagedTrackChange tc, string recordingJobComment = null)
        {
            bool justStart = false;
            if (ripMode == eRipMode.manual || ripMode == eRipMode.manual_countinous)
            {
                justStart = true;
            }

            if (item.IsInvalidServerItem())
            {
                BelsaTra.Utils.Logger.Instance().WriteLog(LogLevels.debug, string.Format("StartItem failed item is invalid streamId={0}, ripMode={1}", item.StreamUID, ripMode));
                return false;
            }

            if (_dyingThreads.FirstOrDefault(ditm => ditm.StreamUID == item.StreamUID) != null)
            {
                BelsaTra.Utils.Logger.Instance().WriteLog(LogLevels.info, string.Format("StartItem falied becuase streamID={0} is dying", item.StreamUID));
                return false;
            }

            if (justStart == false)
            {
                if (MakeRoom(ripMode, item) == false)
                {
                    return false;
                }
            }

            StopBandwidthManagementTimer();

            RTRippingItem ritem = new RTRippingItem(item);

            var wrapper = ripManagerWrapper.CreateRippingWrapper(ritem);
            ritem.IsDownloading = true;
            switch (ripMode)
            {
                case eRipMode.manual:
                    {
                        wrapper.StartManual(false);


                        ritem.IsContinous = false;
                        ritem.IsManual = true;
                    }
                    break;
                case eRipMode.manual_countinous:
                    {

                        ritem.IsContinous = true;
                        ritem.IsManual = true;

                        wrapper.StartManual(true);
          

                    }
                    break;
                case eRipMode.automatic:
                    {
                        ritem.IsAutomatic = true;
                        wrapper.StartAutomatic();
                    }
                    break;
                case eRipMode.wishunting:
                    {
                        ritem.IsWishHunting = true;
                        if (tc == null)
                        {
                            wrapper.Start_NEW_WishHunting(item.extendedStreamData);
                        }
                        else
                        {
                            if (wrapper.StartWishHunting(tc) == false)
                                return false;
                        }

                    }
                    break;
                case eRipMode.recording_job:
                    {
                        wrapper.StartRecordingTimer(recordingJobComment);
                        ritem.IsRecordingTimer = true;
                    }
                    break;
            }


            _runningThreads.Add(wrapper);
            _rippingItems.Add(ritem);
            _radioDataModel.AddRunningItems(ritem);


            if (RunningServers > 0)
                StartBandwidthManagementTimer();

            _tormeraAction.RipPassive = true;
            _tormeraAction.RipActive = true;
            
            return true;
        }

        private bool MustStopWMA(RTStreamItem srvToStart)
        {
            if (srvToStart.StreamType == eStreamType.ST_WMA || srvToStart.StreamType == eStreamType.ST_WMA_HIRES)
            {
                if (MAX_WMA_THREADS == this.WMARunnginServers)
                {
                    return true;
                }
            }

            return false;
        }


        public bool Start_NEW_ItemWishHunting(RTStreamItem item, ManagedTrackChange tc)
        {
            if (_wishHuntingRip_bandwidthLimit < item.Bitrate)
            {
                Logger.Instance().WriteLog(LogLevels.warn, string.Format("StartItemWishHunting falied becuase bitrate ({0}) for streamID={1} is higher than selected bandwidth", item.Bitrate, item.StreamUID));
                return false;
            }

            if (Check_WishHunting_UserLimits(item) == false)
            {
                Logger.Instance().WriteLog(LogLevels.warn, string.Format("StartItemWishHunting falied becuase there is not enough space: streamID={0}", item.StreamUID));
                return false;
            }

            Logger.Instance().WriteLog(LogLevels.warn, string.Format("Try start wishhunting for streamID={0}", item.StreamUID));

            if (_dyingThreads.FirstOrDefault(ditm => ditm.StreamUID == item.StreamUID) != null)
            {
                Logger.Instance().WriteLog(LogLevels.warn, string.Format("StartItemWishHunting falied becuase streamID={0} is dying", item.StreamUID));
                return false;
            }

            if (this.FindRunningItem(item.StreamUID) != null)
            {
                Logger.Instance().WriteLog(LogLevels.trace, string.Format("start wishhunting for streamID={0} FAILED since the stream is already started", item.StreamUID));
                return false;
            }

            return StartItem(item, eRipMode.wishunting, null);
        }


        public bool StartItemWishHunting(RTStreamItem item, ManagedTrackChange tc)
        {
            if (_wishHuntingRip_bandwidthLimit < item.Bitrate)
            {
                Logger.Instance().WriteLog(LogLevels.warn, string.Format("StartItemWishHunting falied becuase bitrate ({0}) for streamID={1} is higher than selected bandwidth", item.Bitrate, item.StreamUID));
                return false;
            }

            if (Check_WishHunting_UserLimits(item) == false)
            {
                Logger.Instance().WriteLog(LogLevels.warn, string.Format("StartItemWishHunting falied becuase there is not enough space: streamID={0}", item.StreamUID));
                return false;
            }

            Logger.Instance().WriteLog(LogLevels.warn, string.Format("Try start wishhunting for streamID={0}", item.StreamUID));


            if (_dyingThreads.FirstOrDefault(ditm => ditm.StreamUID == item.StreamUID) != null)
            {
                Logger.Instance().WriteLog(LogLevels.warn, string.Format("StartItemWishHunting falied becuase streamID={0} is dying", item.StreamUID));
                return false;
            }

            if (this.FindRunningItem(item.StreamUID) != null)
            {
                Logger.Instance().WriteLog(LogLevels.trace, string.Format("start wishhunting for streamID={0} FAILED since the stream is already started", item.StreamUID));
                return false;
            }

            return StartItem(item, eRipMode.wishunting, tc);
        }

        public void StartListenEventHandler(jData.broadcaststream.radio.ExtendedStreambase streamData)
        {
            Logger.qaBroadcastStreamLog.DebugFormat("Begin StartListenEventHandler streamUID={0}", streamData.streamUID);

            RTStreamItem item = new RTStreamItem();
            item.initFromExtendedStreamBase(streamData);

            if (_wishHuntingRip_bandwidthLimit < item.Bitrate)
            {
                Logger.Instance().WriteLog(LogLevels.warn, string.Format("StartListenEventHandler falied becuase bitrate ({0}) for streamID={1} is higher than selected bandwidth", item.Bitrate, item.StreamUID));
                return;
            }

            if (Check_WishHunting_UserLimits(item) == false)
            {
                Logger.Instance().WriteLog(LogLevels.warn, string.Format("StartListenEventHandler falied becuase there is not enough space: streamID={0}", item.StreamUID));
                return;
            }

            if (_dyingThreads.FirstOrDefault(ditm => ditm.StreamUID == item.StreamUID) != null)
            {
                Logger.Instance().WriteLog(LogLevels.warn, string.Format("StartListenEventHandler falied becuase streamID={0} is dying", item.StreamUID));
                return;
            }

            int st = 0;

            if (!_mapForStartStopListenEvents.TryGetValue(streamData.streamUID, out st))
            {
                // not in dictionary
                var itm = this.FindRunningItem(streamData.streamUID);
                if (itm == null)
                {
                    item.MetaTags = true;
                    this.StartItem(item, eRipMode.wishunting, null);
                }
            }

            st++;
            _mapForStartStopListenEvents[streamData.streamUID] = st;

            Logger.qaBroadcastStreamLog.DebugFormat("End StartListenEventHandler streamUID={0}, count={1}", streamData.streamUID, st);
        }

        public void StopListenEventHandler(string streamUID)
        {
            Int32 st = 0;
            if (_mapForStartStopListenEvents.TryGetValue(streamUID, out st))
            {

                st--;
                if (st == 0)
                {
                    StopDownloading(streamUID, eKillItemCode.stop_event_from_server);
                    _mapForStartStopListenEvents.Remove(streamUID);
                }
                else
                {
                    _mapForStartStopListenEvents[streamUID] = st;
                }
            }

            Logger.qaBroadcastStreamLog.DebugFormat("StopListenEventHandler streamUID={0}, count={1}", streamUID, st);
        }

        private void SetRippingWrapperAsManualRipping(string streamUID, bool continous)
        {
            var wrapper = _runningThreads.FirstOrDefault(itm => itm.StreamUID == streamUID);
            if (wrapper != null)
            {
                wrapper.SetManual(continous);
            }
        }

        public bool StartItemManual(RTStreamItem item, bool continous)
        {
            Logger.Instance().WriteLog(LogLevels.info, "StartItemManual streamID=" + item.StreamUID);

            if (_dyingThreads.FirstOrDefault(ditm => ditm.StreamUID == item.StreamUID) != null)
            {
                Logger.Instance().WriteLog(LogLevels.info, string.Format("StartItemManual falied becuase streamID={0} is dying", item.StreamUID));
                return false;
            }

            var itm = FindRunningItem(item.StreamUID);
            if (itm != null)
            {
                if (itm.IsListening == true && itm.IsDownloading == false)
                {
                    itm.IsDownloading = true;
                    itm.IsManual = true;

                    SetRippingWrapperAsManualRipping(itm.StreamItem.StreamUID, continous);
                    itm.IsContinous = continous;

                    _radioDataModel.UpdateRunningItem(itm);
                    _bussinesLogic.ListSelectionChanged();

                    return true;
                }
                else if (itm.IsDownloading == true)
                {
                    Logger.Instance().WriteLog(LogLevels.info, string.Format("SKIP StartItemManual becuase streamID={0} is already running", item.StreamUID));
                    return false;
                }
            }

            return StartItem(item, (continous) ? (eRipMode.manual_countinous) : (eRipMode.manual), null);
        }

        private bool TooManyItemsInQueue()
        {
            if (_bussinesLogic.ManagedRadioBussinessLogic.GetNumberOfActiveAutoRipsFromPPQ() >  DONT_ADD_NEW_SERVER_QUEUE_ITEMS_LIMIT)
            {
                return true;
            }

            return false;
        }

        private bool StartItemAutomatic(RTStreamItem item)
        {
            if (_autoRip_bandwidthLimit < item.Bitrate)
            {
                Logger.Instance().WriteLog(LogLevels.info, string.Format("StartItemAutomatic falied becuase bitrate ({0}) for streamID={1} is higher than selected bandwidth", item.Bitrate, item.StreamUID));
                return false;
            }

            return StartItem(item, eRipMode.automatic, null);
        }

        public bool StartPlay(RTStreamItem item)
        {
            Logger.Instance().WriteLog(LogLevels.info, "StartPlay stream_id=" + item.StreamUID);

            if (_dyingThreads.FirstOrDefault(ditm => ditm.StreamUID == item.StreamUID) != null)
            {
                Logger.Instance().WriteLog(LogLevels.info, string.Format("StartPlay falied becuase streamID={0} is dying", item.StreamUID));
                return false;
            }

            var playing = FindPlayingItem();

            if (playing != null)
            {
                StopPlay();
            }

            var ritem = FindRunningItem(item.StreamUID);

            if (ritem != null)
            {

                if (ritem.IsDownloading == true && ritem.IsListening == false)
                {
                    var wrapper = _runningThreads.FirstOrDefault(itm => itm.StreamUID == item.StreamUID);

                    if (wrapper != null)
                    {
                        wrapper.SetPlay(true);
                    }

                    ritem.IsListening = true;

                    _radioDataModel.UpdateRunningItem(ritem);

                    _bussinesLogic.OnPlayStarted(item.StreamUID);
                }
                else if (ritem.IsActive == false)
                {
                    StopBandwidthManagementTimer();

                    if (this.IsRoomFull == true)
                    {
                        if (playing != null)
                        {
                            KillItem(playing.StreamItem.StreamUID, eKillItemCode.start_new_server);
                        }

                        var rpm = new RipPriorityManager();

                        bool mustCheckWMA = MustStopWMA(item);

                        while (this.IsRoomFull == true)
                        {
                            string uid = rpm.GetWorstRunningItem(_rippingItems, RipPriorityManager.MAXPRIO_LEVEL, mustCheckWMA);

                            var itm = FindRunningItem(uid);

                            if (itm != null && itm != ritem)
                            {
                                KillItem(itm.StreamItem.StreamUID, eKillItemCode.start_new_server);
                            }
                            else
                            {
                                break;
                            }
                        }
                    }

                   
                   

                }
            }
            else
            {
                ritem = new RTRippingItem(item);

                var wrapper = ripManagerWrapper.CreateRippingWrapper(ritem);

                if (wrapper != null)
                {
                    ritem.IsListening = true;
                    wrapper.StartPlayOnly();

                    _bussinesLogic.OnPlayStarted(item.StreamUID);

                    _runningThreads.Add(wrapper);
                    _rippingItems.Add(ritem);
                    _radioDataModel.AddRunningItems(ritem);

                    _tormeraAction.RipActive = true;
                }
            }

            if (RunningServers > 0)
                StartBandwidthManagementTimer();

            return true;
        }
        #endregion // ripping queue

        #region Automatic Ripping management

        private bool IsAutomaticUserLimitFull
        {
            get
            {
                if (_autoRip_bandwidthLimit != Int32.MaxValue)
                {
                    if (this.AutomaticRunningBandwidth >= _autoRip_bandwidthLimit)
                        return true;

                }
                    
                else if (_autoRip_serverLimit != Int32.MaxValue && this.AutomaticRunningServers >= _autoRip_serverLimit)
                        return true;
                
                return false;
            }
        }

        private int GetMaxBitrateForAutomaticServer()
        {
            int maxBitrateForAuto = -1;

            if (_autoRip_bandwidthLimit != Int32.MaxValue) 
                maxBitrateForAuto = _autoRip_bandwidthLimit - this.AutomaticRunningBandwidth;
            


            if (_autoRip_serverLimit != Int32.MaxValue)
                maxBitrateForAuto = _maxAlowedBandwidth - this.AutomaticRunningBandwidth;
            

            if (_autoRip_serverLimit == Int32.MaxValue && _autoRip_bandwidthLimit == Int32.MaxValue)
                maxBitrateForAuto = _maxAlowedBandwidth - this.RunningBandwidth;

            // if wish hunting items take place
            maxBitrateForAuto = Math.Min(_maxAlowedBandwidth - this.RunningBandwidth, maxBitrateForAuto);

            return maxBitrateForAuto;
        }

        private RTStreamItem Find_Automatic_BestServer(bool resetSearchIndex=true)
        {
            RTStreamItem item = null;

            if (resetSearchIndex)
                _pickUpMechanism.ResetIndex();

            while (IsAutomaticUserLimitFull == false && IsRoomFull == false)
            {
                item = FindNextServer(GetMaxBitrateForAutomaticServer());
                if (item != null)
                {
                    if (Check_Automatic_UserLimits(item))
                        return item;
                }
                else
                    break;
            }
            
            return null;
        }

        private void Fill_Automatic_Room()
        {
            RTStreamItem item = null;
            if (this.IsAutomaticRunning == true)
            {
                if (this.IsSoftStopActive == true)
                    return;

                _pickUpMechanism.ResetIndex();

				while ((item = Find_Automatic_BestServer(false)) != null && TooManyItemsInQueue() == false)
				{
					StartItemAutomatic(item);
				}
            }

            return;
        }

        public void StartAutomatic(List<RTStreamItem> src)
        {
            this.IsAutomaticRunning = true;
            _tormeraAction.RipPassive = true;
            _bussinesLogic.FailedSrvManager.ClearFaliedServerList();
            _pickUpMechanism.InitSource(src);


            StopBandwidthManagementTimer();
            Fill_Automatic_Room();

            if (this.RunningServers > 0)
            {
                _radioDataModel.RippingButtonState = EnumRippingButtonState.EnumRippingButtonState_Active;
            }
            else
            {
                _radioDataModel.RippingButtonState = EnumRippingButtonState.EnumRippingButtonState_Passive;
                _tormeraAction.RipPassive = false;
            }

            StartBandwidthManagementTimer();
        }

#endregion // Automatic Ripping management

        #region  Stop Items

        public enum eKillItemCode
        {
            new_limit = 2,
            span_timer = 3,
            start_new_server = 4,
            user_request = 6,
            soft_stop = 7,
            wish_ended = 11,
            stop_event_from_server = 16,
            session_changed = 17,
        }

        private enum eRipMode
        {
            manual = 0,
            manual_countinous = 1,
            wishunting = 2,
            automatic = 3,
            recording_job = 4,
        }

        private void KillItem(string streamUID, eKillItemCode stopCode)
        {
            Logger.Instance().WriteLog(LogLevels.info, string.Format("KillItem id={0}, stopCode={1}", streamUID, stopCode));

            if (_dyingThreads.FirstOrDefault(ditm => ditm.StreamUID == streamUID) != null)
            {
                Logger.Instance().WriteLog(LogLevels.info, string.Format("KillItem falied becuase streamID={0} is dying", streamUID));
            }

            var itm = FindRunningItem(streamUID);

            if (itm != null)
            {
                var wrapper = _runningThreads.FirstOrDefault(witm => witm.StreamUID == streamUID);

                if (wrapper != null)
                {
                    wrapper.Stop((int)stopCode);
                }

                if (itm.IsListening == true)
                {
                    itm.IsListening = false;

                    if (wrapper != null)
                        wrapper.SetPlay(false);

                    _bussinesLogic.OnPlayStopped(streamUID);
                }

                itm.IsDownloading = false;
                itm.IsContinous = false;
                itm.IsRecordingTimer = false;
                itm.IsWishHunting = false;

                _radioDataModel.UpdateRunningItem(itm);
                _rippingItems.Remove(itm);

                if (wrapper != null)
                {
                    _runningThreads.Remove(wrapper);
                    _dyingThreads.Add(wrapper);
                }
            }
        }

        public void StopWishHuntingStream(string streamUID)
        {
            if (_dyingThreads.FirstOrDefault(ditm => ditm.StreamUID == streamUID) != null)
            {
                Logger.Instance().WriteLog(LogLevels.info, string.Format("StopWishHuntingStream falied becuase streamID={0} is dying", streamUID));
                return;
            }

            var itm = FindRunningItem(streamUID);

            if (itm != null && itm.IsWishHunting == true && itm.IsListening == false)
            {
                Logger.Instance().WriteLog(LogLevels.info, "StopWishHuntingStream id=" + streamUID);

                var wrapper = _runningThreads.FirstOrDefault(witm => witm.StreamUID == streamUID);

                itm.IsDownloading = false;
                itm.IsWishHunting = false;
                itm.IsRecordingTimer = false;
                itm.IsContinous = false;

                wrapper.Stop((int)eKillItemCode.wish_ended);

                _rippingItems.Remove(itm);

                _runningThreads.Remove(wrapper);
                _dyingThreads.Add(wrapper);

                _radioDataModel.UpdateRunningItem(itm);
                _bussinesLogic.ListSelectionChanged();
            }
        }

        public void StopDownloading(string streamUID, eKillItemCode killCode = eKillItemCode.user_request)
        {
            Logger.Instance().WriteLog(LogLevels.info, "StopDownloading id=" + streamUID);
            if (_dyingThreads.FirstOrDefault(ditm => ditm.StreamUID == streamUID) != null)
            {
                Logger.Instance().WriteLog(LogLevels.info, string.Format("StopDownloading falied becuase streamID={0} is dying", streamUID));
                return;
            }

            var itm = FindRunningItem(streamUID);

            if (itm != null)
            {
                var wrapper = _runningThreads.FirstOrDefault(witm => witm.StreamUID == streamUID);

                itm.IsDownloading = false;
                itm.IsWishHunting = false;
                itm.IsRecordingTimer = false;
                itm.IsContinous = false;

                if (itm.IsListening == true)
                {
                    wrapper.SwitchPlayOnly();
                }
                else
                {
                    wrapper.Stop((int)killCode);

                    _rippingItems.Remove(itm);

                    _runningThreads.Remove(wrapper);
                    _dyingThreads.Add(wrapper);
                }

                _radioDataModel.UpdateRunningItem(itm);
                _bussinesLogic.ListSelectionChanged();
            }
        }

        public void StopPlay()
        {
            var itm = FindPlayingItem();

            if (itm != null)
            {
                if (_dyingThreads.FirstOrDefault(ditm => ditm.StreamUID == itm.StreamItem.StreamUID) != null)
                {
                    Logger.Instance().WriteLog(LogLevels.info, string.Format("StopPlay falied becuase streamID={0} is dying", itm.StreamItem.StreamUID));
                }

                itm.IsListening = false;

                _radioDataModel.UpdateRunningItem(itm);
                _bussinesLogic.OnPlayStopped(itm.StreamItem.StreamUID);


                IRippingWrapper wrapper = _runningThreads.FirstOrDefault(witm => witm.StreamUID == itm.StreamItem.StreamUID);
                if (itm.IsDownloading == false)
                {
                    _rippingItems.Remove(itm);

                    wrapper = _runningThreads.FirstOrDefault(witm => witm.StreamUID == itm.StreamItem.StreamUID);

                    if (wrapper != null)
                    {
                        wrapper.Stop((int)eKillItemCode.user_request);
                        _runningThreads.Remove(wrapper);
                        _dyingThreads.Add(wrapper);
                    }
                }

                if (wrapper != null)
                    wrapper.SetPlay(false);
                
            }
        }
        
        private void StopServerList(List<RTRippingItem> lst)
        {
            Logger.Instance().WriteLog(LogLevels.info, "StopServerList count=" + lst.Count);

            foreach (var itm in lst)
            {
                StopDownloading(itm.StreamItem.StreamUID);
            }
        }

        public void StopAll()
        {
            Logger.Instance().WriteLog(LogLevels.info, "StopAll");
            Stop_SoftStop();

            StopPlay();
            StopRecoringTimers();
            StopAutomatic();
            StopManual();
        }

        public void StopRecoringTimers()
        {
            Logger.Instance().WriteLog(LogLevels.info, "StopRecoringTimers");
            var rtimersLst = from itm in _rippingItems where itm.IsRecordingTimer == true select itm;
            rtimersLst = rtimersLst.ToList<RTRippingItem>();

            foreach (var itm in rtimersLst)
            {
                KillItem(itm.StreamItem.StreamUID, eKillItemCode.user_request);
            }
        }
        /// <summary>
        /// Stops RipperList countinous
        /// </summary>
        public void StopAutomatic()
        {
            Logger.Instance().WriteLog(LogLevels.info, "StopAutomatic");
            _radioDataModel.RippingGenre = null;

            if (this.IsSoftStopActive == true)
            {
                _softStopTimer.Stop();
            }

            IsAutomaticRunning = false;

            var autoLst = from itm in _rippingItems where itm.IsAutomatic == true select itm;
            autoLst = autoLst.ToList<RTRippingItem>();

            foreach (var itm in autoLst)
            {
                KillItem(itm.StreamItem.StreamUID, eKillItemCode.user_request);
            }

            _bussinesLogic.UpdateUIHelperOnStopAutomatic();
        }
        public void StopManual()
        {
            Logger.Instance().WriteLog(LogLevels.info, "StopManual");

            var manualLst = from itm in _rippingItems where itm.IsManual == true select itm;
            manualLst = manualLst.ToList<RTRippingItem>();

            foreach (var itm in manualLst)
            {
                KillItem(itm.StreamItem.StreamUID, eKillItemCode.user_request);
            }
        }

        public void StopWishHunting_OnExit()
        {
            Logger.Instance().WriteLog(LogLevels.info, "StopWishHunting_OnExit");
            var whLst = from itm in _rippingItems where itm.IsWishHunting == true select itm;
            whLst = whLst.ToList<RTRippingItem>();

            foreach (var itm in whLst)
            {
                KillItem(itm.StreamItem.StreamUID, eKillItemCode.user_request);
            }
        }

        public void StopWishHunting_OnSessionChanged()
        {
            Logger.Instance().WriteLog(LogLevels.info, "StopWishHunting_OnSessionChanged");
            var whLst = from itm in _rippingItems where itm.IsWishHunting == true select itm;
            whLst = whLst.ToList<RTRippingItem>();

            foreach (var itm in whLst)
            {
                KillItem(itm.StreamItem.StreamUID, eKillItemCode.session_changed);
            }
        }

        public void Start_SoftStop()
        {
            Logger.Instance().WriteLog(LogLevels.info, "Start_SoftStop, IsSoftStopActive="+IsSoftStopActive);
            if (IsSoftStopActive == false)
            {
                _radioDataModel.RippingButtonState = EnumRippingButtonState.EnumRippingButtonState_SoftStop;
                _softStopTimer.Start();


                var stopingQuery = from itm in _rippingItems where itm.HasValidTrack == false select itm;
                var stopingLst = stopingQuery.ToList<RTRippingItem>();

                StopServerList(stopingLst);
            }
        }

        public void Stop_SoftStop()
        {
            _softStopTimer.Stop();
            _radioDataModel.RippingButtonState = EnumRippingButtonState.EnumRippingButtonState_Active;
        }

        #endregion // Stop items

        #region RipperManager Wrapper methods
        public void OnRipperStopped(string streamUID, int stopCode)
        {
            var ritem = FindRunningItem(streamUID);

            if (ritem != null)
            {
                ritem.SetStopped();
                _rippingItems.Remove(ritem);
            }

            var wrapper = _runningThreads.FirstOrDefault(itm => itm.StreamUID == streamUID);

            Logger.Instance().WriteLog(LogLevels.info, "OnRipperStopped id=" + streamUID);

            if (wrapper != null)
            {
                Logger.Instance().WriteLog(LogLevels.info, "OnRipperStopped FOUND on running Items id=" + streamUID);
                _runningThreads.Remove(wrapper);
            }

            wrapper = _dyingThreads.FirstOrDefault(itm => itm.StreamUID == streamUID);
            if (wrapper != null)
            {
                Logger.Instance().WriteLog(LogLevels.info, "OnRipperStopped FOUND on _dyingThreads Items id=" + streamUID);
                _dyingThreads.Remove(wrapper);
                wrapper = null;
            }

            
            if (stopCode != (int)eKillItemCode.span_timer && _maxAlowedBandwidth > RunningBandwidth)
            {
                Fill_Automatic_Room();
            }

            if (this.IsSoftStopActive == true && this.IsAutomaticRunning==true && this.AutomaticRunningServers == 0)
            {
                this.IsAutomaticRunning = false;
                _softStopTimer.Stop();

                _bussinesLogic.UpdateUIHelperOnStopAutomatic();
                _bussinesLogic.ShowSoftStopFinnishMessage(false);
            }

            if (this.RunningServers == 0)
            {
                _tormeraAction.RipActive = false;
                _tormeraAction.RipPassive = false;

                if (_stopReporterTimer.IsEnabled == false)
                    _stopReporterTimer.Start();
            }

            if (this.RunningServers > 0)
            {
                StopBandwidthManagementTimer();
                StartBandwidthManagementTimer();
            }

            _bussinesLogic.ListSelectionChanged();
        }

        public void OnTrackDone(string streamUID)
        {
            if (IsSoftStopActive)
            {
                KillItem(streamUID, eKillItemCode.soft_stop);
            }
        }

        #endregion

        #region Bandwidth limits

        private void UpdateMaxAllwoedBandwidth()
        {
            return;
        }

        public void Set_WishHunting_Limits(int maxRippingThreads, int maxBandwidth)
        {
            Logger.Instance().WriteLog(LogLevels.info, string.Format("Set_WishHunting_Limits NEW values: maxRippingThreads={0}, maxBandwidth={1} ; OLD values: serverLimit={2},bandwidthLimit={3}", maxRippingThreads, maxBandwidth, _wishHuntingRip_serverLimit, _wishHuntingRip_bandwidthLimit));


            if (maxRippingThreads == _wishHuntingRip_serverLimit && maxBandwidth == _wishHuntingRip_bandwidthLimit)
                return;

            StopBandwidthManagementTimer();

            _wishHuntingRip_serverLimit = maxRippingThreads;
            _wishHuntingRip_bandwidthLimit = maxBandwidth;

            while ((_wishHuntingRip_serverLimit < this.WishhuntingRunningServers || _wishHuntingRip_bandwidthLimit < this.WishHuntingRunningBandwidth) == true)
            {
                var itm = FindWorstRunningItem(eRipMode.wishunting);

                if (itm != null)
                {
                    KillItem(itm.StreamItem.StreamUID, eKillItemCode.new_limit);
                }
            }

            StartBandwidthManagementTimer();
        }

        public void Set_AutoRip_Limits(int maxRippingThreads, int maxBandwidth)
        {
            Logger.Instance().WriteLog(LogLevels.info, string.Format("Set_AutoRip_Limits NEW values: maxRippingThreads={0}, maxBandwidth={1} ; OLD values: serverLimit={2},bandwidthLimit={3}", maxRippingThreads, maxBandwidth, _autoRip_serverLimit, _autoRip_bandwidthLimit));


            if (maxRippingThreads == _autoRip_serverLimit && maxBandwidth == _autoRip_bandwidthLimit)
                return;

            StopBandwidthManagementTimer();

            _autoRip_serverLimit = maxRippingThreads;
            _autoRip_bandwidthLimit = maxBandwidth;

            if (_autoRip_serverLimit != Int32.MaxValue && _autoRip_bandwidthLimit == Int32.MaxValue)
            {
                _maxAlowedBandwidth = _bandwidthThreshold.MaxBitrate * _autoRip_serverLimit;
            }

            if (_autoRip_serverLimit == Int32.MaxValue && _autoRip_bandwidthLimit != Int32.MaxValue)
            {
                _maxAlowedBandwidth = _autoRip_bandwidthLimit;
            }

            if (_autoRip_serverLimit == Int32.MaxValue && _autoRip_bandwidthLimit == Int32.MaxValue)
            {
                if (this.RunningBandwidth != 0)
                {
                    _maxAlowedBandwidth = this.RunningBandwidth * 2;
                }
                else
                {
                    _maxAlowedBandwidth = _bandwidthThreshold.StartBandwidth*2;
                }

            }

            // Kill unnessesary automatic ripping items
            if (_autoRip_serverLimit < this.AutomaticRunningServers || _autoRip_bandwidthLimit < this.AutomaticRunningBandwidth)
            {
                while ((_autoRip_serverLimit < this.AutomaticRunningServers || _autoRip_bandwidthLimit < this.AutomaticRunningBandwidth) == true)
                {
                    var itm = FindWorstRunningItem(eRipMode.automatic);

                    if (itm != null)
                    {
                        KillItem(itm.StreamItem.StreamUID, eKillItemCode.new_limit);
                    }
                }
            }
            // Lets check if we can start some new automatic servers
            else if (_autoRip_serverLimit > this.AutomaticRunningServers || _autoRip_bandwidthLimit > this.AutomaticRunningBandwidth)
            {
				if (IsAutomaticRunning && !IsSoftStopActive)
				{
					if (_autoRip_serverLimit == Int32.MaxValue && _autoRip_bandwidthLimit == Int32.MaxValue)
					{
						_maxAlowedBandwidth = Math.Max(_maxAlowedBandwidth, _bandwidthThreshold.StartBandwidth);
					}
					else
					{
						if (_autoRip_bandwidthLimit != Int32.MaxValue)
						{
							_maxAlowedBandwidth = _autoRip_bandwidthLimit;
						}

						if (_autoRip_serverLimit != Int32.MaxValue)
						{
							_maxAlowedBandwidth = _bandwidthThreshold.MaxBitrate * _autoRip_serverLimit;
						}
					}


					RTStreamItem item = null;

					// config could be changed, so lets refresh the pickup list from the begin
					_pickUpMechanism.ResetIndex();

					while ((item = FindNextServer(GetMaxBitrateForAutomaticServer())) != null && TooManyItemsInQueue() == false)
					{
						if (this.AutomaticRunningServers >= _autoRip_serverLimit || (this.AutomaticRunningBandwidth + this.WishHuntingRunningBandwidth) > _maxAlowedBandwidth)
						{
							break;
						}

						StartItemAutomatic(item);
					}
				}
            }

            if (this.RunningServers > 0)
                StartBandwidthManagementTimer();
        }

        #endregion // Bandwidth limits

        #region Public block
        public void UpdateDownloadedBytes(string streamUID, long downloadedBytes)
        {
            var itm = FindRunningItem(streamUID);
            if (itm != null)
            {
                itm.DownloadedBytes += downloadedBytes;
            }
        }

        public void UpdateJustStarted(string streamUID, bool justStarted)
        {
            var itm = FindRunningItem(streamUID);
            if (itm != null)
            {
                itm.IsJustStarted = justStarted;
            }

        }

        public void ResetRequestNumberForAllStreams()
        {
            _runningThreads.ForEach(itm =>
                {
                    itm.ResetRequestNumber();
                }
            );
        }
        #endregion // Public block

        private bool IsStreamStartedByStartListenEvent(string streamID)
        {
            Int32 st = -1;
            if (_mapForStartStopListenEvents.TryGetValue(streamID, out st) == true)
            {
                return true;
            }

            return false;
        }
        static AutoRip.Broadcast_TrackPosition StreamPosition_to_Broadcast_TrackPosition(jData.broadcaststream.StreamPosition stPos)
        {
            AutoRip.Broadcast_TrackPosition retValue = new AutoRip.Broadcast_TrackPosition();
            if (stPos != null)
            {
                retValue.bytecount = stPos.bytecount;
                retValue.bytecountLocal = stPos.bytecountLocal;
                retValue.characteristicSequence = stPos.characteristicSequence;
                retValue.pollutedPart = stPos.pollutedPart;
                retValue.sequenceOffset = stPos.sequenceOffset;
                Int64.TryParse(stPos.time, out retValue.time);
            }

            return retValue;
        }

    }
}
