/*
 * topCharts is 0; the other options follow by position as 1 to 3.
 */
namespace SearchMusic
{
    public enum eMusicTasteOption { topCharts = 0, similarTo, genre, radioStation };
}
