/*
 * Orders for program items; ranking is 0 and so the default.
 */
namespace TVPrograms
{
    public enum ItemsOrderType
    {
        ranking,
        broadcastName,
        date
    }
}
