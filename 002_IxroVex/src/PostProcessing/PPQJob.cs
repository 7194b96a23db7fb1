using SolneTor;

namespace PostProcessing
{
    /// <summary>
    /// One job of the post-processing queue. The queue starts it, polls its progress until the
    /// state is Done, DoneWithErrors or Interupted, lets a finished job write its result into the
    /// item data and releases it. A job whose work happens elsewhere (a recording) only reports
    /// its state.
    /// </summary>
    public abstract class PPQJob
    {
        public abstract JobStateType getState();

        /// <summary>
        /// Sets the result (the file made) on the item data.
        /// </summary>
        public virtual void writeJobResultTo(TormeraItemData itemData)
        {
        }

        public virtual bool startJob()
        {
            return true;
        }

        public virtual bool stopJob()
        {
            return true;
        }

        public virtual void releaseJob()
        {
        }

        public virtual void getJobProgress(PPQJobProgressInfo info)
        {
        }

        /// <summary>
        /// True when the queue view offers no actions (stop, remove) for the job.
        /// </summary>
        public virtual bool NoActionsAllowedInPpqGui()
        {
            return false;
        }
    }
}
