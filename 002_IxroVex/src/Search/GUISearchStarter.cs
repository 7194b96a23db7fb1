/*
 * Holds one process-wide IGUISearchStarter reference that other code assigns and reads through the
 * static Instance property; the class adds no behavior, and constructing it has no effect.
 */
using ManagedConfig;
using System.Windows;

namespace Search
{
    //---------------------------------------------------------------------------------------------------
    public class GUISearchStarter
    {
        //-----------------------------------------------------------------------------------------------
        static private IGUISearchStarter instance;
        /// <summary>
        /// Null until a caller assigns it; the setter replaces any earlier value without checks.
        /// </summary>
        static public IGUISearchStarter Instance 
        {
            get
            {
                return instance;
            }
            set
            {
                instance = value;
            }
        }

        //-----------------------------------------------------------------------------------------------
        public GUISearchStarter()
        {
            
        }

    }
}
