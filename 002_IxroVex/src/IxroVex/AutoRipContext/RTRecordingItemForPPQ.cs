/*
 * Wraps a TormeraItemData as a post-processing queue job. The job state starts at waitingToDo and
 * changes only through setState, and the queue GUI is told that no actions are allowed on it.
 */
using SolneTor;

namespace IxroVex.AutoRipContext
{
    public class RTRecordingItemForPPQ : PostProcessing.PPQJob
    {
        private PostProcessing.JobStateType _jobState;
        private TormeraItemData _itemData;

        public RTRecordingItemForPPQ(TormeraItemData itmData)
        {
            _itemData = itmData;

            _jobState = PostProcessing.JobStateType.waitingToDo;
        }

        #region PPQJob override

        public override PostProcessing.JobStateType getState()
        {
            return _jobState;
        }

        /// <summary>
        /// Always true for this job type, whatever its state.
        /// </summary>
        public override bool NoActionsAllowedInPpqGui()
        {
            return true;
        }

        #endregion

        /// <summary>
        /// The state is kept only in this object; nothing here notifies the queue of the change.
        /// </summary>
        public void setState(PostProcessing.JobStateType st)
        {
            _jobState = st;
        }


        /// <summary>
        /// used only for Test
        /// </summary>
        /// <param name="txt"></param>
        public void UpdateText(string txt)
        {
            //set DescriptionInPPQ only - becasue not updated from AutoRecording item
            _itemData.DescriptionInPPQ = txt;
        }
    }
}
