/*
 * Holds the enabled flags for play, stop, pause, next and previous plus a paused flag, and raises
 * one change event every time any of them really changes value. Setting a flag to its current
 * value raises nothing. Disabling pause also clears IsPaused, so a single assignment can raise the
 * event twice. Subscribers get no detail about which flag changed and must read the properties
 * again.
 */
using System;

namespace GlobalPlayer
{
    public class PlayerCommandState
    {
        private bool playCommandEnabled;
        private bool stopCommandEnabled;
        private bool pauseCommandEnabled;
        private bool nextCommandEnabled;
        private bool previousCommandEnabled;
        private bool isPaused;

        public bool PlayCommandEnabled
        {
            get { return playCommandEnabled; }
            set
            {
                if (playCommandEnabled != value)
                {
                    playCommandEnabled = value;
                    raisePlayerCommandStateChangedEvent();
                }
            }
        }

        public bool StopCommandEnabled
        {
            get { return stopCommandEnabled; }
            set
            {
                if (stopCommandEnabled != value)
                {
                    stopCommandEnabled = value;
                    raisePlayerCommandStateChangedEvent();
                }
            }
        }

        public bool PauseCommandEnabled
        {
            get { return pauseCommandEnabled; }
            set
            {
                if (pauseCommandEnabled != value)
                {
                    pauseCommandEnabled = value;
                    // Paused state cannot outlive a disabled pause command. Example: with pause
                    // enabled and paused, setting this false raises the event from IsPaused and
                    // then once more here, and both events already see both flags false.
                    if (!pauseCommandEnabled)
                    {
                        IsPaused = false;
                    }
                    raisePlayerCommandStateChangedEvent();
                }
            }
        }

        public bool NextCommandEnabled
        {
            get { return nextCommandEnabled; }
            set
            {
                if (nextCommandEnabled != value)
                {
                    nextCommandEnabled = value;
                    raisePlayerCommandStateChangedEvent();
                }
            }
        }

        public bool PreviousCommandEnabled
        {
            get { return previousCommandEnabled; }
            set
            {
                if (previousCommandEnabled != value)
                {
                    previousCommandEnabled = value;
                    raisePlayerCommandStateChangedEvent();
                }
            }
        }

        public bool IsPaused
        {
            get { return isPaused; }
            set
            {
                if (isPaused != value)
                {
                    isPaused = value;
                    raisePlayerCommandStateChangedEvent();
                }
            }
        }

        private void raisePlayerCommandStateChangedEvent()
        {
            // The private event is null while nobody subscribes, so raising it is skipped then.
            if (PlayerCommandStateChangeEvent != null)
            {
                PlayerCommandStateChangeEvent(this, new System.EventArgs());
            }
        }

        private event EventHandler PlayerCommandStateChangeEvent;
        /// <summary>
        /// The first subscriber is stored as the delegate, and later ones are combined under a lock on
        /// the current delegate.
        /// </summary>
        public event EventHandler PlayerCommandStateChanged
        {
            add
            {
                if (PlayerCommandStateChangeEvent != null)
                {
                    lock (PlayerCommandStateChangeEvent)
                    {
                        PlayerCommandStateChangeEvent += value;
                    }
                }
                else
                {
                    PlayerCommandStateChangeEvent = value;
                }
            }
            remove
            {
                // Removing a handler while there are no subscribers does nothing.
                if (PlayerCommandStateChangeEvent != null)
                {
                    lock (PlayerCommandStateChangeEvent)
                    {
                        PlayerCommandStateChangeEvent -= value;
                    }
                }
            }
        }
    }
}
