namespace jData.broadcast.tv
{
    /// <summary>
    /// A country in the left-side list.
    /// </summary>
    public class Country : ListItem
    {
    }
}
