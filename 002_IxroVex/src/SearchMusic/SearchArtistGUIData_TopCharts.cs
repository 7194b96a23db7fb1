/*
 * Shows an album's compilation as a top-chart entry in an artist list, copying the name, year,
 * UID, tracks URL and cover URL from the SearchAlbumData. A non-empty cover URL creates a
 * CachedImage, and its change events are watched so this entry can re-notify TopChartCover once
 * the image has loaded.
 */
using System;
using IxroVex.Utils;
using jData.media;

namespace SearchMusic
{
    public class SearchArtistGUIData_TopCharts : SearchArtistGUIData
    {
        private CachedImage topChartCover = null;

        public SearchArtistGUIData_TopCharts(SearchAlbumData albData)
            : base()
        {
            this.CompilationName = albData.CompilationData.compilation;
            this.setCoverUrl(albData.CompilationData.coverUrl);
            this.CompilationUID = albData.CompilationData.compilationUID;
            this.CompilationYear = albData.CompilationData.year;
            this.TracksNavigationUrl = albData.CompilationData.tracksNavigationUrl;
            this.SearchAlbum = albData;
        }

        public SearchAlbumData SearchAlbum { get; set; }
        public string CompilationName { get; set; }
        public string CompilationYear { get; set; }
        public string CompilationUID { get; set; }
        public string CoverUrl { get; set; }
        public string TracksNavigationUrl { get; set; }

        public CachedImage TopChartCover
        {
            get
            {
                return this.topChartCover;
            }
            set
            {
                this.SetAndNotify<CachedImage>(ref this.topChartCover, value, "TopChartCover");
            }
        }

        private void setCoverUrl(string url)
        {
            this.CoverUrl = url;

            if (!string.IsNullOrEmpty(url))
            {
                this.TopChartCover = new CachedImage(url, false);
                // Loading the image changes only the cover object's Image property, not the
                // TopChartCover reference, so this subscription is what re-raises TopChartCover
                // afterwards.
                this.TopChartCover.PropertyChanged += this.onTopChartCoverChanged;
            }
        }

        private void onTopChartCoverChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if ("Image".Equals(e.PropertyName) && null != this.TopChartCover.Image)
            {
                // Unsubscribes after the first non-null image, so the extra notification is raised
                // once.
                this.TopChartCover.PropertyChanged -= this.onTopChartCoverChanged;
                this.Notify("TopChartCover");
            }

        }       
    }
}
