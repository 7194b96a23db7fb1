namespace AutoRip
{
    /// <summary>
    /// Marks the radio tab's data model.
    /// </summary>
    public interface IRadioDataModel
    {
    }
}
