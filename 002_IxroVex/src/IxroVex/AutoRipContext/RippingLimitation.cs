/*
 * Wraps one RippingLimitationConfigInterface as a bindable limit. Update copies the configured
 * candidate values within MinLimit..MaxLimit into a sorted list. CurrentLimit snaps the stored
 * limit onto that list whenever it is read or written, and raises change notifications. The list
 * must be built before CurrentLimit is used, which the constructor does by calling Update.
 */
using System;
using System.Collections.Generic;
using ManagedInterfaces;

namespace IxroVex.AutoRipContext {
    public class RippingLimitation:BindableObject {

        private RippingLimitationConfigInterface config;

        private List<int> limits;
        public RippingLimitation(RippingLimitationConfigInterface config) {
            this.config = config;
            if (config == null) {
                throw new ArgumentNullException("rippingLimitationConfig");
            }
            Update();
        }


        #region Properties

        public virtual List<int> LimitValues {
            get {
                return limits;
            }
        }

        public virtual int CurrentLimit {            
            get{
                // Find on the sorted list gives the smallest value at or above the stored limit.
                // With [384, 512, 1024], a stored 600 reads as 1024. A stored 2000 finds nothing,
                // so Find's default of 0 is replaced by MaxLimit. An unselected config reports
                // int.MaxValue and so also reads as MaxLimit.
                if (LimitValues.IndexOf(config.Limit) != -1) {
                    return config.Limit;
                }
                else {
                    int newLimit = LimitValues.Find(item => item >= config.Limit);
                    if (newLimit == 0) {
                        newLimit = config.MaxLimit;
                    }
                    return newLimit;
                }
            }            
            set{
                if(config.Limit != value){
                   // Above the shared station count, a config whose IsCurrentLimitValueAllwoed is
                   // false keeps its old value, and only a delayed notification is raised.
                   if (value > RippingLimitBusinessLogic.MAX_RIPPING_STATIONS && !config.IsCurrentLimitValueAllwoed) {
                        DelayedNotify("CurrentLimit");
                        return;   
                   }

                    if (LimitValues.IndexOf(value) != -1) {
                        config.Limit = value;
                    }
                    else {
                        int newLimit = LimitValues.Find(item => item >= value);
                        if (newLimit == 0) {
                            newLimit = config.MaxLimit;
                        }
                        config.Limit = newLimit;
                    }
                    Notify("CurrentLimit");
                }
            }            
        }

        public virtual bool IsSelected {
            get {
                return config.IsSelected;
            }
            set {
                if (config.IsSelected != value) {
                    config.IsSelected = value;
                    Notify("IsSelected");
                }
            }
        }

        public virtual bool IsAllowed {
            get {
                return config.IsAllowed;
            }
        }
        #endregion

        public virtual void Update() {
            // A fresh list is built on each call, so references held to the previous LimitValues
            // are not updated.
            limits = new List<int>();
            foreach (int item in config.LimitValues) {
                if (config.MinLimit <= item && item <= config.MaxLimit) {
                    limits.Add(item);
                }
            }
            limits.Sort();
            Notify("LimitValues");
            Notify("CurrentLimit");
        }
    }
}
