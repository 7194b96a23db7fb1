/*
 * Represents one music television channel. Its catalog values map onto display properties of the
 * base item: Name onto Headline and PlayerDisplayName, Logo onto PrimaryPicture, Description onto
 * Lyrics. Every value except Logo, IsFavorite and IsPlaying has a private setter and is set once
 * through initChannel. MakeLogo fills Logo from a LogoCache folder under the user path,
 * downloading the file when no cached image loads. The IsPlaying override reports play and stop
 * through UserDataEvents, and the stop carries the elapsed seconds.
 */
namespace MusicTelevision
{
    using System;
    using System.IO;
    using System.Net;
    using System.Windows.Media;

    using IxroVex;

    using BelsaTra.Utils;

    /// <summary>
    /// Data used to display and download a Associative unit
    /// </summary>
    public class TelevisionChannel : TelevisionGenericItem
    {
        #region construction
        /// <summary>
        /// Both constructors funnel into initChannel, so every channel is set up the same way.
        /// </summary>
        public TelevisionChannel(string name, 
                                    string genre, 
                                    string countryCode, 
                                    string url,
                                    double rating,
                                    string description,
                                    string logoURL,
                                    eChannelSource channelSource,
                                    bool needsScroll,
                                    int xOffset,
                                    int yOffset,
                                    int xVideoSize,
                                    int yVideoSize,
                                    int xMinTotalSize,
                                    int yMinTotalSize)
        {
            initChannel(name, genre, countryCode, url, rating, description, logoURL, channelSource, needsScroll, xOffset, yOffset, xVideoSize, yVideoSize, xMinTotalSize, yMinTotalSize);
        }

        /// <summary>
        /// Copies the catalog values through chOld's getters. Logo is not copied: it is reset to
        /// null, and the favorite flag and play state keep their defaults.
        /// </summary>
        public TelevisionChannel(TelevisionChannel chOld)
        {
            initChannel(chOld.Name, 
                        chOld.Genre, 
                        chOld.CountryCode, 
                        chOld.URL,
                        chOld.Rating, 
                        chOld.Description, 
                        chOld.LogoURL, 
                        chOld.ChannelSource, 
                        chOld.NeedsScroll, 
                        chOld.XOffset,
                        chOld.YOffset,
                        chOld.XVideoSize,
                        chOld.YVideoSize,
                        chOld.XMinTotalSize,
                        chOld.YMinTotalSize);
        }

        private void initChannel(string name,
                                string genre,
                                string countryCode,
                                string url,
                                double rating,
                                string description,
                                string logoURL,
                                eChannelSource channelSource,
                                bool needsScroll,
                                int xOffset,
                                int yOffset,
                                int xVideoSize,
                                int yVideoSize,
                                int xMinTotalSize,
                                int yMinTotalSize)
        {
            this.Name = name;
            this.genre = genre;
            this.CountryCode = countryCode;
            this.URL = url;
            this.Rating = rating;
            this.Description = description;
            this.LogoURL = logoURL;
            // Every new channel starts without a picture; only MakeLogo or an outside assignment
            // fills it.
            this.Logo = null;
            
            this.ChannelSource = channelSource;

            this.NeedsScroll = needsScroll;

            this.XOffset = xOffset;
            this.YOffset = yOffset;
            this.XVideoSize = xVideoSize;
            this.YVideoSize = yVideoSize;
            this.XMinTotalSize = xMinTotalSize;
            this.YMinTotalSize = yMinTotalSize;

            // Marks every channel as having video content and as not displayed as a file.
            this.hasVideoContent = true;
            DisplayAsFile = false;
        }
        #endregion

        #region making logo file -> actual picture
        /// <summary>
        /// Steps: return if there is no LogoURL, build the cache path, try the cached file, and
        /// download it only if no image was loaded. mtvUserPath goes into Path.Combine outside any
        /// try block, so it must not be null.
        /// </summary>
        public void MakeLogo(string cdnIdentifier, string cdnBaseURL, string mtvUserPath)
        {
            if (string.IsNullOrEmpty(LogoURL))
            {
                return;
            }

            // A URL ending in "/" would give an empty file name, which would make the cache path
            // the folder itself.
            if (LogoURL.EndsWith("/"))
            {
                Logger.Instance().WriteLog(LogLevels.debugEvery, "Logo not made, image URL incorrect (should not end with /):" + LogoURL);
                return;
            }

            //may be URL or or again file
            string logoFilename = LogoURL.Substring(LogoURL.LastIndexOf("/") + 1);
            string logoPersistentFolder = Path.Combine(mtvUserPath, "LogoCache");
            // A failure to create the folder is only logged. The later existence check then fails,
            // and the download's exception is caught and logged.
            try
            {
                if (!Directory.Exists(logoPersistentFolder))
                {
                    Directory.CreateDirectory(logoPersistentFolder);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().WriteLog(LogLevels.debugEvery, ex.Message);
            }

            // The file name is the text after the last "/", so "a/b/logo.png" gives "logo.png". A
            // URL with no "/" gives LastIndexOf -1, plus 1 makes 0, so the whole string is used.
            string persistentLogo = Path.Combine(logoPersistentFolder, logoFilename);

            // The cached file is tried first. If loading it leaves Logo null, the download branch
            // below runs.
            if (File.Exists(persistentLogo))
            {
                Logger.Instance().WriteLog(LogLevels.debugEvery, "Trying to load logo from disk " + persistentLogo);
                this.Logo = ImageUtils.GetImageFromFile(persistentLogo, true);
            }

            if (Logo == null)
            {
                //download from original URL
                string downloadedBlogo = LogoURL.Replace(cdnIdentifier, cdnBaseURL);
                // The download address comes from replacing each occurrence of cdnIdentifier in
                // LogoURL with cdnBaseURL. With identifier "X" and base "Y", "X/logos/a.png"
                // becomes "Y/logos/a.png".
                try
                {
                    // A cached file that failed to load is deleted so the download replaces it.
                    if (File.Exists(persistentLogo))
                    {
                        File.Delete(persistentLogo);
                    }
                    // DownloadFile is synchronous and blocks the calling thread until the file is
                    // written or an exception is thrown; any exception is logged and Logo stays
                    // null.
                    WebClient ws = new WebClient();
                    Logger.Instance().WriteLog(LogLevels.debugEvery, "Trying to download logo from " + downloadedBlogo);
                    ws.DownloadFile(downloadedBlogo, persistentLogo);
                    Logger.Instance().WriteLog(LogLevels.debugEvery, "Trying to load logo from disk " + persistentLogo);
                    Logo = ImageUtils.GetImageFromFile(persistentLogo, true);
                }
                catch (Exception ex)
                {
                    Logger.Instance().WriteLog(LogLevels.debugEvery, ex.Message);
                }
            }

            if (Logo == null)
            {
                Logger.Instance().WriteLog(LogLevels.debugEvery, "Still no logo.");
            }

        }
        #endregion
        #region good to have the same properties as the OnlineStation model class

        private bool isFavorite;
        /// <summary>
        /// A notification is raised only when the value actually changes.
        /// </summary>
        public bool IsFavorite
        {
            get { return isFavorite; }

            #region setter
            set
            {
                if (this.isFavorite != value)
                {
                    this.isFavorite = value;
                    this.Notify("IsFavorite");
                }
            }
            #endregion
        }


        #region Properties

        /// <summary>
        /// Reads Headline; the private setter writes the same value to both PlayerDisplayName and
        /// Headline.
        /// </summary>
        public string Name
        {
            get
            {
                return Headline;
            }
            private set
            {
                PlayerDisplayName = Headline = value;
            }
        }

        /// <summary>
        /// Stored in PrimaryPicture. Unlike IsFavorite, it notifies "Logo" on every set, even when
        /// the value is the same.
        /// </summary>
        public ImageSource Logo
        {
            get
            {
                return PrimaryPicture;
            }
            set
            {
                PrimaryPicture = value;
                Notify("Logo");
            }
        }

        /// <summary>
        /// Kept in the base class's CountryCode; only this class can set it.
        /// </summary>
        public string CountryCode
        {
            get
            {
                return base.CountryCode;
            }
            private set
            {
                base.CountryCode = value;
            }
        }

        public double Rating { get; private set; }

        public string URL { get; private set; }

        /// <summary>
        /// The description text is kept in the base Lyrics property.
        /// </summary>
        public string Description
        {
            get
            {
                return Lyrics;
            }
            private set
            {
                Lyrics = value;
            }
        }

        public string LogoURL { get; private set; }

        public eChannelSource ChannelSource { get; private set; }
         
        public bool NeedsScroll { get; private set; }

        /// <summary>
        /// The offsets and sizes are stored as passed, with no range checks.
        /// </summary>
        public int XOffset { get; private set; }
        public int YOffset { get; private set; }
        public int XVideoSize { get; private set; }
        public int YVideoSize { get; private set; }
        public int XMinTotalSize { get; private set; }
        public int YMinTotalSize { get; private set; }

        #endregion

        #region methods

        #endregion
        /// <summary>
        /// IsPlaying - overwrite baseclass
        /// </summary>
        public override bool IsPlaying
        {
            get
            {
                return base.IsPlaying;
            }
            set
            {
                // Only a real change calls SetPlayTime, so setting true twice neither restarts the
                // timer nor sends a second play report.
                if (base.IsPlaying != value)
                {
                    base.IsPlaying = value;
                    SetPlayTime(value);
                }
            }
        }

        /// <summary>
        /// logs play time for stations
        /// </summary>
        /// <param name="bNewPlayState"></param>
        private void SetPlayTime(bool bNewPlayState)
        {
            // On play, the start time is recorded and a play operation is reported with 0 seconds.
            if (bNewPlayState)
            {
                this.timeStart = DateTime.Now;
                UserDataEvents.MusicTelevisionStationOp(UserDataEvents.mtvStationOperations.play, URL, Name, 0);
            }
            else
            {
                // A stop with no recorded start, such as a stop without a prior play, reports 0
                // seconds.
                if (!timeStart.HasValue)
                    UserDataEvents.MusicTelevisionStationOp(UserDataEvents.mtvStationOperations.stop, URL, Name, 0);
                else
                {
                    // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
                    // number. For example, 150.6 seconds is reported as 151.
                    TimeSpan elapsed = DateTime.Now - timeStart.Value;
                    UserDataEvents.MusicTelevisionStationOp(UserDataEvents.mtvStationOperations.stop, URL, Name, Convert.ToInt32(elapsed.TotalSeconds));
                }
                // Cleared so that a later stop without a new play reports 0 seconds.
                this.timeStart = null;
            }
        }

        /// <summary>
        /// Null until the first play and again after every stop.
        /// </summary>
        private DateTime? timeStart = null;
        #endregion
    }

}
