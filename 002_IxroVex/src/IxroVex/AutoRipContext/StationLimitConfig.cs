/*
 * Adapts the auto-rip configuration's server-count settings to RippingLimitationConfigInterface,
 * in the same way as the bandwidth config. Candidate counts come from the configured server-count
 * string, the stored maximum server count is the limit and the limit-servers flag is the
 * selection. It is always allowed; only counts above the shared station maximum depend on the
 * feature validator, through IsCurrentLimitValueAllwoed.
 */
using System;
using System.Collections.Generic;
using ManagedInterfaces;

namespace IxroVex.AutoRipContext {
    public class StationLimitConfig:RippingLimitationConfigInterface {
        private IFeaturesValidator _featuresValidator;
        private IAutoRipConfig _cfg;

        public StationLimitConfig(IFeaturesValidator featuresValidator,IAutoRipConfig cfg)
        {            
            _featuresValidator = featuresValidator;
            if (featuresValidator == null) {
                throw new ArgumentNullException("featuresValidator");
            }

            _cfg = cfg;
            if (cfg == null) {
                throw new ArgumentNullException("IAutoRipConfig");
            }
        }

        public List<int> LimitValues {
            get {
                return ConfigParser.ParseConfigLimitsString(_cfg.getListServersCount());
            }
        }

        public int MinLimit {
            get {
                // A minimum of zero keeps every non-negative parsed count;
                // RippingLimitation.Update drops negative values.
                return 0;
            }
        }

        public int MaxLimit {
            get {
                return int.MaxValue;
            }
        }
        
        public int Limit {
            get {
                // With server limiting off, the limit reads as int.MaxValue.
                if(!IsSelected)
                {
                    return MaxLimit;
                }
                return _cfg.getMaxNrOfServers();
            }
            set {
                _cfg.setMaxNrOfServers(value);
            }
        }

        public bool IsSelected {
            get {
                return _cfg.getLimitServers();
            }
            set {
                _cfg.setLimitServers(value);
            }
        }

        public bool IsAllowed {
            get {
                return true;
            }
        }

        public bool IsCurrentLimitValueAllwoed { 
            get{
                return _featuresValidator.isFeatureAllowed(EnumTormeraFeatures.AF_BITRATELIMIT_NOLIMIT,true);
            }
        }
    }
}
