using System;
using Microsoft.Win32;

namespace BelsaTra.Utils
{
    /// <summary>
    /// Facts about the machine's hardware.
    /// </summary>
    public static class MachineConfiguration
    {
        /// <summary> The nominal clock speed of the CPU in MHz; 0 when it cannot be read. </summary>
        public static uint getCpuMaxClockSpeed()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0"))
                {
                    object mhz = key == null ? null : key.GetValue("~MHz");
                    return mhz is int ? (uint)(int)mhz : 0;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
