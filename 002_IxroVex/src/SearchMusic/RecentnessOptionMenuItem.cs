/*
 * Builds the menu entries for choosing a time period or a recentness level in a music search, and
 * holds the selected music taste (top charts, similar to, radio station, genre) with the
 * recentness choice remembered for it. RecentnessOptionMenuItem is a plain entry; its static
 * factories produce year, month and decade-grouped lists whose RequestParam strings follow
 * "year_Y" and "year_Y_month_M". The data model receives its fixed entries through the
 * Build_Recentness_* methods, which must run before anything reads CurrentRecentnessOption. It
 * then assembles a menu per taste and keeps one remembered option for top charts and one shared by
 * all other tastes. GetTimePeriod and GetRecentness split the current option into the two request
 * values, and property changes are announced through Notify so bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using SolneTor;
using ManagedConfig;
using ManagedInterfaces;
using System.Linq;
using BelsaTra.ArtistBrowser;
using IxroVex.Utils;
using Utils;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Threading;

namespace SearchMusic
{
    //-----------------------------------------------------------------------------------------------
    public class RecentnessOptionMenuItem
    {
        /// <summary>
        /// Shared icon given to every month entry built by GetLastMonths_RecentnessOption; while it
        /// is null those entries get no IconImg.
        /// </summary>
        public static BitmapImage RecentNess_Img_Time;

        //-----------------------------------------------------------------------------------------------
        public RecentnessOptionMenuItem(string displayText, string reqParam, bool separator = false,
            BitmapImage bi = null, bool isTimePeriod = true, bool isDisabled = false)
        {
            // isTimePeriod defaults to true, so plain year and month entries count as time
            // periods; recentness levels and the time header pass false, and this flag decides
            // whether GetTimePeriod or GetRecentness returns the entry's RequestParam.
            DisplayText = displayText;
            RequestParam = reqParam;
            IsSeparator = separator;
            IsTimeperiod = isTimePeriod;
            IsDisabled = isDisabled;

            // A WPF Image element is created only when a bitmap is given; otherwise IconImg stays
            // null, which RecentnessOption_IconImg checks before reading Source.
            if (bi != null)
            {
                IconImg = new Image();
                IconImg.Source = bi;
            }

            // Starts false for every entry; only Build_Recentness_TimeHeader switches it on after
            // construction.
            HasSpecialStyle = false;
        }

        //-----------------------------------------------------------------------------------------------
        public bool HasSpecialStyle { set; get; }
        /// <summary>
        /// Among the shown callers, only the time header passes isDisabled as true.
        /// </summary>
        public bool IsDisabled
        {
            set;
            get;
        }

        public bool IsTimeperiod
        {
            set;
            get;
        }

        //-----------------------------------------------------------------------------------------------
        public string DisplayText
        {
            set;
            get;
        }

        public string RequestParam
        {
            set;
            get;
        }

        public bool IsSeparator
        {
            set;
            get;
        }

        public Image IconImg
        {
            set;
            get;
        }

        /// <summary>
        /// Left null for ordinary entries; GetLastYearsByDecades_RecentnessOption fills it for each
        /// decade entry that groups earlier years.
        /// </summary>
        public List<RecentnessOptionMenuItem> SubmenuItems
        {
            set;
            get;
        }

        /// <summary>
        /// Request value for a whole year, e.g. 2015 gives "year_2015"; CreateYearOptionItem uses
        /// it, so year entries in every list share this format.
        /// </summary>
        public static string GetFormatYearRequest(int year)
        {
            return string.Format("year_{0}", year);
        }

        //-----------------------------------------------------------------------------------------------
        public static string GetFormatYearMonthRequest(int year, int month)
        {
            // The month is not zero-padded: year 2015 and month 3 give "year_2015_month_3".
            return string.Format("year_{0}_month_{1}", year, month);
        }
        
        //-----------------------------------------------------------------------------------------------
        public static RecentnessOptionMenuItem CreateYearOptionItem(int year)
        {
            // The display text is just the year number; the entry has no icon and counts as a time
            // period.
            return new RecentnessOptionMenuItem(string.Format("{0}",year), RecentnessOptionMenuItem.GetFormatYearRequest(year));
        }


        //-----------------------------------------------------------------------------------------------
        public static List<RecentnessOptionMenuItem> GetLastYears_RecentnessOption(int count = 5)
        {
            List<RecentnessOptionMenuItem> list = new List<RecentnessOptionMenuItem>();
            int year = DateTime.Now.Year;
            // Counts down while year is above the current year minus count, so count 5 yields five
            // entries, from the current year back four years, newest first; a count of 0 or less
            // yields an empty list.
            while (year > DateTime.Now.Year - count)
            {
                list.Add(CreateYearOptionItem(year));
                year--;
            }
            return list;
        }

        //-----------------------------------------------------------------------------------------------
        public static List<RecentnessOptionMenuItem> GetLastMonths_RecentnessOption(int count = 12)
        {
            List<RecentnessOptionMenuItem> list = new List<RecentnessOptionMenuItem>();

            // Starts at i = 1, so the current month is skipped and count 12 yields 11 entries,
            // from last month back to eleven months ago. AddMonths handles the year change, so
            // months before January carry the previous year in both text and request value.
            for (int i = 1; i < count; i++)
            {
                DateTime dt = DateTime.Now.AddMonths(-i);

                // Full month name formatted with CultureInfo.CurrentCulture followed by the year,
                // e.g. "March 2015" under an English culture.
                string displayText = string.Format("{0} {1}", dt.ToString("MMMM", System.Globalization.CultureInfo.CurrentCulture), dt.Year);
                string reqParam = RecentnessOptionMenuItem.GetFormatYearMonthRequest(dt.Year, dt.Month);
                list.Add(new RecentnessOptionMenuItem(displayText, reqParam, false, 
                    RecentnessOptionMenuItem.RecentNess_Img_Time));
            }
            return list;
        }

        //-----------------------------------------------------------------------------------------------
        public static List<RecentnessOptionMenuItem> GetLastYearsByDecades_RecentnessOption(int startYear = 1949)
        {
            List<RecentnessOptionMenuItem> rootList = new List<RecentnessOptionMenuItem>();

            // decade holds the tens group (year / 10) of the years that still become top-level
            // entries. Years of the current decade are added directly. Once the loop reaches an
            // earlier decade, years not ending in 0 are gathered in subList until the year ending
            // in 0, which becomes a root entry carrying that group. Example with a current year of
            // 2023: 2023 to 2020 are root entries, 2019 to 2011 are gathered, and 2010 becomes a
            // root entry whose submenu lists 2019 down to 2011 and then 2010.
            int decade = DateTime.Now.Year / 10;
            List<RecentnessOptionMenuItem> subList = null;
            // The loop stays above startYear; with the default 1949 the last year visited is 1950,
            // which closes the 1950s group.
            for (int i = DateTime.Now.Year; i > startYear ; i--)
            {
                if (decade != i / 10 && i % 10 != 0)
                {
                    if (subList == null)
                    {
                        subList = new List<RecentnessOptionMenuItem>();
                    }
                    subList.Add(CreateYearOptionItem(i));
                    continue;
                }

                // While subList is null (years of the current decade), the root entry gets no
                // submenu.
                var rootItem = CreateYearOptionItem(i);
                if (subList != null)
                {
                    rootItem.SubmenuItems = new List<RecentnessOptionMenuItem>();
                    rootItem.SubmenuItems.AddRange(subList);
                    // The decade's own year is appended to its submenu as a separate entry, so
                    // that year can also be chosen from inside the submenu.
                    rootItem.SubmenuItems.Add(CreateYearOptionItem(i));
                    // AddRange has already copied the entries into the new submenu list, so
                    // clearing and dropping subList leaves the submenu intact; the next year then
                    // starts a fresh list.
                    subList.Clear();
                    subList = null;
                    // Moving decade to the group just closed makes the next year, which ends in 9,
                    // fail the equality test and start gathering again, e.g. after 2010 decade is
                    // 201 and 2009 gives 200.
                    decade = i / 10;
                }
                rootList.Add(rootItem);
            }
            return rootList;
        }

    }

    //-----------------------------------------------------------------------------------------------
    public class MusicTasteOptionAndRecentnessOptionDataModel : BindableObject
    {
        //-----------------------------------------------------------------------------------------------
        public static string YEAR_ALL = "year_all";
        /// <summary>
        /// YEAR_NOW is the request value of the top-chart entry; YEAR_ALL is what GetTimePeriod
        /// returns for genre when the current option is not a time period.
        /// </summary>
        public static string YEAR_NOW = "year_now";
        /// <summary>
        /// Images for top charts and radio station, which LoadImgsForMusicTasteSelection uses
        /// directly because those tastes have no per-item image URL; null until assigned.
        /// </summary>
        public static BitmapImage TopChartsImage = null;
        public static BitmapImage StationImage = null;

        /// <summary>
        /// The two format strings receive the proposal's display text as {0}; when a format is null
        /// or empty, MusicTaste_DisplayText shows the raw text instead. The top-charts text is
        /// returned as is and is null until assigned.
        /// </summary>
        public static string MusicTasteOption_TopCharts_DisplayText = null;
        public static string MusicTasteOption_RadioStation_FormatDisplayText = null;
        public static string MusicTasteOption_Similar_FormatDisplayText = null;

        //-----------------------------------------------------------------------------------------------
        public MusicTasteOptionAndRecentnessOptionDataModel()
        {
            // Starting on top charts means CurrentRecentnessOption first reads the top-chart slot,
            // which stays null until Build_Recentness_TopChart runs.
            MusicTasteOption = eMusicTasteOption.topCharts;
        }

        //-----------------------------------------------------------------------------------------------
        RecentnessOptionMenuItem recentness_TopChart;
        /// <summary>
        /// The entries here are created by the Build_Recentness_* methods. The two
        /// lastRecentnessOptionFor_ fields are the remembered options: one for top charts, and one
        /// shared by similar-to, genre and radio station.
        /// </summary>
        RecentnessOptionMenuItem timeHeaderRecentnessOption_MenuOption;
        RecentnessOptionMenuItem recentness_HotTrack;
        RecentnessOptionMenuItem recentness_Popular;
        RecentnessOptionMenuItem recentness_EverGreen;
        RecentnessOptionMenuItem lastRecentnessOptionFor_TopCharts;
        RecentnessOptionMenuItem lastRecentnessOptionFor_SimilarArtistAndGenre;
        /// <summary>
        /// One list instance serves both menu getters: each call clears and refills it, so a list
        /// returned earlier changes whenever either getter runs again.
        /// </summary>
        List<RecentnessOptionMenuItem> recentnessMenuItemList;
        public List<RecentnessOptionMenuItem> GetTopChart_RecentnessMenuItems()
        {
            if (recentnessMenuItemList == null)
            {
                recentnessMenuItemList = new List<RecentnessOptionMenuItem>();
            }
            recentnessMenuItemList.Clear();

            // Top-chart menu order: the top-chart entry, a separator, the disabled time header,
            // the last months (11 entries for 12), a second separator, then the last five years.
            recentnessMenuItemList.Add(recentness_TopChart);
            recentnessMenuItemList.Add(new RecentnessOptionMenuItem(null, null, true));
            recentnessMenuItemList.Add(timeHeaderRecentnessOption_MenuOption);

            recentnessMenuItemList.AddRange(RecentnessOptionMenuItem.GetLastMonths_RecentnessOption(12)); // 12 months
            recentnessMenuItemList.Add(new RecentnessOptionMenuItem(null, null, true));
            recentnessMenuItemList.AddRange(RecentnessOptionMenuItem.GetLastYears_RecentnessOption(5)); // 5 year
            return recentnessMenuItemList;
        }

        //-----------------------------------------------------------------------------------------------
        public List<RecentnessOptionMenuItem> GetSimilarArtists_RecentnessMenuItems()
        {
            if (recentnessMenuItemList == null)
            {
                recentnessMenuItemList = new List<RecentnessOptionMenuItem>();
            }
            recentnessMenuItemList.Clear();

            // Similar-artists menu order: the three recentness levels, a separator, the time
            // header, then the decade-grouped years from the current year down to 1950.
            recentnessMenuItemList.Add(recentness_HotTrack);
            recentnessMenuItemList.Add(recentness_Popular);
            recentnessMenuItemList.Add(recentness_EverGreen);
            recentnessMenuItemList.Add(new RecentnessOptionMenuItem(null, null, true));
            recentnessMenuItemList.Add(timeHeaderRecentnessOption_MenuOption);   
            recentnessMenuItemList.AddRange(RecentnessOptionMenuItem.GetLastYearsByDecades_RecentnessOption(1949));
            return recentnessMenuItemList;
        }

        //-----------------------------------------------------------------------------------------------
        public List<RecentnessOptionMenuItem> GetRecentness_MenuItems()
        {
            // Every taste other than top charts, including radio station and genre, gets the
            // similar-artists menu.
            switch (MusicTasteOption)
            {
                case eMusicTasteOption.topCharts:
                    return GetTopChart_RecentnessMenuItems();
                default:
                    return GetSimilarArtists_RecentnessMenuItems();
            }
        }

        //-----------------------------------------------------------------------------------------------
        private RecentnessOptionMenuItem BuildRecentness_MenuItems(string header, BitmapImage img, string requestParam)
        {
            // Recentness-level entries pass isTimePeriod false and are enabled, so selecting one
            // makes GetRecentness return its RequestParam while GetTimePeriod does not.
            RecentnessOptionMenuItem menuItem = new RecentnessOptionMenuItem(header, requestParam, false, img, false, false);
            return menuItem;
        }

        //-----------------------------------------------------------------------------------------------
        public void Build_Recentness_HotTrack(string header, BitmapImage img)
        {
            // HotTrack, Popular and EverGreen carry "1.0", "0.5" and "0.0" as request values;
            // these strings are what GetRecentness returns for similar-to and genre.
            recentness_HotTrack = BuildRecentness_MenuItems(header, img, "1.0");
        }

        //-----------------------------------------------------------------------------------------------
        public void Build_Recentness_Popular(string header, BitmapImage img)
        {
            recentness_Popular = BuildRecentness_MenuItems(header, img, "0.5");
            // When nothing is remembered yet, this seeds the similar/genre slot with the HotTrack
            // entry, not Popular; Build_Recentness_HotTrack must run first or the seed is null.
            if (lastRecentnessOptionFor_SimilarArtistAndGenre == null)
            {
                lastRecentnessOptionFor_SimilarArtistAndGenre = recentness_HotTrack;
            }
        }

        //-----------------------------------------------------------------------------------------------
        public void Build_Recentness_EverGreen(string header, BitmapImage img)
        {
            recentness_EverGreen = BuildRecentness_MenuItems(header, img, "0.0");
        }

        //-----------------------------------------------------------------------------------------------
        public void Build_Recentness_TimeHeader(string displayText, BitmapImage img = null)
        {
            // The header has no request value, is not a time period and is disabled, so in both
            // menus it serves only as a heading.
            timeHeaderRecentnessOption_MenuOption = new RecentnessOptionMenuItem(displayText, null, false, img, false, true);
            timeHeaderRecentnessOption_MenuOption.HasSpecialStyle = true;
        }

        //-----------------------------------------------------------------------------------------------
        public void Build_Recentness_TopChart(string displayText, BitmapImage img)
        {
            // Uses YEAR_NOW and the default isTimePeriod true, so under top charts GetTimePeriod
            // returns "year_now"; on the first build it also becomes the remembered top-chart
            // option.
            recentness_TopChart = new RecentnessOptionMenuItem(displayText, YEAR_NOW, false, img);
            if (lastRecentnessOptionFor_TopCharts == null)
            {
                lastRecentnessOptionFor_TopCharts = recentness_TopChart;
            }
        }

        //-----------------------------------------------------------------------------------------------
        eMusicTasteOption musicTasteOption;
        public eMusicTasteOption MusicTasteOption
        {
            get
            {
                return musicTasteOption;
            }

            set
            {
                // MusicTaste_DisplayText is announced together with the option; the three image
                // flags, which depend on the option, are announced only when SetAndNotify reports
                // a change.
                if (SetAndNotify(ref musicTasteOption, value, "MusicTasteOption", "MusicTaste_DisplayText"))
                {
                    Notify("IsArtistImg");
                    Notify("IsGenreImg");
                    Notify("IsRadioImg");
                }
            }
        }

        //-----------------------------------------------------------------------------------------------
        SearchProposalItem similarProposalItem;
        public SearchProposalItem SimilarProposalItem
        {
            get
            {
                return similarProposalItem;
            }

            set
            {
                // For similar-to and radio station the display text is built from this item, so it
                // is announced together with it.
                SetAndNotify(ref similarProposalItem, value, "SimilarProposalItem", "MusicTaste_DisplayText");
            }
        }

        //-----------------------------------------------------------------------------------------------
        GenreItem genreItemOption;
        public GenreItem GenreItemOption
        {
            get
            {
                return genreItemOption;
            }

            set
            {
                // For genre the display text is the genre's name, so it is announced together with
                // it.
                SetAndNotify(ref genreItemOption, value, "GenreItemOption", "MusicTaste_DisplayText");
            }
        }


        //-----------------------------------------------------------------------------------------------
        public string MusicTaste_DisplayText
        {
            get
            {
                // Example: similar-to with the format "Similar to {0}" and proposal text "X" gives
                // "Similar to X". The code falls through to "invalid selection" when similar-to,
                // radio station or genre lacks its item, the same cases IsInvalidSelection
                // reports.
                switch (MusicTasteOption)
                {
                    case eMusicTasteOption.topCharts:
                        return MusicTasteOption_TopCharts_DisplayText;
                    case eMusicTasteOption.similarTo:
                        {
                            if (SimilarProposalItem != null)
                            {
                                if(!string.IsNullOrEmpty(MusicTasteOption_Similar_FormatDisplayText))
                                {
                                    return string.Format(MusicTasteOption_Similar_FormatDisplayText, SimilarProposalItem.SearchProposal_DisplayText);
                                }
                                return SimilarProposalItem.SearchProposal_DisplayText;
                            }
                        }
                        break;

                    case eMusicTasteOption.radioStation:
                        {
                            if (SimilarProposalItem != null)
                            {
                                if (!string.IsNullOrEmpty(MusicTasteOption_RadioStation_FormatDisplayText))
                                {
                                    return string.Format(MusicTasteOption_RadioStation_FormatDisplayText, SimilarProposalItem.SearchProposal_DisplayText);
                                }
                                return SimilarProposalItem.SearchProposal_DisplayText;
                            }
                        }
                        break;

                    case eMusicTasteOption.genre:
                        {
                            if (GenreItemOption != null)
                            {
                                return GenreItemOption.GenreDisplayName;
                            }
                        }
                        break;
                }
                return "invalid selection";
            }
        }

        //-----------------------------------------------------------------------------------------------
        public bool IsInvalidSelection
        {
            get
            {
                // Similar-to and radio station need SimilarProposalItem, and genre needs
                // GenreItemOption; top charts never counts as invalid.
                if (MusicTasteOption == eMusicTasteOption.similarTo || MusicTasteOption == eMusicTasteOption.radioStation)
                {
                    if (SimilarProposalItem == null)
                    {
                        return true;
                    }
                }

                if (MusicTasteOption == eMusicTasteOption.genre)
                {
                    if (GenreItemOption == null)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        //-----------------------------------------------------------------------------------------------
        public bool IsGenreImg
        {
            get
            {
                // Each image flag is true only for its own taste and only while that taste's item
                // is set.
                if (MusicTasteOption == eMusicTasteOption.genre && GenreItemOption != null)
                {
                    return true;
                }

                return false;
            }
        }

        //-----------------------------------------------------------------------------------------------
        public bool IsArtistImg
        {
            get
            {
                if (MusicTasteOption == eMusicTasteOption.similarTo && SimilarProposalItem != null)
                {
                    return true;
                }

                return false;
            }
        }

        //-----------------------------------------------------------------------------------------------
        public bool IsRadioImg
        {
            get
            {
                // Radio station shares SimilarProposalItem with similar-to, so this checks the
                // same item as IsArtistImg.
                if (MusicTasteOption == eMusicTasteOption.radioStation && SimilarProposalItem != null)
                {
                    return true;
                }

                return false;
            }
        }

        //-----------------------------------------------------------------------------------------------
        public void UpdateMusicTaste_DisplayText()
        {
            // The static format strings and the selected item's own text raise no notification
            // here, so callers use this to refresh the text after changing them.
            Notify("MusicTaste_DisplayText");
        }


        //-----------------------------------------------------------------------------------------------
        public RecentnessOptionMenuItem CurrentRecentnessOption
        {
            get
            {
                // Radio station, genre and similar-to all read the one shared slot, so an option
                // picked under one of them carries over to the others.
                if (MusicTasteOption == eMusicTasteOption.topCharts)
                {
                    return lastRecentnessOptionFor_TopCharts;
                }
                else
                {
                    return lastRecentnessOptionFor_SimilarArtistAndGenre;
                }
            }
        }

        //-----------------------------------------------------------------------------------------------
        public string RecentnessOption_DisplayText
        {
            get 
            {
                // Requires the current slot to be set; it stays null until
                // Build_Recentness_TopChart or Build_Recentness_Popular has seeded it.
                return CurrentRecentnessOption.DisplayText;
            }
        }

        //-----------------------------------------------------------------------------------------------
        public BitmapImage RecentnessOption_IconImg
        {
            get 
            {
                if (CurrentRecentnessOption.IconImg != null)
                {
                    // Unwraps the bitmap from the Image control; yields null when the entry has no
                    // icon or its Source is not a BitmapImage.
                    return CurrentRecentnessOption.IconImg.Source as BitmapImage;
                }
                return null;
            }
        }

        //-----------------------------------------------------------------------------------------------
        public void SetRecentnessOption_for_SimilarArtist()
        {
            // The slot written depends on MusicTasteOption, as in UpdateRecentnessOption, so the
            // taste must already be other than top charts for Popular to land in the similar/genre
            // slot.
            UpdateRecentnessOption(recentness_Popular);
        }

        //-----------------------------------------------------------------------------------------------
        public void UpdateRecentnessOption(RecentnessOptionMenuItem opt)
        {
            // Stores opt in the slot for the current taste, then announces the three bound
            // recentness properties.
            if (MusicTasteOption == eMusicTasteOption.topCharts)
            {
                lastRecentnessOptionFor_TopCharts = opt;
            }
            else
            {
                lastRecentnessOptionFor_SimilarArtistAndGenre = opt;
            }
            UpdateRecentnessOption_DisplayText();
        }

        //-----------------------------------------------------------------------------------------------
        public bool IsRecentnessChanged(RecentnessOptionMenuItem opt)
        {
            if (MusicTasteOption == eMusicTasteOption.topCharts)
            {
                // Compares RequestParam strings, not entries, so a year picked from a decade
                // submenu counts as unchanged against the same year's root entry; the current slot
                // must be set.
                if (lastRecentnessOptionFor_TopCharts.RequestParam != opt.RequestParam)
                {
                    return true;
                }
            }
            else
            {
                if (lastRecentnessOptionFor_SimilarArtistAndGenre.RequestParam != opt.RequestParam)
                {
                    return true;
                }
            }
            return false;
        }

        //-----------------------------------------------------------------------------------------------
        public void UpdateRecentnessOption_DisplayText()
        {
            // All three properties read the current slot, so any change of the slot or of the
            // taste needs all three announced.
            Notify("CurrentRecentnessOption");
            Notify("RecentnessOption_DisplayText");
            Notify("RecentnessOption_IconImg");
        }

        //-----------------------------------------------------------------------------------------------
        public Action<BitmapImage> Action_ImageLoaded;
        public void LoadImgsForMusicTasteSelection()
        {
            string imgUrl = null;
            // Picks the taste image: similar-to loads the proposal's ImgUrl, radio station and top
            // charts take the static images at once, and genre leaves imgUrl null so the image is
            // cleared.
            if (MusicTasteOption == eMusicTasteOption.similarTo)
            {
                if (SimilarProposalItem != null)
                {
                    imgUrl = SimilarProposalItem.ImgUrl;
                }
            }
            else if (MusicTasteOption == eMusicTasteOption.radioStation)
            {
                OnLoadImgsForMusicTasteSelection(StationImage);
                return;
            }
            else if (MusicTasteOption == eMusicTasteOption.genre)
            {
                if (GenreItemOption != null)
                {
                    imgUrl = null;
                }
            }
            else if (MusicTasteOption == eMusicTasteOption.topCharts)
            {
                OnLoadImgsForMusicTasteSelection(TopChartsImage);
                return;
            }

            // A non-empty URL goes through the cached image loader, which hands the bitmap to
            // OnLoadImgsForMusicTasteSelection; otherwise TasteOption_Img is set to null so an
            // earlier taste's image does not stay.
            if (!string.IsNullOrEmpty(imgUrl))
            {
                var ch = new IxroVex.Utils.CachedImage(imgUrl);
                IxroVex.Utils.CachedImageLoader.TryLoad(ch.Path, ch.Uri,
                    OnLoadImgsForMusicTasteSelection);
                return;
            }
            OnLoadImgsForMusicTasteSelection(null);
        }

        //-----------------------------------------------------------------------------------------------
        BitmapImage tasteOption_Img;
        public BitmapImage TasteOption_Img
        {
            set
            {
                // A changed image also re-announces the three image flags, as the MusicTasteOption
                // setter does.
                if (SetAndNotify(ref tasteOption_Img, value, "TasteOption_Img"))
                {
                    Notify("IsArtistImg");
                    Notify("IsGenreImg");
                    Notify("IsRadioImg");
                }
            }
            get { return tasteOption_Img; }
        }

        //-----------------------------------------------------------------------------------------------
        public void UpdateRecentnessOption(MusicTasteOptionAndRecentnessOptionDataModel newDM)
        {
            // Calculate lastRecentnessOptionFor_TopCharts
            if (newDM.MusicTasteOption == eMusicTasteOption.topCharts && MusicTasteOption != eMusicTasteOption.topCharts)
            {
                // save the latest option from TopChart
                //   if the user recently is using other option
                lastRecentnessOptionFor_TopCharts = recentness_TopChart;
            }
            // This model's taste is the one being left and newDM's is the new one. Leaving top
            // charts or radio station for similar-to or genre resets the shared slot to Popular,
            // while moving between similar-to and genre keeps the remembered option.
            if (MusicTasteOption == eMusicTasteOption.topCharts || MusicTasteOption == eMusicTasteOption.radioStation)
            {
                // NOTE: Don't save for radio
                if (newDM.MusicTasteOption == eMusicTasteOption.similarTo || newDM.MusicTasteOption == eMusicTasteOption.genre)
                {
                    lastRecentnessOptionFor_SimilarArtistAndGenre = recentness_Popular;
                }
            }
        }

        //-----------------------------------------------------------------------------------------------
        private void OnLoadImgsForMusicTasteSelection(BitmapImage img)
        {
            // Both the immediate paths and the loader callback end here, so TasteOption_Img and
            // its notifications are set in one place.
            TasteOption_Img = img;
        }

        //-----------------------------------------------------------------------------------------------
        public bool IsOptionChanged(MusicTasteOptionAndRecentnessOptionDataModel newDM)
        {
            // Returns true when the taste differs, when the genre item differs under genre, or
            // when the proposal item differs under similar-to or radio station; top charts
            // compares the taste only.
            if (MusicTasteOption != newDM.MusicTasteOption)
            {
                return true;
            }

            if (MusicTasteOption == eMusicTasteOption.genre)
            {
                if (GenreItemOption != newDM.GenreItemOption)
                {
                    return true;
                }
            }

            if (MusicTasteOption == eMusicTasteOption.similarTo || MusicTasteOption == eMusicTasteOption.radioStation)
            {
                if (SimilarProposalItem != newDM.SimilarProposalItem)
                {
                    return true;
                }
            }

            return false;
        }

        //-----------------------------------------------------------------------------------------------
        public string GetTimePeriod(bool returnNullIfNotTimeperiod = false)
        {
            // Top charts always returns the current RequestParam, e.g. "year_now" or
            // "year_2015_month_3". Genre returns it only for time-period entries and otherwise
            // YEAR_ALL, or null when returnNullIfNotTimeperiod is set. Similar-to returns it for
            // time periods and null otherwise, and radio station gets null.
            switch (MusicTasteOption)
            {
                case eMusicTasteOption.topCharts:
                    return CurrentRecentnessOption.RequestParam;
                case eMusicTasteOption.genre:
                    {
                        if (!CurrentRecentnessOption.IsTimeperiod)
                        {
                            if (returnNullIfNotTimeperiod)
                                return null;
                            else
                                return YEAR_ALL;
                        }
                        else
                        {
                            return CurrentRecentnessOption.RequestParam;
                        }
                    }
                case eMusicTasteOption.similarTo:
                    {
                        if (CurrentRecentnessOption.IsTimeperiod)
                        {
                            return CurrentRecentnessOption.RequestParam;
                        }
                    }
                    break;
            }
            return null;
        }

        //-----------------------------------------------------------------------------------------------
        public string GetRecentness()
        {
            // Complements GetTimePeriod: under similar-to with Popular selected, GetTimePeriod is
            // null and this returns "0.5"; with the entry "year_2015" it is the reverse. Genre
            // with a time-period entry also yields null here.
            if (MusicTasteOption == eMusicTasteOption.topCharts)
            {
                return null;
            }
            
            if (MusicTasteOption == eMusicTasteOption.genre)
            {
               if (!CurrentRecentnessOption.IsTimeperiod)
               {
                   return CurrentRecentnessOption.RequestParam;
               }
            }
            else if (MusicTasteOption == eMusicTasteOption.similarTo)
            {
                if (!CurrentRecentnessOption.IsTimeperiod)
                {
                    return CurrentRecentnessOption.RequestParam;
                }
            }
            // Special case for radio: ALways has recentness
            else if (MusicTasteOption == eMusicTasteOption.radioStation)
            {
                return "recentness";
            }
            return null;
        }
    }
}
