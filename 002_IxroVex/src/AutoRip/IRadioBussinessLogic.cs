namespace AutoRip
{
    /// <summary>
    /// The radio tab's business logic as the main window sees it.
    /// </summary>
    public interface IRadioBussinessLogic
    {
        /// <summary>
        /// Enforces the "stop after" limits of a recording job; registered with the main window
        /// as a business logic of its own.
        /// </summary>
        object JobLimitBusinessLogic { get; }
    }
}
