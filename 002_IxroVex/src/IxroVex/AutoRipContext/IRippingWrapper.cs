using AutoRip;

namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// The recorder of one stream, as RipperManager drives it.
    /// </summary>
    public interface IRippingWrapper
    {
        string StreamUID { get; }

        /// <param name="continuous">true: one file for the whole recording, false: record and cut.</param>
        void StartManual(bool continuous);

        void StartAutomatic();

        /// <summary>False when the stream cannot be hunted for the track.</summary>
        bool StartWishHunting(ManagedTrackChange trackChange);

        void Start_NEW_WishHunting(ExtendedStreamData streamData);

        void StartRecordingTimer(string comment);

        void StartPlayOnly();

        void SetPlay(bool play);

        void SetManual(bool continuous);

        void SetRecordingTimer();

        /// <summary>Stops recording and goes on playing only.</summary>
        void SwitchPlayOnly();

        /// <param name="stopCode">a RipperManager.eKillItemCode</param>
        void Stop(int stopCode);

        /// <summary>Restarts the numbering of the notifications sent to the server for the stream.</summary>
        void ResetRequestNumber();
    }
}
