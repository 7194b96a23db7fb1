using System.Windows.Controls;
using ManagedInterfaces;
using MOP;

namespace CytaRo
{
    /// <summary>
    /// Asks the user what the movie is (title, or series with season and episode) before its tags
    /// are applied; skipping tags returns null.
    /// </summary>
    public class MovieAutotaggingDialog
    {
        public static TagsViewModel autotagMovie(MovieAutotaggingParams taggingParams)
        {
            MovieAutotaggingSearchInput input = taggingParams.searchInput ?? new MovieAutotaggingSearchInput();
            PlainDialog dialog = new PlainDialog("Movie tags", taggingParams.targetName);
            CheckBox series = dialog.AddCheck("TV series", input.IsTVSeries);
            TextBox title = dialog.AddField("Title", input.Title);
            TextBox season = dialog.AddField("Season", input.SeasonNr);
            TextBox episode = dialog.AddField("Episode", input.EpisodeNr);
            if (dialog.Ask("Save tags", "Skip") != 0)
                return null;
            input.IsTVSeries = series.IsChecked == true;
            input.Title = title.Text;
            input.SeasonNr = season.Text;
            input.EpisodeNr = episode.Text;
            taggingParams.searchInput = input;
            return new TagsViewModel();
        }
    }
}
