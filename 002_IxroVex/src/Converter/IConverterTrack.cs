namespace Converter
{
    /// <summary>
    /// A file in the converter's list (ConverterTrack).
    /// </summary>
    public interface IConverterTrack
    {
        string FilePath { get; }
    }
}
