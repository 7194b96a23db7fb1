/*
 * Decides from measured download volume whether to start, stop or keep the current number of rip
 * servers. It uses limits from an IRippingThresholdConfig and remembers the tick of its last
 * check, so the time between calls sets the measuring window. GetTimerTickcount gives the polling
 * interval used for that window.
 */
using System;
using ManagedInterfaces;

namespace IxroVex.AutoRipContext
{
    internal class BandwidthThreshold
    {
        private int _iBadLimitThreshold;
        private int _iBadLimitThresholdRel;
        private int _iGoodLimitThreshold;
        private int _iGoodLimitThresholdRel;
        private int _iTimeUnit;
        private int _iTimeUnitRel;
        /// <summary>
        /// Tick count of the last CheckAction call. 0 means no call yet, and the window is then
        /// taken from the config instead.
        /// </summary>
        private int _lastTime;


        public BandwidthThreshold(IRippingThresholdConfig thresholdConfig)
        {
            _iBadLimitThreshold = thresholdConfig.BadLimit;
            _iBadLimitThresholdRel = thresholdConfig.BadLimitThresholdRel;
            _iGoodLimitThreshold = thresholdConfig.GoodLimit;
            _iGoodLimitThresholdRel = thresholdConfig.GoodLimitThresholdRel;
            _iTimeUnit = thresholdConfig.UnitTime;
            _iTimeUnitRel = thresholdConfig.UnitTimeRel;
        }

        public int LastTime
        {
            get
            {
                return _lastTime;
            }

            set
            {
                _lastTime = value;
            }
        }

        public int BandwidthIncrementStep
        {
            get
            {
                return 64;
            }
        }

        public int MaxBitrate
        {
            get
            {
                return 320;
            }
        }

        public int StartBandwidth
        {
            get
            {
                return 1024;
            }
        }

        public enum eAction { shouldIdle = 0, shouldStart, shouldStop };

        public eAction CheckAction(int totalBitrate, long totalDownload, int runningServers)
        {
            int curTick = Environment.TickCount;
            double timeUnit = 0;
            if (runningServers > 0)
                timeUnit = TimeSpan.FromMilliseconds(_iTimeUnit + ((_iTimeUnitRel / runningServers) * 1000)).TotalSeconds;
            if (LastTime != 0)
                timeUnit = (curTick - LastTime) / 1000d;

            LastTime = curTick;

            if (runningServers == 0)
                return eAction.shouldStart;

            // Traced example: a 10 s window, totalBitrate 256 and 2 servers give needed 160 and
            // total 320. With BadLimitThresholdRel 80 and BadLimit 50, badLimit is 256 - 80 = 176.
            // goodLimit is at least total minus needed (160). Start is checked last, so it wins
            // when both limits are crossed.
            int neededBandwidth = ((int)timeUnit * (totalBitrate / 8)) / runningServers;
            double currentBandwidth = totalDownload / 1000d;

            double totalBandwidth = totalBitrate * timeUnit / 8;

            double badLimit = (double)_iBadLimitThresholdRel / 100 * totalBandwidth -
                (double)_iBadLimitThreshold / 100 * neededBandwidth;
            double goodLimit =
                Math.Max((double)_iGoodLimitThresholdRel / 100 * totalBandwidth -
                (double)_iGoodLimitThreshold / 100 * neededBandwidth,
                    (totalBandwidth - neededBandwidth));
            eAction eRet = eAction.shouldIdle;
            if (currentBandwidth < badLimit)
                eRet = eAction.shouldStop;
            if (currentBandwidth > goodLimit)
                eRet = eAction.shouldStart;
            return eRet;
        }

        public TimeSpan GetTimerTickcount(int runningItems)
        {
            // Same formula as CheckAction's first window. With no running items the full relative
            // part is added: 5000 + 10*1000 ms gives 15 s.
            if (runningItems > 0)
                return TimeSpan.FromMilliseconds(_iTimeUnit + ((_iTimeUnitRel / runningItems) * 1000));
            else
                return TimeSpan.FromMilliseconds(_iTimeUnit + (_iTimeUnitRel * 1000));
        }
    }
}
