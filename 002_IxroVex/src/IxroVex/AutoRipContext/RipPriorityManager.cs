/*
 * Scores running rip items and picks the lowest-scored eligible one. A fixed table maps each
 * priority type to a level. GetRunningItemPriority combines an item's mode, track, listening and
 * favorite flags into one score, and GetStartLevelPriority builds a comparable score for a type
 * about to start. The GetWorst methods scan a running list for the active, not just started item
 * with the smallest score below a ceiling. They return its stream UID, or an empty string when
 * nothing qualifies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoRip;

namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// RipPriorityManager
    /// </summary>
    class RipPriorityManager
    {
        /// <summary>
        /// Priority internal hold structure
        /// </summary>
        protected class Priority
        {
            /// <summary>
            /// This is the score contribution of _type; a higher value means more important.
            /// </summary>
            public double _dLevel;
            public ePriorityType _type;
            public bool _isTopPrio;

            /// <summary>
            /// default construktor
            /// </summary>
            public Priority()
            {
                _dLevel = 0.0;
                _type = ePriorityType.none;
                _isTopPrio = false;
            }

            /// <summary>
            /// construktor
            /// </summary>
            /// <param name="type"></param>
            /// <param name="dLevel"></param>
            /// <param name="isTopPrio"></param>
            public Priority(ePriorityType type, double dLevel, bool isTopPrio)
            {
                _dLevel = dLevel;
                _type = type;
                _isTopPrio = isTopPrio;
            }
        }

        /// <summary>
        /// pinbar and none have no entry in the table, so GetPriorityLevel scores them 0.0.
        /// </summary>
        public enum ePriorityType
        {
            manual = 0,
            rectimer = 1,
            wishhunting = 2,
            automatic = 3,
            play = 4,
            user_triggerd = 5,
            rec_mod = 6,
            favorite_station = 7,
            pinbar = 8,
            none = 9,
        }

        protected List<Priority> _prioritiesList;       

        public RipPriorityManager()
        {
            _prioritiesList = new List<Priority>();
            // GetPriorityLevel reads this table through the first entry whose type matches. The
            // three small values act as additive bonuses on top of the 1.0 to 5.0 base levels.
            _prioritiesList.Add(new Priority( ePriorityType.rectimer, 5.0, true));
            _prioritiesList.Add(new Priority( ePriorityType.play, 4.0, true));
            _prioritiesList.Add(new Priority( ePriorityType.manual, 3.0, true));
            _prioritiesList.Add(new Priority( ePriorityType.wishhunting, 2.0, true));
            _prioritiesList.Add(new Priority( ePriorityType.automatic, 1.0, true));
            _prioritiesList.Add(new Priority(ePriorityType.user_triggerd, 0.5, false));
            _prioritiesList.Add(new Priority( ePriorityType.rec_mod, 0.05, false));
            _prioritiesList.Add(new Priority( ePriorityType.favorite_station, 0.005, false));
        }

        /// <summary>
        /// GetPriorityLevel
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private double GetPriorityLevel(ePriorityType type)
        {
            // This is a linear lookup, and a type missing from the table yields 0.0 instead of
            // failing.
            Priority prio = _prioritiesList.FirstOrDefault(itm => itm._type == type);
            if (prio != null)
            {
                return prio._dLevel;
            }
            return 0.0;
        }

        /// <summary>
        /// GetRunningItemPriority
        /// </summary>
        /// <param name="srv"></param>
        /// <param name="isUserTriggered"></param>
        /// <returns></returns>
        public double GetRunningItemPriority(RTRippingItem srv, bool isUserTriggered)
        {
            // Only the first matching mode, in the order manual, recording timer, automatic, wish
            // hunting, sets the base; an item with none of them starts at 0.0.
            double dItemPrio = 0.0;

            if (srv.IsManual)
            {
                dItemPrio = GetPriorityLevel(ePriorityType.manual);
            }
            else if (srv.IsRecordingTimer)
            {
                dItemPrio = GetPriorityLevel(ePriorityType.rectimer);
            }
            else if (srv.IsAutomatic)
            {
                dItemPrio = GetPriorityLevel(ePriorityType.automatic);
            }
            else if (srv.IsWishHunting)
            {
                dItemPrio = GetPriorityLevel(ePriorityType.wishhunting);
            }
            if (srv.HasValidTrack)
            {
                dItemPrio += GetPriorityLevel(ePriorityType.rec_mod);
            }
            if (srv.IsListening)
            {
                // Listening raises the score to at least the play level after the valid-track
                // bonus, so that bonus is lost below 4.0. For example, an automatic item with a
                // valid track that is listened to goes 1.0, then 1.05, then 4.0, and a favorite
                // adds 0.005 to give 4.005.
                dItemPrio = Math.Max(GetPriorityLevel(ePriorityType.play), dItemPrio);
            }
            if (srv.IsFavorite)
            {
                dItemPrio += GetPriorityLevel(ePriorityType.favorite_station);
            }
            if (isUserTriggered)
            {
                // The user-triggered bonus is applied last, so 4.005 becomes 4.505.
                dItemPrio += GetPriorityLevel(ePriorityType.user_triggerd);
            }
            return dItemPrio;
        }

        /// <summary>
        /// This field is public and mutable. It is the ceiling for the three GetWorst wrappers, so
        /// they never pick an item scoring 1000.0 or more.
        /// </summary>
        public static double MAXPRIO_LEVEL = 1000.0;

        /// <summary>
        /// Scores a new start on the same scale as running items, without track or listening flags.
        /// Manual with favorite and user triggered gives 3.0 + 0.005 + 0.5 = 3.505.
        /// </summary>
        public double GetStartLevelPriority(ePriorityType type, bool isFav, bool isUserTriggered)
        {
            double dLevel = GetPriorityLevel(type);
            dLevel += (isFav) ? GetPriorityLevel(ePriorityType.favorite_station) : 0.0;
            dLevel += (isUserTriggered) ? GetPriorityLevel(ePriorityType.user_triggerd) : 0.0;
            return dLevel;
        }

        public string GetWorst_Automatic_RunningItem(List<RTRippingItem> listRunningItems)
        {
            return GetWorstRunningItem_By_RippingType(listRunningItems, eRippingType.automatic, MAXPRIO_LEVEL);
        }

        public string GetWorst_WishHunting_RunningItem(List<RTRippingItem> listRunningItems)
        {
            return GetWorstRunningItem_By_RippingType(listRunningItems, eRippingType.wishhunting, MAXPRIO_LEVEL);
        }

        public string GetWorst_Manual_RunningItem(List<RTRippingItem> listRunningItems)
        {
            return GetWorstRunningItem_By_RippingType(listRunningItems, eRippingType.manual, MAXPRIO_LEVEL);
        }

        private enum eRippingType
        {
            manual = 0,
            automatic = 1,
            wishhunting = 2,
        }

        /// <summary>
        /// Runs the same scan as GetWorstRunningItem but filters by mode flag instead of stream
        /// type. An item with several mode flags set can match more than one rippingType here.
        /// </summary>
        private string GetWorstRunningItem_By_RippingType(List<RTRippingItem> listRunningItems, eRippingType rippingType, double startLevel)
        {
            string ret = string.Empty;
            // search for worst        
            foreach (RTRippingItem srv in listRunningItems)
            {
                if ((rippingType == eRippingType.manual && srv.IsManual)
                    || (rippingType == eRippingType.automatic && srv.IsAutomatic)
                    || (rippingType == eRippingType.wishhunting && srv.IsWishHunting))
                {
                    // Items that are just started or inactive are skipped, so they are never
                    // chosen as worst.
                    if (!srv.IsJustStarted && srv.IsActive)
                    {
                        // check all                
                        double dSrvPrio = GetRunningItemPriority(srv, false);
                        // The strict comparison lowers the ceiling as the scan goes, so the result
                        // has the lowest score and ties keep the earlier item in the list.
                        if (dSrvPrio < startLevel)
                        {
                            startLevel = dSrvPrio;
                            ret = srv.StreamItem.StreamUID;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// GetWorstRunningItem
        /// </summary>
        /// <param name="listRunningItems"></param>
        /// <param name="startLevel"></param>
        /// <param name="onlyWma"></param>
        /// <returns></returns>
        public string GetWorstRunningItem(List<RTRippingItem> listRunningItems, double startLevel, bool onlyWma)
        {
            string ret = string.Empty;
            // search for worst        
            foreach (RTRippingItem srv in listRunningItems)
            {
                if (!onlyWma || srv.StreamItem.StreamType == eStreamType.windowsmedia || srv.StreamItem.StreamType == eStreamType.wmasf)
                {
                    if (!srv.IsJustStarted && srv.IsActive)
                    {
                        // check all                
                        double dSrvPrio = GetRunningItemPriority(srv, false);
                        if (dSrvPrio < startLevel)
                        {
                            startLevel = dSrvPrio;
                            ret = srv.StreamItem.StreamUID;
                        }
                    }
                }
            }
            return ret;
        }
    }
}
