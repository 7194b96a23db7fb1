using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace IxroVex
{
    /// <summary>
    /// Keeps the PC awake while any player plays: each player asks for itself, and the system may
    /// sleep again once none asks.
    /// </summary>
    public class PowerManagement
    {
        private const uint ES_CONTINUOUS = 0x80000000;
        private const uint ES_SYSTEM_REQUIRED = 0x00000001;

        [DllImport("kernel32.dll")]
        private static extern uint SetThreadExecutionState(uint esFlags);

        private readonly HashSet<string> playersPreventingSleep = new HashSet<string>();

        static PowerManagement()
        {
            Instance = new PowerManagement();
        }

        public static PowerManagement Instance { get; private set; }

        public void preventSleep(bool prevent, string playerId)
        {
            lock (playersPreventingSleep)
            {
                bool before = playersPreventingSleep.Count > 0;
                if (prevent)
                    playersPreventingSleep.Add(playerId);
                else
                    playersPreventingSleep.Remove(playerId);
                bool after = playersPreventingSleep.Count > 0;

                if (before != after)
                {
                    try
                    {
                        SetThreadExecutionState(after ? ES_CONTINUOUS | ES_SYSTEM_REQUIRED : ES_CONTINUOUS);
                    }
                    catch (Exception)
                    {
                        // No kernel32 (not on Windows): nothing to keep awake.
                    }
                }
            }
        }
    }
}
