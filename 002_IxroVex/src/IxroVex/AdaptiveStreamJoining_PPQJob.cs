/*
 * Wraps an adaptive-stream joiner as a post-processing queue job for one capture item. startJob
 * hands the item to the joiner and marks the job Running. getJobProgress is then polled: it
 * reports percent while the join runs and switches the state to Done or DoneWithErrors once the
 * joiner reports ready. writeJobResultTo finally copies the joined file path into the item data.
 */
using CaptureCore;
using ManagedInterfaces;
using PostProcessing;
using SolneTor;

namespace IxroVex
{
  public class AdaptiveStreamJoining_PPQJob: PPQJob
  {
    #region constructors

    public AdaptiveStreamJoining_PPQJob(IAdaptiveStreamingJoiner joiner, CaptureCoreTormeraItemBase item)
    {
      this.joiner = joiner;
      this.captureCoreItem = item;
    }

    #endregion

    #region PPQJob methods

    public override JobStateType getState()
    {
      return jobState;
    }

    public override void writeJobResultTo(TormeraItemData itemData)
    {
      // Reads the joiner's current result, so this belongs after getJobProgress has seen the join
      // ready.
      string joinFilePath = joiner.getCurrentJoinResult().FilePath;

      itemData.currentFilePath = joinFilePath;
    }

    public static string DisplayFormat = string.Empty;

    public override bool startJob()
    {
      bool started = joiner.startJoin(captureCoreItem);

      jobState = JobStateType.Running;

      return started;
    }

    public override bool stopJob()
    {
      // The state is set before the joiner is told to stop, so a poll arriving meanwhile already
      // reads Interupted.
      jobState = JobStateType.Interupted;

      joiner.stopCurrentJoin();

      return true;
    }

    public override void releaseJob()
    {
    }

    public override void getJobProgress(PPQJobProgressInfo info)
    {
      if (joiner.isCurrentJoinReady())
      {
        bool successful = joiner.getCurrentJoinResult().IsSuccessful;
        jobState = successful ? JobStateType.Done : JobStateType.DoneWithErrors;
      }
      else
      {
        int perc = joiner.getJoinProgress();
        info.statusText = string.Format(DisplayFormat, perc);
        info.progress = perc;
      }
    }

    #endregion

    #region private members

    JobStateType jobState;

    IAdaptiveStreamingJoiner joiner;
    CaptureCoreTormeraItemBase captureCoreItem;
    #endregion
  }
}
