/*
 * Enums and one interface for the auto-rip context: station tabs, column layouts, navigation and
 * sorting choices, stream filters, recording-timer status and stop codes, and a ripping-limit
 * setting.
 */
using System.Collections.Generic;

namespace IxroVex.AutoRipContext
{
    public enum RadioSingleStationTab
    {
        Shows,
        Playlists,
        Suggestions,
        News
    }

    /// <summary>
    /// Only Limit and IsSelected can be set through this contract; the value list, both bounds and
    /// both allowed flags are read-only.
    /// </summary>
    public interface RippingLimitationConfigInterface
    {
        List<int> LimitValues { get; }
        int MinLimit { get; }
        int MaxLimit { get; }
        int Limit { get; set; }
        bool IsSelected { get; set; }
        bool IsAllowed { get; }
        bool IsCurrentLimitValueAllwoed { get; }
    }

    public enum eColumnLayoutView
    {
        layout_1_column,
        layout_2_column
    }

    public enum eLeftSideNavigationType
    {
        countries,
        subgenres,
        none
    }

    public enum eMultiStreams
    {
        all_streams,
        best_streams
    }

    public enum eNotifyMessage
    {
        add,
        remove,
        update,
        starting,
        stopping,
        started,
        stopped
    }

    public enum eRadioViewNavigationType
    {
        normal,
        favoritelist_manager,
        favorite,
        search,
        recording,
        wishhunting,
        main,
        banned
    }

    public enum eRecordingTimerStatus
    {
        scheduled,
        starting,
        running,
        stopping,
        stopped,
        failed
    }

    /// <summary>
    /// none is 0, so a stop code left unassigned reads as none.
    /// </summary>
    public enum eRecordingTimerStopCode
    {
        none,
        finished,
        cancelled,
        critical_op,
        bandwidth_limit,
        connect_error,
        server_running,
        time_expired,
        unknown
    }

    public enum eSongDetectionRate
    {
        unrestricted,
        medium,
        good,
        verygood
    }

    /// <summary>
    /// None is the last member, at 4; the default value 0 is Ranking, not None.
    /// </summary>
    public enum eStationsSortType
    {
        Ranking,
        Alphabet,
        CutQuality,
        Bitrate,
        None
    }

    public enum eStreamFilterType
    {
        all,
        mp3,
        wma,
        mp3wma,
        aac
    }
}
