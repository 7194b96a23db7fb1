using System;
using System.Linq;

namespace MOP
{
    using IxroVex;
    using SolneTor;
    using ManagedInterfaces;

    /// <summary>
    /// Handles showing radio stations in the ItemDisplay
    /// </summary>
    public class RadioStationsManager
    {
        /// <summary>
        /// Same as showStationInItemDisplay with the station marked as a favourite.
        /// </summary>
        public static void favorStation(string radioStreamID)
        {
            showStationInItemDisplay( radioStreamID, true );
        }

        /// <summary>
        /// showStationInItemDisplay - call from anywhere to activate the ItemDisplay with the radio station (VAB ID) provided
        /// </summary>
        /// <param name="radioStreamID">the VAB ID of the radio station</param>
        public static void showStationInItemDisplay(string radioStreamID, bool? setAsFav = null) {
            // An empty playlist is passed because the display call takes one even for a single
            // station.
            GlobalPlayer.PlayList DummyVABPlaylist = new GlobalPlayer.PlayList();
            Radio_LivingItemDisplayData item = new Radio_LivingItemDisplayData(radioStreamID,
                                                                    null,
                                                                    null,
                                                                    null,
                                                                    null);

            // Deferred at ContextIdle, so the display changes after pending UI work and not before
            // this method returns; callers cannot rely on it being shown yet.
            BelsaTra.Utils.UIDispatcher.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() => {
                ItemDisplayAndPlayerBusinessLogic.Instance.setCurrentDisplayItemFromMOP(DummyVABPlaylist, item, setAsFav);
            }));
        }
    }
}  // end namespace MOP
