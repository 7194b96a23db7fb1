/*
 * Turns the user's ripping limit choices into concrete limits on the ripper manager. Two
 * RippingLimitationDataModel instances are built over the same configuration, one for auto-rip and
 * one for wish hunting. UpdateLimits reads the auto-rip model, applies the no-limit choice, the
 * machine type and the feature checks, then pushes both auto-rip and wish-hunting limits. The
 * constructor calls UpdateLimits once.
 */
using System;
using ManagedInterfaces;
using ManagedConfig;

namespace IxroVex.AutoRipContext {
    public class RippingLimitBusinessLogic  {
        /// <summary>
        /// This field is public and mutable. RippingLimitation also reads it as the station count
        /// above which a value needs the feature check.
        /// </summary>
        public static int MAX_RIPPING_STATIONS = 7;

        private IFeaturesValidator _featuresValidator;
        private RippingLimitationDataModel _limitationDataModelAutoRip;
        private RippingLimitationDataModel _limitationDataModelWishHunting;
        private AutoRip.IRipperManagerLimits _ripLimitsManager;

        public RippingLimitBusinessLogic(IFeaturesValidator featuresValidator, IAutoRipConfig cfg, AutoRip.IRipperManagerLimits ripLimits)
        {            
            _featuresValidator = featuresValidator;
            if (featuresValidator == null) {
                throw new ArgumentNullException("featuresValidator");
            }

            _limitationDataModelAutoRip = new RippingLimitationDataModel(featuresValidator,cfg);
            _limitationDataModelWishHunting = new RippingLimitationDataModel(featuresValidator, cfg);
            _ripLimitsManager = ripLimits;
            UpdateLimits();
        }

        public RippingLimitationDataModel LimitationDataModel_AutoRip {
            get { return _limitationDataModelAutoRip; }
        }

        public RippingLimitationDataModel LimitationDataModel_WishHunting {
            get { return _limitationDataModelWishHunting; }
        }

        public bool CheckIfChangeLimitTypeAllowed(RippingLimitation limitation) {
            // Only the auto-rip model's bandwidth limitation is gated by the feature check. Any
            // other limitation, including the wish-hunting model's, returns true.
            return (limitation != _limitationDataModelAutoRip.BandwidthLimitation || _featuresValidator.isFeatureAllowed(EnumTormeraFeatures.AF_BITRATELIMIT_NOLIMIT, true));
        }

        public bool CheckIfNOLimitTypeAllowed()
        {
            return _featuresValidator.isFeatureAllowed(EnumTormeraFeatures.AF_BITRATELIMIT_NOLIMIT, true);
        }

        public void UpdateAutoripLimitsToNOLimit()
        {
            int maxBitrateLimit = int.MaxValue;
            if (!_featuresValidator.isFeatureAllowed(EnumTormeraFeatures.AF_BITRATELIMIT_NOLIMIT, false)){
                maxBitrateLimit = MAX_RIPPING_STATIONS;
            }

            // The second argument is always unlimited bandwidth. The first stays at int.MaxValue
            // only when the feature is allowed; otherwise it is 7.
            _ripLimitsManager.Set_AutoRip_Limits(maxBitrateLimit, int.MaxValue);
        }

        public void UpdateWishLimits()
        {
            int maxWishHuntingLimit = WishlistJobLimitConfig.Instance.ValueMaxWishServers;
            if (!_featuresValidator.isFeatureAllowed(EnumTormeraFeatures.AF_BITRATELIMIT_NOLIMIT, false)){
                maxWishHuntingLimit = MAX_RIPPING_STATIONS;
            }

            _ripLimitsManager.Set_WishHunting_Limits(maxWishHuntingLimit, int.MaxValue);
        }

        public void UpdateLimits() {
            // Without a ripper manager nothing is pushed, so a null ripLimits is tolerated here.
            if (_ripLimitsManager != null) {

                if (_limitationDataModelAutoRip.NoLimitSelected)
                {
                    UpdateAutoripLimitsToNOLimit();
                    UpdateWishLimits();
                    return;
                } 
                int maxNrOfServer;
                // For example, CurrentLimit 10 with the feature not allowed and IsStashPC false
                // becomes 7. With IsStashPC true and no unlimited ripping, the value is 5 whatever
                // the user chose. Unlimited ripping with IsStashPC true still drops to 7 when the
                // feature check fails.
                maxNrOfServer = _limitationDataModelAutoRip.StationLimitation.CurrentLimit;

                if(TormeraInfo.Instance.IsStashPC){
                    maxNrOfServer = TormeraInfo.Instance.IsStashUnlimitedRipping ? int.MaxValue : 5;
                }

                if (maxNrOfServer > MAX_RIPPING_STATIONS && !_featuresValidator.isFeatureAllowed(EnumTormeraFeatures.AF_BITRATELIMIT_NOLIMIT,false)) {
                    maxNrOfServer = MAX_RIPPING_STATIONS;                
                }
                _ripLimitsManager.Set_AutoRip_Limits(maxNrOfServer, _limitationDataModelAutoRip.BandwidthLimitation.CurrentLimit);

                UpdateWishLimits();
            }
        }
    }
}
