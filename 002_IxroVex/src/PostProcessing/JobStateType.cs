namespace PostProcessing
{
    /// <summary>
    /// State of a job in the post-processing queue.
    /// </summary>
    public enum JobStateType
    {
        waitingToDo,
        Running,
        Interupted,
        Done,
        DoneWithErrors
    }
}
