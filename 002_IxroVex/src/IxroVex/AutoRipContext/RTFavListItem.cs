/*
 * Represents a favorite list entry whose numeric FavListID is taken from the last run of digits in
 * its UID or base path.
 */
using System;
using jData.broadcast;
using AutoRip;
using System.Text.RegularExpressions;
using ManagedInterfaces;

namespace IxroVex.AutoRipContext
{
    public class RTFavListItem : RTListLabelItem
    {
        /// <summary>
        /// Matches the final run of digits, one with no digit anywhere after it; for example,
        /// "fav/3/list27" yields "27".
        /// </summary>
        static Regex extractLastNumber = new Regex(@"(\d+)(?!.*\d)", RegexOptions.IgnoreCase);

        public RTFavListItem(jData.broadcast.FavList favList)
            : base((jData.broadcast.Label)favList)
        {
            this.FavListUID = favList.favListUID;
            this.NavType = eRadioViewNavigationType.favorite;
            FavListID = ExtractFavIdFromPath(FavListUID);
        }

        /// <summary>
        /// FavListUID is left unset here, and the ID comes from basePath.
        /// </summary>
        public RTFavListItem(string name, String basePath)
            : base()
        {
            this.Name = name;
            this.NavType = eRadioViewNavigationType.favorite;
            FavListID = ExtractFavIdFromPath(basePath);
        }

        public string FavListUID
        {
            get;
            set;
        }

        public long FavListID
        {
            get;
            set;
        }

        /// <summary>
        /// Parses that run as a long. If there are no digits, or the run is too large for a long,
        /// the failed TryParse sets retVal to 0, so 0 is returned rather than -1.
        /// </summary>
        public static long ExtractFavIdFromPath(string path)
        {
            long retVal = -1;
            long.TryParse(extractLastNumber.Match(path).Value, out retVal);
            return retVal;
        }
    }
}
