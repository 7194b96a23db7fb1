/*
 * Adapts the auto-rip configuration's bandwidth settings to RippingLimitationConfigInterface, so
 * RippingLimitation can handle them the same way as the station limit. Candidate values come from
 * the configured bandwidth-limits string. The stored user bandwidth is the limit and the
 * limit-bandwidth flag is the selection. Whether bandwidth limiting may be chosen depends on the
 * feature validator.
 */
using System;
using System.Collections.Generic;
using ManagedInterfaces;

namespace IxroVex.AutoRipContext {
    public class BandwidthLimitConfig:RippingLimitationConfigInterface {
        private IFeaturesValidator _featuresValidator;
        private IAutoRipConfig _cfg;

        public BandwidthLimitConfig(IFeaturesValidator featuresValidator,IAutoRipConfig cfg)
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
                // The string is reparsed on every read, so edits to the configured string show up
                // without caching. RippingLimitation.Update later drops values below MinLimit.
                return ConfigParser.ParseConfigLimitsString(_cfg.getBandwidthLimits());
            }
        }

        public int MinLimit {
            get {
                return 384;
            }
        }

        public int MaxLimit {
            get {
                return int.MaxValue;
            }
        }
        
        public int Limit {
            get {
                // While bandwidth limiting is off this reports int.MaxValue, so the stored user
                // bandwidth only counts when it is selected.
                if(!IsSelected)
                {
                    return MaxLimit;
                }
                return _cfg.getUserBandwidth();
            }
            set {
                _cfg.setUserBandwidth(value);
            }
        }

        public bool IsSelected {
            get {
                return _cfg.getLimitBandwidth();
            }
            set {
                _cfg.setLimitBandwidth(value);
            }
        }

        public bool IsAllowed {
            get {
                return _featuresValidator.isFeatureAllowed(EnumTormeraFeatures.AF_BITRATELIMIT_NOLIMIT, false);
            }
        }

        public bool IsCurrentLimitValueAllwoed { 
            get{
                return true;
            }
        }
    }
}
