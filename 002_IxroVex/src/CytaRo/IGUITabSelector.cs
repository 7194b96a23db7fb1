/*
 * One-method contract for switching the GUI to a given tab.
 */
using ManagedInterfaces;

namespace CytaRo
{
    public interface IGUITabSelector
    {
        void selectTab(ETabButtonsSelection tabSelection);
    }
}
