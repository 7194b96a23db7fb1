namespace jData.broadcast
{
    /// <summary>
    /// A country label.
    /// </summary>
    public class Country : Label
    {
    }
}
