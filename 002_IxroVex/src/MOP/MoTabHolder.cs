/*
 * Static holder for process-wide business-logic and organizer interfaces and a click flag. Each is
 * an auto-property that stays null or false until some caller assigns it.
 */
using ManagedInterfaces;

namespace MOP
{
    public class MoTabHolder
    {
        public static IMoTabBusinessLogic MoTabBusinessLogic
        {
            get;
            set;
        }

        public static IMiniPlayerBusinessLogic MiniPlayerBusinessLogic
        {
            get;
            set;
        }

        public static IMusicOrganizerManaged MusicOrganizerManaged
        {
            get;
            set;
        }

        public static bool ClickedOnAllItem
        {
            get;
            set;
        }
    }
}
