using System.Collections.Generic;

namespace CaptureCore
{
    /// <summary>
    /// What the capture sessions and the debug view read and write on a captured item's model.
    /// </summary>
    public interface ICaptureCoreItem
    {
        Dictionary<string, string> DebugInfo { get; set; }
        int VariancePercentage { get; }
        ManagedInterfaces.VideoCaptureStatus VideoCaptureStatus { get; set; }
        string SiteHintName { get; set; }
        ManagedInterfaces.MovieNameQuality MovieNameQuality { get; set; }
        IVideoRecordingFeedback VideoRecordingFeedback { get; }
        ICaptureCoreItemTags Tags { get; }
        string FilePath { get; set; }
        bool HasRecordedDuration { get; set; }
        long RecordedDuration { get; set; }
        bool IsNoMoreAvailable { get; set; }
        SolneTor.TormeraItemData ItemData4PPQ { get; }
        string GetFilePathForJoining();
    }
}
