namespace jData.wishlist
{
    /// <summary>
    /// How far a client has fulfilled a wishlist.
    /// </summary>
    public class FulfillmentState
    {
        public enum State
        {
            pending,
            waiting,
            stoppedUserRecoverable,
            stoppedLimitReached,
            stoppedExhausted,
            stoppedUser
        }

        public enum FulfilledReason
        {
            total,
            limit
        }

        public State state;
        /// <summary>Why a job stopped at its limit; null while it runs.</summary>
        public FulfilledReason? fulfilledReason;
        public int numFulfilledInJob;
        public int numCurrentlyRecordingInJob;
        public int numFulfilledBecauseLocallyAvailable;
        public int numNotFulfilledBecauseExhausted;
        /// <summary>A count, or "unlimited".</summary>
        public string numToBefulfilledInJob;
        /// <summary>Megabytes fulfilled in the job.</summary>
        public int sizeFulfilledInJob;
        public string lastFulfillmentStart;
    }
}
