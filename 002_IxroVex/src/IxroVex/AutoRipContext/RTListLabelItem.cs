/*
 * Turns server Label data, or plain text, into a bindable list entry with a name, count, pin
 * state, navigation type and a lazily loaded logo. Setters raise a change notification only when
 * the value really changes, and some also notify dependent properties such as Name or HasImage.
 * The logo is fetched on the first read of Logo. GetLogoSourceUri builds the download URL and
 * records whether LogoFileName is absolute, GetLogoLocalPath uses that flag to choose a cache file
 * name, and CachedImageLoader.TryLoad hands the bitmap back through LogoLoaded. A static helper
 * also rewrites navigation URLs into paths relative to the browse home view.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using IxroVex.TormeraServerAPI;
using IxroVex.Utils;
using SolneTor;
using jData.broadcast;
using IxroVex.AutoRipContext;

namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// Base Class for all Items which make lists consisiting of Labels and something more
    /// this Class should provide a little context and cape for most (GUI based) functionalities
    /// </summary>
    public class RTListLabelItem : RTListItem
    {
        protected int logoWidth;
        protected int logoHeight;
        protected bool active = false;
        protected int count = 0;
        protected new string name = null;
        protected string target = null;
        protected string logoName = null;
        protected ImageSource logo = null;
        protected eRadioViewNavigationType navType = eRadioViewNavigationType.search;
        protected bool _hasRightArrow = false;
        /// <summary>
        /// Set on the first Logo read and never cleared, so a load is attempted at most once per
        /// item, even if LogoFileName changes later.
        /// </summary>
        protected bool isLogoLoadingStarted = false;
        protected bool isPinable = false;
        /// <summary>
        /// Written by GetLogoSourceUri and read by GetLogoLocalPath, so the source URI must be
        /// computed before the local path.
        /// </summary>
        bool isLogoFileNameAbsoultePath = false;

        /// <summary>
        /// True when the source label carried a non-empty customStyle; exposed read-only through
        /// ShowAsButtonInTileModes.
        /// </summary>
        bool showAsButtonInTileModes;

        public RTListLabelItem()
        {
        }

        /// <summary>
        /// The same text serves as both navigation URL and display name, and NavType is forced to
        /// search.
        /// </summary>
        public RTListLabelItem(string txt)
        {
            NavigationUrl = txt;
            Name = txt;
            NavType = eRadioViewNavigationType.search;
        }

        /// <summary>
        /// The base constructor has already copied the label's navigation URL, which decides
        /// NavType at the end of this constructor.
        /// </summary>
        public RTListLabelItem(Label lbl)
            : base(lbl)
        {
            name = lbl.text;
            logoName = lbl.logo;
            logoWidth = lbl.w;
            logoHeight = lbl.h;
            // When isPinnable is present, the item is pinnable and IsPinned is true for any
            // non-zero isPinnable. Otherwise both values come from isPinned in the same way. With
            // neither present, the item is not pinnable.
            if (lbl.isPinnable != null)
            {
                isPinable = (lbl.isPinnable != null);
                IsPinned = (lbl.isPinnable != null) && (lbl.isPinnable != 0);
            }
            else
            {
                isPinable = (lbl.isPinned != null);
                IsPinned = (lbl.isPinned != null) && (lbl.isPinned != 0);
            }
            count = lbl.count;
            NavigationTargetType = lbl.navigationTargetType;

            showAsButtonInTileModes = !String.IsNullOrEmpty(lbl.customStyle);

            // Only these three exact, case-sensitive URLs change NavType; any other URL, or none,
            // keeps the search default of the field.
            if (NavigationUrl != null)
            {
                if (NavigationUrl.Equals("favorites"))
                    NavType = eRadioViewNavigationType.favoritelist_manager;
                else if (NavigationUrl.Equals("recording"))
                    NavType = eRadioViewNavigationType.recording;
                else if (NavigationUrl.Equals("wishlist"))
                    NavType = eRadioViewNavigationType.wishhunting;
            }
        }

        /// ************* Real Browse Navigation for Tiles ********************************

        public string NavigationTargetType
        {
            get;
            set;
        }

        public string OldContext { get; set; }

        // translates an api master context with new base url to the old CinternetInterface context path
        public static string TranslateToNewApiToOldContext(String basePath, String navigationUrl)
        {
            // A trailing slash makes the base a directory, so relative resolution appends to it
            // instead of replacing its last segment. A null basePath throws here.
            if (!basePath.EndsWith("/"))
            {
                basePath += "/";
            }

            // UriBuilder fills in a default scheme and host, which PathAndQuery drops again.
            // Example: basePath "/broadcast/radio/browse/HomeView" with navigationUrl "genre/rock"
            // resolves to "/broadcast/radio/browse/HomeView/genre/rock". Removing BASE_BROWSE_URL
            // and trimming the slashes gives "genre/rock".
            Uri masterContext = new Uri(new UriBuilder() { Path = basePath }.Uri.AbsoluteUri);
            // A navigationUrl starting with "/" resolves from the root and so ignores basePath;
            // any query string is kept in the result.
            Uri masterAdd = new Uri(masterContext, navigationUrl);

            return masterAdd.PathAndQuery.Replace(BASE_BROWSE_URL, "").Trim(new[] { '/' });
        }

        /// ***************************************************************

        static String[] URL_IMG_KEYS = { "artist", "genre", "country" };

        /// <summary>
        /// Issue #FUN-11834
        /// sanitizes file name/URL name to remove illegal char
        /// </summary>
        private static readonly Regex FileNameRegex = new Regex(String.Format("[{0}]", Regex.Escape(new string(Path.GetInvalidFileNameChars())+new string(Path.GetInvalidPathChars()))));


        /// <summary>
        /// Depends only on LogoFileName being set, not on whether the logo has loaded. The Logo and
        /// NavType setters both re-notify it.
        /// </summary>
        public bool HasImage
        {
            get
            {
                if (!String.IsNullOrEmpty(LogoFileName))
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsPinnable
        {
            get { return isPinable; }
            set { if (isPinable != value) { isPinable = value; Notify("IsPinnable"); } }
        }

        public bool IsActive
        {
            get { return active; }
            set { if (active != value) { active = value; Notify("IsActive"); } }
        }

        //issue SQ-10224
        //hide system generated items
        protected bool isVisible = true;

        public override bool IsVisible
        {
            get { return isVisible; }
            set { if (value != isVisible) { isVisible = value; Notify("IsVisible"); } }
        }

        public override string Name
        {
            get { return name; }
            set { if (name != value) { name = value; Notify("Name"); } }
        }

        public int Count
        {
            get { return count; }
            set
            {
                if (count != value)
                {
                    count = value; 
                    Notify("Count");
                    // notify also name, as name decides if some labels are visible, e.g. subgenre found
                    Notify("Name");
                }
            }
        }

        public eRadioViewNavigationType NavType
        {
            get { return navType; }
            set { SetAndNotify(ref navType, value, "NavType", "HasImage"); }
        }

        /// <summary>
        /// Raises no notification, and it does not restart a logo load that has already been
        /// attempted.
        /// </summary>
        public string LogoFileName
        {
            get { return logoName; }
            set
            {
                if (logoName != value)
                {
                    logoName = value;
                }
            }
        }

        public bool HasRightArrow
        {
            get { return _hasRightArrow; }
            set
            {
                if (value != _hasRightArrow)
                {
                    _hasRightArrow = value;
                    Notify("HasRightArrow");
                }
            }
        }

        /// <summary>
        /// True for RTListArtistItem and anything derived from it, unless a subclass overrides this
        /// property.
        /// </summary>
        public virtual bool DrawImageRounded
        {
            get
            {
                if (this is RTListArtistItem)
                {
                    return true;
                }

                return false;
            }
        }

        public bool IsPinned { get; set; }

        #region Identify logo source uri and local path
        /// <summary>
        /// Absolute names are used as is. Relative names are URL-path-encoded and inserted with
        /// String.Format into the server base URI joined with QueryBuilder.GENRE_LOGO_URL. A name
        /// that parses as neither, such as null, yields an empty string, and that stops the load.
        /// </summary>
        protected virtual string GetLogoSourceUri()
        {
            Uri serverUri;

            if (Uri.TryCreate(LogoFileName, UriKind.Absolute, out serverUri))
            {
                isLogoFileNameAbsoultePath = true;
                return serverUri.AbsoluteUri;
            }
            else if (Uri.TryCreate(LogoFileName, UriKind.Relative, out serverUri))
            {
                return String.Format(IxroVex.TormeraServerAPI.TormeraServerBaseAPI.CreateHttpBuilder().Uri.AbsoluteUri + QueryBuilder.GENRE_LOGO_URL, HttpUtility.UrlPathEncode(serverUri.OriginalString));
            }

            return String.Empty;
        }

        protected virtual string GetLogoLocalPath()
        {
            string localImageFileName = "";
            string localPath;

            // For absolute URLs, the cache file name comes from the first non-empty query value
            // among artist, genre and country, in that order, with characters that are illegal in
            // file or path names removed. For example, "?genre=Rock%2FPop" gives "RockPop".
            // Without such a value the name stays empty and no path is returned.
            if (isLogoFileNameAbsoultePath)
            {
                Uri imageUri = new Uri(LogoFileName);
                var query = HttpUtility.ParseQueryString(imageUri.Query);
                foreach (string key in URL_IMG_KEYS)        // Access query parameters
                {
                    string value = query[key];          // Value could be null
                    if (!String.IsNullOrEmpty(value))
                    {
                        localImageFileName = FileNameRegex.Replace(value, "");
                        break;
                    }
                }
            }
            else
            {
                // A relative name is used directly as a file name under the cache folder.
                localImageFileName = LogoFileName;
            }
            localPath = string.Empty;
            try
            {
                if (false == string.IsNullOrEmpty(localImageFileName))
                {
                    string combinedPath = System.IO.Path.Combine(CachedImage.CacheFolder, localImageFileName);
                    // Rejects names that resolve outside the cache folder, such as "..\\x.png".
                    // Any exception from the path APIs is swallowed and also leaves the path
                    // empty.
                    if (IsInsideFolder(CachedImage.CacheFolder, combinedPath))
                    {
                        localPath = combinedPath;
                    }
                }
            }
            catch (System.Exception) { }

            return localPath;
        }

        /// <summary>
        /// Compares full paths case-insensitively. The appended separator keeps a sibling such as
        /// "C:\\cache2\\a.png" from matching the folder "C:\\cache". An empty folder means the
        /// current directory.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string baseFull = Path.GetFullPath(String.IsNullOrEmpty(folder) ? "." : folder);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(path);
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        // for logo binding
        public virtual ImageSource Logo
        {
            get
            {
                // The first read starts at most one load attempt and returns the current logo
                // field. The bitmap comes back through LogoLoaded, whose setter notifies Logo and
                // HasImage so bindings read it again.
                if (!isLogoLoadingStarted)
                {
                    isLogoLoadingStarted = true;

                    string fullAPIPath = GetLogoSourceUri(); 

                    string localPath = GetLogoLocalPath(); 

                    // Both paths are required, so a missing URL or a rejected cache path means no
                    // logo is ever loaded for this item.
                    if (!String.IsNullOrEmpty(localPath) && !String.IsNullOrEmpty(fullAPIPath))
                    {
                      
                        CachedImageLoader.TryLoad(
                            localPath,
                            fullAPIPath,
                            LogoLoaded);
                    }
                }

                return logo;
            }
            set
            {
                if (value != logo)
                {
                    logo = value;
                    Notify("Logo");
                    Notify("HasImage");
                }
            }
        }

        protected void LogoLoaded(BitmapImage bitmapImage)
        {
            Logo = bitmapImage;
        }

        public static string LogoFolder
        {
            get;
            set;
        }

        /// <summary>
        /// Prefix removed from resolved paths by TranslateToNewApiToOldContext.
        /// </summary>
        private static string BASE_BROWSE_URL = "/broadcast/radio/browse/HomeView";

        public bool ShowAsButtonInTileModes
        {
            get { return showAsButtonInTileModes; }
        }

    }

}
