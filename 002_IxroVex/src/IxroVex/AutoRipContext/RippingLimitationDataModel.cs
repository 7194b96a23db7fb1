/*
 * Holds the station and bandwidth limitations over one configuration, together with the no-limit
 * choice, and tracks which limitation is the selected limit type. Selecting a limitation clears
 * the other one's selected flag and sets its own, which writes through to the configuration.
 * Update re-selects when the current choice is no longer allowed, then reloads both limit lists.
 */
using System;
using System.Collections.Generic;
using ManagedInterfaces;

namespace IxroVex.AutoRipContext {
    public class RippingLimitationDataModel:BindableObject {

        private RippingLimitation stationLimitation;
        private RippingLimitation bandwidthLimitation;
        private IAutoRipConfig cfg;
        private bool noLimitSelected;

        public RippingLimitationDataModel(IFeaturesValidator featuresValidator,IAutoRipConfig cfg)
        {
            this.cfg = cfg;

            bandwidthLimitation = new RippingLimitation(new BandwidthLimitConfig(featuresValidator,cfg));
            stationLimitation = new RippingLimitation(new StationLimitConfig(featuresValidator,cfg));
            // The setting is read once here. Later changes go through NoLimitSelected, which also
            // writes the setting back.
            noLimitSelected = cfg.getNoLimitAutoRipRipping();
            
            if (bandwidthLimitation == null) {
                throw new ArgumentNullException("bandwidthLimitation");
            }
            // Station is checked after bandwidth, so when both are allowed and selected, station
            // wins. When neither qualifies, the default is station.
            if (bandwidthLimitation.IsAllowed && bandwidthLimitation.IsSelected) {
                selectedLimitation = bandwidthLimitation;
            }
            if (stationLimitation == null) {
                throw new ArgumentNullException("stationLimitation");
            }
            if (stationLimitation.IsAllowed && stationLimitation.IsSelected) {
                selectedLimitation = stationLimitation;
            }
            if (selectedLimitation == null) {
                selectedLimitation = stationLimitation;
            }
            limitations = new List<RippingLimitation>();
            limitations.Add(StationLimitation);
            limitations.Add(BandwidthLimitation);
        }

        #region Properties
        public virtual bool NoLimitSelected {
            get { return noLimitSelected; }
            set {
                if(value != noLimitSelected)
                {
                    noLimitSelected = value;
                    cfg.setNoLimitAutoRipRipping(value);
                }
            }
        }
        public virtual RippingLimitation StationLimitation {
            get {
                return stationLimitation;
            }
        }
        public virtual RippingLimitation BandwidthLimitation {
            get {
                return bandwidthLimitation;
            }
        }

        private List<RippingLimitation> limitations;
        public virtual List<RippingLimitation> Limitations {
            get { return limitations; }
        }

        private RippingLimitation selectedLimitation;
        public virtual RippingLimitation SelectedLimitation {
            get { return selectedLimitation; }
            set {
                // A null or disallowed value leaves the selection unchanged and only raises a
                // delayed notification.
                if (value != null && value.IsAllowed) {
                    if (selectedLimitation != null && selectedLimitation != value) {
                        selectedLimitation.IsSelected = false;
                    }
                    selectedLimitation = value;
                    if (selectedLimitation != null) {
                        selectedLimitation.IsSelected = true;
                    }
                    Notify("SelectedLimitation");
                }
                else {
                    DelayedNotify("SelectedLimitation");
                }
            }
        }
        #endregion    
    
        public virtual void Update() {
            Notify("Limitations");
            // When the selected limitation has become disallowed, the selection falls back to the
            // other one. The setter still refuses that one if it is disallowed too.
            if (!SelectedLimitation.IsAllowed) {
                if (SelectedLimitation != StationLimitation) {
                    SelectedLimitation = StationLimitation;
                }
                else {
                    SelectedLimitation = BandwidthLimitation;
                }
            }
            // Both limit lists are reloaded after any selection change, so their values match the
            // current configuration.
            StationLimitation.Update();
            BandwidthLimitation.Update();
        }
    }
}
