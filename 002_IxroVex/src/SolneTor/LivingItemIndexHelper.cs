namespace SolneTor
{
    /// <summary>
    /// Given to a server-delivered playlist to find its living items by index; the lists read
    /// nothing from it yet.
    /// </summary>
    public class LivingItemIndexHelper
    {
    }
}
