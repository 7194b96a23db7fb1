/*
 * Keeps captured items in a list for a fixed number of seconds and then drops them, raising
 * ItemRemoved for each one that expires. Each added item is wrapped in an AgeingCapturedItem that
 * records when it was added. A one-second DispatcherTimer is started by Add and stopped once the
 * list is empty, and on each tick it checks the age of every wrapper. List access goes through
 * lock(this), and because Monitor locks are reentrant the public methods can call each other while
 * holding it. Explicit Remove, Clear and Cleanup discard items without raising ItemRemoved.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Threading;

namespace Capture
{
    public class AgeingCapturedItem
    {
        CapturedItem _item;
        int _ageingTimeSec;
        long _startAge;

        public AgeingCapturedItem(CapturedItem item, int ageingTimeSec)
        {
            _item = item;
            _ageingTimeSec = ageingTimeSec;
            // Start time in DateTime.Now ticks; HasAged measures against this same local clock.
            _startAge = DateTime.Now.Ticks;
        }

        public CapturedItem Item
        {
            get { return _item; }
        }

        /// <summary>
        /// True only once the elapsed time is strictly longer than the ageing time. With 5 seconds,
        /// an item 5.0 seconds old has not aged but one 5.1 seconds old has.
        /// </summary>
        public bool HasAged()
        {
            TimeSpan ageingTime = new TimeSpan(0, 0, _ageingTimeSec);
            TimeSpan age = new TimeSpan(DateTime.Now.Ticks - _startAge);
            if (age.CompareTo(ageingTime) > 0)
            {
                return true;
            }
            return false;
        }
    }

    public class AgeingCapturedItemCollection
    {

        int _ageingTimeSec;
        List<AgeingCapturedItem> _list;

        DispatcherTimer _ageingTimer;


        public event ItemRemovedDelegate ItemRemoved;


        public AgeingCapturedItemCollection(int ageingTimeSec)
        {
            _ageingTimeSec = ageingTimeSec;
            _list = new List<AgeingCapturedItem>();

            // The timer is only configured here and is started by StartTimer from Add, so an empty
            // collection does not tick. A DispatcherTimer raises Tick on the dispatcher of the
            // thread that created it.
            _ageingTimer = new DispatcherTimer();
            _ageingTimer.Tick += new EventHandler(_ageingTimer_Tick);
            _ageingTimer.Interval = new TimeSpan(0, 0, 1);
        }


        public void Cleanup()
        {
            StopTimer();
            Clear();
        }


        public void Add(CapturedItem item)
        {
            lock (this)
            {
                // Duplicates are skipped using the same == comparison that Has applies, so
                // re-adding an item keeps its original start time instead of resetting its age.
                if (!Has(item))
                {
                    _list.Add(new AgeingCapturedItem(item, _ageingTimeSec));
                    StartTimer();
                }
            }         
        }


        /// <summary>
        /// Removes an item before it ages; unlike expiry, this raises no ItemRemoved.
        /// </summary>
        public void Remove(CapturedItem item)
        {
            lock (this)
            {
                AgeingCapturedItem ageingItem = Find(item);
                if (ageingItem != null)
                {
                    _list.Remove(ageingItem);
                }
            }            
        }

        public bool Has(CapturedItem item)
        {
            lock (this)
            {
                foreach (AgeingCapturedItem ageingItem in _list)
                {
                    if (ageingItem.Item == item)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsEmpty()
        {
            lock (this)
            {
                return (_list.Count == 0);
            }
        }

        public void Clear()
        {
            lock (this)
            {
                _list.Clear();
            }
        }


        AgeingCapturedItem Find(CapturedItem item)
        {

            lock (this)
            {
                foreach (AgeingCapturedItem ageingItem in _list)
                {
                    if (ageingItem.Item == item)
                    {
                        return ageingItem;
                    }
                }
                return null;
            }
        }

        void Remove(AgeingCapturedItem ageingItem)
        {
            lock (this)
            {
                _list.Remove(ageingItem);
            }
        }

        List<AgeingCapturedItem> CollectAllAged()
        {
            lock (this)
            {
                List<AgeingCapturedItem> list = new List<AgeingCapturedItem>();
                foreach (AgeingCapturedItem ageingItem in _list)
                {
                    if (ageingItem.HasAged())
                    {
                        list.Add(ageingItem);
                    }
                }
                return list;
            }
        }



        void StartTimer()
        {
            if (!_ageingTimer.IsEnabled)
            {
                _ageingTimer.Start();
            }
        }

        void StopTimer()
        {
            if (_ageingTimer.IsEnabled)
            {
                _ageingTimer.Stop();
            }
        }


        void _ageingTimer_Tick(object sender, EventArgs e)
        {
            // Aged items are gathered into a separate list first, because the foreach over _list
            // in CollectAllAged cannot tolerate removals from that list while it iterates.
            List<AgeingCapturedItem> agedList = CollectAllAged();

            foreach (AgeingCapturedItem item in agedList)
            {
                Remove(item);
            }
            // Events are raised only after every aged item has been removed, so a handler that
            // calls Has or IsEmpty already sees the collection without any of them.
            foreach (AgeingCapturedItem item in agedList)
            {
                ItemRemoved(item.Item);
            }
            // Stopping when empty keeps the timer idle until the next Add restarts it. With the
            // 1-second interval, an item is dropped at the first tick after its ageing time has
            // passed.
            if (IsEmpty())
            {
                StopTimer();
            }
        }
    }
}
