/*
 * Holds one process-wide IGUITabSelector in a static field, which callers assign and read through
 * Instance.
 */
using ManagedInterfaces;

namespace CytaRo
{
    public class GUITabSelector
    {
        private static IGUITabSelector instance;

        public static IGUITabSelector Instance
        {
            get { return GUITabSelector.instance; }
            set { GUITabSelector.instance = value; }
        }

    }
}
