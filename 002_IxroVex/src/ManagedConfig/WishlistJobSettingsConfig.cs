/*
 * Holds the user settings for a wishlist job as typed properties over string keys in the shared
 * BelsaTra configuration store. The settings cover output format, version limits, radio and
 * website recording options, title matching, source combining and auto-stop limits. Each object
 * runs in one of two modes fixed at construction. In online mode every property get reads the
 * store and every set writes it straight through; otherwise the constructor snapshots all keys
 * into private fields, and changes stay local until SaveToConfig pushes them back.
 * RegisterConfigValues pairs each key with an initial value and records the key sections that
 * IsKeyMine later matches incoming key names against.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BelsaTra.BaseServicesNet;

namespace ManagedConfig
{
    /// <summary>
    /// Every setting follows the same pattern: a public key constant, a private backing field, a
    /// property, one line each in LoadFromConfig, SaveToConfig and ResetToDefaults, and a Register
    /// plus AddMyKey pair. A setting added without all of these is silently missed by loading,
    /// saving, resetting or IsKeyMine.
    /// </summary>
    public class WishlistJobSettingsConfig
    {
        /// <summary>
        /// Store handle captured once in the constructor from Config.Instance. All property reads
        /// and writes, LoadFromConfig and SaveToConfig go through it, whereas RegisterConfigValues
        /// calls Config.Instance directly.
        /// </summary>
        private BelsaTra.BaseServicesNet.IConfig config;
        /// <summary>
        /// Decides read-through and write-through behaviour for the object's lifetime. The
        /// constructor replaces the initializer with its argument, and because the field is
        /// readonly the mode cannot switch afterwards.
        /// </summary>
        private readonly bool onlineMode = false;

        /// <summary>
        /// Full key names in the store, all beginning with the same prefix text. Changing a string
        /// here points the setting at a different stored entry, and values saved under the old name
        /// are no longer read.
        /// </summary>
        public const string key_FormatAudioOrVideo = "USER.WishlistJobSettings.FormatAudioOrVideo";
        public const string key_MaximumNumberOfVersionsPerSong = "USER.WishlistJobSettings.MaximumNumberOfVersionsPerSong";
        public const string key_CountInExistingVersionsFromMusicCollection = "USER.WishlistJobSettings.CountInExistingVersionsFromMusicCollection";
        public const string key_ArtistWishesSelection = "USER.WishlistJobSettings.ArtistWishesSelection";
        public const string key_IsMaximumTotalNumberOfFilesPerArtistLimited = "USER.WishlistJobSettings.IsMaximumTotalNumberOfFilesPerArtistLimited";
        public const string key_MaximumTotalNumberOfFilesPerArtist = "USER.WishlistJobSettings.MaximumTotalNumberOfFilesPerArtist";

        public const string key_EnableRecordFromRadioStations = "USER.WishlistJobSettings.EnableRecordFromRadioStations";
        public const string key_UseMP3RadioStations = "USER.WishlistJobSettings.UseMP3RadioStations";
        public const string key_MinimumBitrateMP3 = "USER.WishlistJobSettings.MinimumBitrateMP3";
        public const string key_UseAACRadioStations = "USER.WishlistJobSettings.UseAACRadioStations";
        public const string key_MinimumBitrateAAC = "USER.WishlistJobSettings.MinimumBitrateAAC";
        public const string key_UseWMARadioStations = "USER.WishlistJobSettings.UseWMARadioStations";
        public const string key_MinimumBitrateWMA = "USER.WishlistJobSettings.MinimumBitrateWMA";
        public const string key_RecordOnlyStationsThatProvideCompleteSongs = "USER.WishlistJobSettings.RecordOnlyStationsThatProvideCompleteSongs";

        public const string key_EnableRecordAudioFromMusicWebsites = "USER.WishlistJobSettings.EnableRecordAudioFromMusicWebsites";
        public const string key_RecordWebsitesAudioTracks = "USER.WishlistJobSettings.RecordWebsitesAudioTracks";
        public const string key_RecordWebsitesAudioFromVideoTracks = "USER.WishlistJobSettings.RecordWebsitesAudioFromVideoTracks";

        public const string key_SongTitleMatchingScheme = "USER.WishlistJobSettings.SongTitleMatchingScheme";
        public const string key_CombineSourcesMethod = "USER.WishlistJobSettings.CombineSourcesMethod";
        public const string key_RemoveFulfilledTracksAndAlbumsFromWishlist = "USER.WishlistJobSettings.RemoveFulfilledTracksAndAlbumsFromWishlist";

        public const string key_MaximumNumberOfWishesToFulfillInParallel = "USER.WishlistJobSettings.MaximumNumberOfWishesToFulfillInParallel";
        public const string key_IsAutostopWishlistFulfillingEnabled = "USER.WishlistJobSettings.IsAutostopWishlistFulfillingEnabled";
        public const string key_AutostopLimitType = "USER.WishlistJobSettings.AutostopLimitType";
        public const string key_AutoStopLimitFilesCount = "USER.WishlistJobSettings.AutoStopLimitFilesCount";
        public const string key_AutoStopLimitDurationMinutes = "USER.WishlistJobSettings.AutoStopLimitDurationMinutes";
        public const string key_AutoStopLimitEndTime = "USER.WishlistJobSettings.AutoStopLimitEndTime";
        public const string key_AutoStopLimitDataAmountMB = "USER.WishlistJobSettings.AutoStopLimitDataAmountMB";
        
        /// <summary>
        /// Backing fields. In offline mode they are the only copy the properties see until
        /// SaveToConfig. In online mode each getter overwrites its field with the stored value
        /// before returning it, so a field holds whatever was last read or set through that
        /// property.
        /// </summary>
        private bool value_FormatAudioOrVideo;
        private int value_MaximumNumberOfVersionsPerSong;
        private bool value_CountInExistingVersionsFromMusicCollection;
        private eArtistWishesSelectionType value_ArtistWishesSelection;
        private bool value_IsMaximumTotalNumberOfFilesPerArtistLimited;
        private int value_MaximumTotalNumberOfFilesPerArtist;

        private bool value_EnableRecordFromRadioStations;
        private bool value_UseMP3RadioStations;
        private int value_MinimumBitrateMP3;
        private bool value_UseAACRadioStations;
        private int value_MinimumBitrateAAC;
        private bool value_UseWMARadioStations;
        private int value_MinimumBitrateWMA;
        private bool value_RecordOnlyStationsThatProvideCompleteSongs;

        private bool value_EnableRecordAudioFromMusicWebsites;
        private bool value_RecordWebsitesAudioTracks;
        private bool value_RecordWebsitesAudioFromVideoTracks;

        private eSongTitleMatchingSchemeType value_SongTitleMatchingScheme;
        private eWishlistCombineSourcesMethodType value_CombineSourcesMethod;
        private bool value_RemoveFulfilledTracksAndAlbumsFromWishlist;

        private int value_MaximumNumberOfWishesToFulfillInParallel;
        private bool value_IsAutostopWishlistFulfillingEnabled;
        private eAutostopLimitType value_AutostopLimitType;
        private int value_AutoStopLimitFilesCount;
        private int value_AutoStopLimitDurationMinutes;
        private string value_AutoStopLimitEndTime;
        private int value_AutoStopLimitDataAmountMB;

        /// <summary>
        /// The enums are stored as their int values, so the member order here is part of the stored
        /// format: completeOfficialDiscography is 1 and wellKnownTracks is 3. Inserting or
        /// reordering members changes which member an already stored number maps to.
        /// </summary>
        public enum eArtistWishesSelectionType { topHitsOnly, completeOfficialDiscography, loadEverything, wellKnownTracks }
        /// <summary>
        /// matchSimilar, the registered and reset value for SongTitleMatchingScheme, is stored as
        /// 1.
        /// </summary>
        public enum eSongTitleMatchingSchemeType { onlyExactMatch, matchSimilar, allVersions }
        /// <summary>
        /// preferMusicWebsites is 0, the value registered for CombineSourcesMethod and restored by
        /// ResetToDefaults.
        /// </summary>
        public enum eWishlistCombineSourcesMethodType { preferMusicWebsites, preferRadioAndAllowOverwrite, balanced }
        /// <summary>
        /// filesCount is 0. That is why the literal 0 registered for AutostopLimitType and the
        /// filesCount assigned in ResetToDefaults agree.
        /// </summary>
        public enum eAutostopLimitType { filesCount, duration, endTime, dataAmount }

        /// <summary>
        /// Set by the static constructor, which runs before Instance can be read, so the getter
        /// returns the same object for the whole process.
        /// </summary>
        private static WishlistJobSettingsConfig instance = null;

        /// <summary>
        /// Uppercased section names, filled only by AddMyKey during RegisterConfigValues. The set
        /// stays empty until that method has run on this object. The HashSet keeps each section
        /// once, however many keys share it.
        /// </summary>
        private HashSet<string> mySections = new HashSet<string>();

        /// <summary>
        /// Returns the shared online-mode object. Objects built with the public constructor are
        /// independent of it and are offline unless told otherwise.
        /// </summary>
        public static WishlistJobSettingsConfig Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Passes onlineMode true, so the shared object skips LoadFromConfig and every property
        /// goes to the store on each access.
        /// </summary>
        static WishlistJobSettingsConfig()
        {
            instance = new WishlistJobSettingsConfig(onlineMode: true);
        }

        /// <summary>
        /// The default false gives an offline snapshot. config is assigned before LoadFromConfig
        /// because that method reads through it. The loaded values are whatever the store holds at
        /// this moment, and later changes in the store are not seen by this object.
        /// </summary>
        public WishlistJobSettingsConfig(bool onlineMode = false)
        {
            config = BelsaTra.BaseServicesNet.Config.Instance;
            this.onlineMode = onlineMode;
            if (!onlineMode)
                LoadFromConfig();
        }

        /// <summary>
        /// Pairs every key with its initial value and records its section via AddMyKey; this is the
        /// only method that fills mySections. The values match ResetToDefaults one for one, for
        /// example 3 versions per song, 50 files per artist, 128 for each bitrate and 10 wishes in
        /// parallel. Changing one list without the other makes a reset disagree with a fresh
        /// registration. Enum settings are registered as ints, using the same casts the properties
        /// use.
        /// </summary>
        public void RegisterConfigValues()
        {
            // Each Register is immediately followed by AddMyKey for the same key, so a key
            // registered here is also one IsKeyMine can recognise.
            Config.Instance.Register(key_FormatAudioOrVideo, true);
            AddMyKey(key_FormatAudioOrVideo);
            Config.Instance.Register(key_MaximumNumberOfVersionsPerSong, 3);
            AddMyKey(key_MaximumNumberOfVersionsPerSong);
            Config.Instance.Register(key_CountInExistingVersionsFromMusicCollection, true);
            AddMyKey(key_CountInExistingVersionsFromMusicCollection);
            // Registered as (int)completeOfficialDiscography, that is 1, which the
            // ArtistWishesSelection getter casts back to the same member.
            Config.Instance.Register(key_ArtistWishesSelection, (int)eArtistWishesSelectionType.completeOfficialDiscography);
            AddMyKey(key_ArtistWishesSelection);
            Config.Instance.Register(key_IsMaximumTotalNumberOfFilesPerArtistLimited, true);
            AddMyKey(key_IsMaximumTotalNumberOfFilesPerArtistLimited);
            Config.Instance.Register(key_MaximumTotalNumberOfFilesPerArtist, 50);
            AddMyKey(key_MaximumTotalNumberOfFilesPerArtist);

            Config.Instance.Register(key_EnableRecordFromRadioStations, true);
            AddMyKey(key_EnableRecordFromRadioStations);
            Config.Instance.Register(key_UseMP3RadioStations, true);
            AddMyKey(key_UseMP3RadioStations);
            Config.Instance.Register(key_MinimumBitrateMP3, 128);
            AddMyKey(key_MinimumBitrateMP3);
            Config.Instance.Register(key_UseAACRadioStations, true);
            AddMyKey(key_UseAACRadioStations);
            Config.Instance.Register(key_MinimumBitrateAAC, 128);
            AddMyKey(key_MinimumBitrateAAC);
            Config.Instance.Register(key_UseWMARadioStations, true);
            AddMyKey(key_UseWMARadioStations);
            Config.Instance.Register(key_MinimumBitrateWMA, 128);
            AddMyKey(key_MinimumBitrateWMA);
            Config.Instance.Register(key_RecordOnlyStationsThatProvideCompleteSongs, false);
            AddMyKey(key_RecordOnlyStationsThatProvideCompleteSongs);

            Config.Instance.Register(key_EnableRecordAudioFromMusicWebsites, true);
            AddMyKey(key_EnableRecordAudioFromMusicWebsites);
            Config.Instance.Register(key_RecordWebsitesAudioTracks, true);
            AddMyKey(key_RecordWebsitesAudioTracks);
            Config.Instance.Register(key_RecordWebsitesAudioFromVideoTracks, true);
            AddMyKey(key_RecordWebsitesAudioFromVideoTracks);

            Config.Instance.Register(key_SongTitleMatchingScheme, (int)eSongTitleMatchingSchemeType.matchSimilar);
            AddMyKey(key_SongTitleMatchingScheme);
            Config.Instance.Register(key_CombineSourcesMethod, (int)eWishlistCombineSourcesMethodType.preferMusicWebsites);
            AddMyKey(key_CombineSourcesMethod);
            Config.Instance.Register(key_RemoveFulfilledTracksAndAlbumsFromWishlist, false);
            AddMyKey(key_RemoveFulfilledTracksAndAlbumsFromWishlist);

            Config.Instance.Register(key_MaximumNumberOfWishesToFulfillInParallel, 10);
            AddMyKey(key_MaximumNumberOfWishesToFulfillInParallel);
            Config.Instance.Register(key_IsAutostopWishlistFulfillingEnabled, true);
            AddMyKey(key_IsAutostopWishlistFulfillingEnabled);
            // The plain 0 here is eAutostopLimitType.filesCount, stored as an int like the other
            // enum settings.
            Config.Instance.Register(key_AutostopLimitType, 0);
            AddMyKey(key_AutostopLimitType);
            Config.Instance.Register(key_AutoStopLimitFilesCount, 10);
            AddMyKey(key_AutoStopLimitFilesCount);
            Config.Instance.Register(key_AutoStopLimitDurationMinutes, 60);
            AddMyKey(key_AutoStopLimitDurationMinutes);
            // The end time is kept as a string. Nothing in this class parses or validates it.
            Config.Instance.Register(key_AutoStopLimitEndTime, "");
            AddMyKey(key_AutoStopLimitEndTime);
            Config.Instance.Register(key_AutoStopLimitDataAmountMB, 10);
            AddMyKey(key_AutoStopLimitDataAmountMB);
        }

        /// <summary>
        /// Template for all properties. In online mode the getter refreshes the field from the
        /// store, here with Is, and the setter updates the field and then writes the same value
        /// through. In offline mode both accessors touch only the field, so reads return what was
        /// loaded or last set.
        /// </summary>
        public bool FormatAudioOrVideo
        {
            get
            {
                if (onlineMode)
                    value_FormatAudioOrVideo = config.Is(key_FormatAudioOrVideo);
                return value_FormatAudioOrVideo;
            }
            set
            {
                value_FormatAudioOrVideo = value;
                // The field is assigned first, so in online mode field and store agree after a
                // set. In offline mode nothing reaches the store until SaveToConfig.
                if (onlineMode)
                    config.Set(key_FormatAudioOrVideo, value_FormatAudioOrVideo);
            }
        }

        /// <summary>
        /// Read with GetInt, initially 3. No range check is applied here, so zero or negative
        /// values are stored and returned as given.
        /// </summary>
        public int MaximumNumberOfVersionsPerSong
        {
            get
            {
                if (onlineMode)
                    value_MaximumNumberOfVersionsPerSong = config.GetInt(key_MaximumNumberOfVersionsPerSong);
                return value_MaximumNumberOfVersionsPerSong;
            }
            set
            {
                value_MaximumNumberOfVersionsPerSong = value;
                if (onlineMode)
                    config.Set(key_MaximumNumberOfVersionsPerSong, value_MaximumNumberOfVersionsPerSong);
            }
        }

        /// <summary>
        /// Boolean read with Is, initially true.
        /// </summary>
        public bool CountInExistingVersionsFromMusicCollection
        {
            get
            {
                if (onlineMode)
                    value_CountInExistingVersionsFromMusicCollection = config.Is(key_CountInExistingVersionsFromMusicCollection);
                return value_CountInExistingVersionsFromMusicCollection;
            }
            set
            {
                value_CountInExistingVersionsFromMusicCollection = value;
                if (onlineMode)
                    config.Set(key_CountInExistingVersionsFromMusicCollection, value_CountInExistingVersionsFromMusicCollection);
            }
        }

        /// <summary>
        /// The stored value is an int cast back to the enum.
        /// </summary>
        public eArtistWishesSelectionType ArtistWishesSelection
        {
            get
            {
                // The GetInt result is cast straight to the enum without validation. A stored 7
                // would come back as an eArtistWishesSelectionType with no named member, so code
                // switching on this value needs a default branch.
                if (onlineMode)
                    value_ArtistWishesSelection = (eArtistWishesSelectionType)config.GetInt(key_ArtistWishesSelection);
                return value_ArtistWishesSelection;
            }
            set
            {
                value_ArtistWishesSelection = value;
                // Written as an int, so the stored form matches what RegisterConfigValues and
                // SaveToConfig write.
                if (onlineMode)
                    config.Set(key_ArtistWishesSelection, (int)value_ArtistWishesSelection);
            }
        }

        /// <summary>
        /// Flag paired with MaximumTotalNumberOfFilesPerArtist. The two are stored independently,
        /// and nothing in this class ties the limit to the flag.
        /// </summary>
        public bool IsMaximumTotalNumberOfFilesPerArtistLimited
        {
            get
            {
                if (onlineMode)
                    value_IsMaximumTotalNumberOfFilesPerArtistLimited = config.Is(key_IsMaximumTotalNumberOfFilesPerArtistLimited);
                return value_IsMaximumTotalNumberOfFilesPerArtistLimited;
            }
            set
            {
                value_IsMaximumTotalNumberOfFilesPerArtistLimited = value;
                if (onlineMode)
                    config.Set(key_IsMaximumTotalNumberOfFilesPerArtistLimited, value_IsMaximumTotalNumberOfFilesPerArtistLimited);
            }
        }

        /// <summary>
        /// Per-artist file count, initially 50. It is stored and returned even when
        /// IsMaximumTotalNumberOfFilesPerArtistLimited is false.
        /// </summary>
        public int MaximumTotalNumberOfFilesPerArtist
        {
            get
            {
                if (onlineMode)
                    value_MaximumTotalNumberOfFilesPerArtist = config.GetInt(key_MaximumTotalNumberOfFilesPerArtist);
                return value_MaximumTotalNumberOfFilesPerArtist;
            }
            set
            {
                value_MaximumTotalNumberOfFilesPerArtist = value;
                if (onlineMode)
                    config.Set(key_MaximumTotalNumberOfFilesPerArtist, value_MaximumTotalNumberOfFilesPerArtist);
            }
        }
        
        /// <summary>
        /// Master flag for radio recording. The per-format flags and bitrates below keep their own
        /// values whether this flag is on or off.
        /// </summary>
        public bool EnableRecordFromRadioStations
        {
            get
            {
                if (onlineMode)
                    value_EnableRecordFromRadioStations = config.Is(key_EnableRecordFromRadioStations);
                return value_EnableRecordFromRadioStations;
            }
            set
            {
                value_EnableRecordFromRadioStations = value;
                if (onlineMode)
                    config.Set(key_EnableRecordFromRadioStations, value_EnableRecordFromRadioStations);
            }
        }

        public bool UseMP3RadioStations
        {
            get
            {
                if (onlineMode)
                    value_UseMP3RadioStations = config.Is(key_UseMP3RadioStations);
                return value_UseMP3RadioStations;
            }
            set
            {
                value_UseMP3RadioStations = value;
                if (onlineMode)
                    config.Set(key_UseMP3RadioStations, value_UseMP3RadioStations);
            }
        }

        /// <summary>
        /// Initially 128. MP3, AAC and WMA each have their own use flag and minimum bitrate in this
        /// same pattern, so another format would need its own key, field, property and entries in
        /// the four method lists.
        /// </summary>
        public int MinimumBitrateMP3
        {
            get
            {
                if (onlineMode)
                    value_MinimumBitrateMP3 = config.GetInt(key_MinimumBitrateMP3);
                return value_MinimumBitrateMP3;
            }
            set
            {
                value_MinimumBitrateMP3 = value;
                if (onlineMode)
                    config.Set(key_MinimumBitrateMP3, value_MinimumBitrateMP3);
            }
        }
        
        public bool UseAACRadioStations
        {
            get
            {
                if (onlineMode)
                    value_UseAACRadioStations = config.Is(key_UseAACRadioStations);
                return value_UseAACRadioStations;
            }
            set
            {
                value_UseAACRadioStations = value;
                if (onlineMode)
                    config.Set(key_UseAACRadioStations, value_UseAACRadioStations);
            }
        }
        
        /// <summary>
        /// Same pattern as MinimumBitrateMP3, under its own key and with the same initial 128.
        /// </summary>
        public int MinimumBitrateAAC
        {
            get
            {
                if (onlineMode)
                    value_MinimumBitrateAAC = config.GetInt(key_MinimumBitrateAAC);
                return value_MinimumBitrateAAC;
            }
            set
            {
                value_MinimumBitrateAAC = value;
                if (onlineMode)
                    config.Set(key_MinimumBitrateAAC, value_MinimumBitrateAAC);
            }
        }
        
        public bool UseWMARadioStations
        {
            get
            {
                if (onlineMode)
                    value_UseWMARadioStations = config.Is(key_UseWMARadioStations);
                return value_UseWMARadioStations;
            }
            set
            {
                value_UseWMARadioStations = value;
                if (onlineMode)
                    config.Set(key_UseWMARadioStations, value_UseWMARadioStations);
            }
        }
        
        /// <summary>
        /// Same pattern again; all three bitrates share the initial 128 but are stored and changed
        /// separately.
        /// </summary>
        public int MinimumBitrateWMA
        {
            get
            {
                if (onlineMode)
                    value_MinimumBitrateWMA = config.GetInt(key_MinimumBitrateWMA);
                return value_MinimumBitrateWMA;
            }
            set
            {
                value_MinimumBitrateWMA = value;
                if (onlineMode)
                    config.Set(key_MinimumBitrateWMA, value_MinimumBitrateWMA);
            }
        }

        /// <summary>
        /// Initially false, the only radio flag that starts disabled.
        /// </summary>
        public bool RecordOnlyStationsThatProvideCompleteSongs
        {
            get
            {
                if (onlineMode)
                    value_RecordOnlyStationsThatProvideCompleteSongs = config.Is(key_RecordOnlyStationsThatProvideCompleteSongs);
                return value_RecordOnlyStationsThatProvideCompleteSongs;
            }
            set
            {
                value_RecordOnlyStationsThatProvideCompleteSongs = value;
                if (onlineMode)
                    config.Set(key_RecordOnlyStationsThatProvideCompleteSongs, value_RecordOnlyStationsThatProvideCompleteSongs);
            }
        }

        /// <summary>
        /// Master flag for website recording, paired with the two track-kind flags below. All three
        /// start true.
        /// </summary>
        public bool EnableRecordAudioFromMusicWebsites
        {
            get
            {
                if (onlineMode)
                    value_EnableRecordAudioFromMusicWebsites = config.Is(key_EnableRecordAudioFromMusicWebsites);
                return value_EnableRecordAudioFromMusicWebsites;
            }
            set
            {
                value_EnableRecordAudioFromMusicWebsites = value;
                if (onlineMode)
                    config.Set(key_EnableRecordAudioFromMusicWebsites, value_EnableRecordAudioFromMusicWebsites);
            }
        }
        
        public bool RecordWebsitesAudioTracks
        {
            get
            {
                if (onlineMode)
                    value_RecordWebsitesAudioTracks = config.Is(key_RecordWebsitesAudioTracks);
                return value_RecordWebsitesAudioTracks;
            }
            set
            {
                value_RecordWebsitesAudioTracks = value;
                if (onlineMode)
                    config.Set(key_RecordWebsitesAudioTracks, value_RecordWebsitesAudioTracks);
            }
        }
        
        /// <summary>
        /// Kept separately from RecordWebsitesAudioTracks, so either kind can be switched off
        /// alone.
        /// </summary>
        public bool RecordWebsitesAudioFromVideoTracks
        {
            get
            {
                if (onlineMode)
                    value_RecordWebsitesAudioFromVideoTracks = config.Is(key_RecordWebsitesAudioFromVideoTracks);
                return value_RecordWebsitesAudioFromVideoTracks;
            }
            set
            {
                value_RecordWebsitesAudioFromVideoTracks = value;
                if (onlineMode)
                    config.Set(key_RecordWebsitesAudioFromVideoTracks, value_RecordWebsitesAudioFromVideoTracks);
            }
        }

        /// <summary>
        /// Same unvalidated int-to-enum cast as ArtistWishesSelection; the space after the cast
        /// changes nothing.
        /// </summary>
        public eSongTitleMatchingSchemeType SongTitleMatchingScheme
        {
            get
            {
                if (onlineMode)
                    value_SongTitleMatchingScheme = (eSongTitleMatchingSchemeType) config.GetInt(key_SongTitleMatchingScheme);
                return value_SongTitleMatchingScheme;
            }
            set
            {
                value_SongTitleMatchingScheme = value;
                if (onlineMode)
                    config.Set(key_SongTitleMatchingScheme, (int)value_SongTitleMatchingScheme);
            }
        }

        /// <summary>
        /// Stored as an int. 0 maps to preferMusicWebsites, which is also the registered value.
        /// </summary>
        public eWishlistCombineSourcesMethodType CombineSourcesMethod
        {
            get
            {
                if (onlineMode)
                    value_CombineSourcesMethod = (eWishlistCombineSourcesMethodType)config.GetInt(key_CombineSourcesMethod);
                return value_CombineSourcesMethod;
            }
            set
            {
                value_CombineSourcesMethod = value;
                if (onlineMode)
                    config.Set(key_CombineSourcesMethod, (int)value_CombineSourcesMethod);
            }
        }

        /// <summary>
        /// Initially false, unlike most other flags here.
        /// </summary>
        public bool RemoveFulfilledTracksAndAlbumsFromWishlist
        {
            get
            {
                if (onlineMode)
                    value_RemoveFulfilledTracksAndAlbumsFromWishlist = config.Is(key_RemoveFulfilledTracksAndAlbumsFromWishlist);
                return value_RemoveFulfilledTracksAndAlbumsFromWishlist;
            }
            set
            {
                value_RemoveFulfilledTracksAndAlbumsFromWishlist = value;
                if (onlineMode)
                    config.Set(key_RemoveFulfilledTracksAndAlbumsFromWishlist, value_RemoveFulfilledTracksAndAlbumsFromWishlist);
            }
        }

                
        /// <summary>
        /// Initially 10. No lower or upper bound is applied in this class.
        /// </summary>
        public int MaximumNumberOfWishesToFulfillInParallel
        {
            get
            {
                if (onlineMode)
                    value_MaximumNumberOfWishesToFulfillInParallel = config.GetInt(key_MaximumNumberOfWishesToFulfillInParallel);
                return value_MaximumNumberOfWishesToFulfillInParallel;
            }
            set
            {
                value_MaximumNumberOfWishesToFulfillInParallel = value;
                if (onlineMode)
                    config.Set(key_MaximumNumberOfWishesToFulfillInParallel, value_MaximumNumberOfWishesToFulfillInParallel);
            }
        }

        /// <summary>
        /// Flag for auto-stopping. All four limit values below are kept regardless of which limit
        /// type is active or whether this flag is set.
        /// </summary>
        public bool IsAutostopWishlistFulfillingEnabled
        {
            get
            {
                if (onlineMode)
                    value_IsAutostopWishlistFulfillingEnabled = config.Is(key_IsAutostopWishlistFulfillingEnabled);
                return value_IsAutostopWishlistFulfillingEnabled;
            }
            set
            {
                value_IsAutostopWishlistFulfillingEnabled = value;
                if (onlineMode)
                    config.Set(key_IsAutostopWishlistFulfillingEnabled, value_IsAutostopWishlistFulfillingEnabled);
            }
        }

        /// <summary>
        /// Its four members line up by name with the four AutoStop limit properties below. Through
        /// the int cast, filesCount is 0, duration 1, endTime 2 and dataAmount 3.
        /// </summary>
        public eAutostopLimitType AutostopLimitType
        {
            get
            {
                if (onlineMode)
                    value_AutostopLimitType = (eAutostopLimitType)config.GetInt(key_AutostopLimitType);
                return value_AutostopLimitType;
            }
            set
            {
                value_AutostopLimitType = value;
                if (onlineMode)
                    config.Set(key_AutostopLimitType, (int)value_AutostopLimitType);
            }
        }

        /// <summary>
        /// Initially 10.
        /// </summary>
        public int AutoStopLimitFilesCount
        {
            get
            {
                if (onlineMode)
                    value_AutoStopLimitFilesCount = config.GetInt(key_AutoStopLimitFilesCount);
                return value_AutoStopLimitFilesCount;
            }
            set
            {
                value_AutoStopLimitFilesCount = value;
                if (onlineMode)
                    config.Set(key_AutoStopLimitFilesCount, value_AutoStopLimitFilesCount);
            }
        }
        
        /// <summary>
        /// Initially 60, in minutes by its name.
        /// </summary>
        public int AutoStopLimitDurationMinutes
        {
            get
            {
                if (onlineMode)
                    value_AutoStopLimitDurationMinutes = config.GetInt(key_AutoStopLimitDurationMinutes);
                return value_AutoStopLimitDurationMinutes;
            }
            set
            {
                value_AutoStopLimitDurationMinutes = value;
                if (onlineMode)
                    config.Set(key_AutoStopLimitDurationMinutes, value_AutoStopLimitDurationMinutes);
            }
        }
        
        /// <summary>
        /// The only setting read with GetString. Its value is returned unchanged.
        /// </summary>
        public string AutoStopLimitEndTime
        {
            get
            {
                if (onlineMode)
                    value_AutoStopLimitEndTime = config.GetString(key_AutoStopLimitEndTime);
                return value_AutoStopLimitEndTime;
            }
            set
            {
                value_AutoStopLimitEndTime = value;
                if (onlineMode)
                    config.Set(key_AutoStopLimitEndTime, value_AutoStopLimitEndTime);
            }
        }
        
        /// <summary>
        /// Initially 10, in megabytes by its name.
        /// </summary>
        public int AutoStopLimitDataAmountMB
        {
            get
            {
                if (onlineMode)
                    value_AutoStopLimitDataAmountMB = config.GetInt(key_AutoStopLimitDataAmountMB);
                return value_AutoStopLimitDataAmountMB;
            }
            set
            {
                value_AutoStopLimitDataAmountMB = value;
                if (onlineMode)
                    config.Set(key_AutoStopLimitDataAmountMB, value_AutoStopLimitDataAmountMB);
            }
        }

        /// <summary>
        /// Copies every stored value into the backing fields, using the same Is, GetInt or
        /// GetString call and enum cast as the matching getter. It is called only by the
        /// constructor in offline mode. A key added to the class but left out here keeps its
        /// field's default (false, 0 or null) in offline objects.
        /// </summary>
        private void LoadFromConfig()
        {
            value_FormatAudioOrVideo = config.Is(key_FormatAudioOrVideo);
            value_MaximumNumberOfVersionsPerSong = config.GetInt(key_MaximumNumberOfVersionsPerSong);
            value_CountInExistingVersionsFromMusicCollection = config.Is(key_CountInExistingVersionsFromMusicCollection);
            // The cast needs no check to compile, so an out-of-range stored number is loaded as
            // is.
            value_ArtistWishesSelection = (eArtistWishesSelectionType)config.GetInt(key_ArtistWishesSelection);
            value_IsMaximumTotalNumberOfFilesPerArtistLimited = config.Is(key_IsMaximumTotalNumberOfFilesPerArtistLimited);
            value_MaximumTotalNumberOfFilesPerArtist = config.GetInt(key_MaximumTotalNumberOfFilesPerArtist);

            value_EnableRecordFromRadioStations = config.Is(key_EnableRecordFromRadioStations);
            value_UseMP3RadioStations = config.Is(key_UseMP3RadioStations);
            value_MinimumBitrateMP3 = config.GetInt(key_MinimumBitrateMP3);
            value_UseAACRadioStations = config.Is(key_UseAACRadioStations);
            value_MinimumBitrateAAC = config.GetInt(key_MinimumBitrateAAC);
            value_UseWMARadioStations = config.Is(key_UseWMARadioStations);
            value_MinimumBitrateWMA = config.GetInt(key_MinimumBitrateWMA);
            value_RecordOnlyStationsThatProvideCompleteSongs = config.Is(key_RecordOnlyStationsThatProvideCompleteSongs);

            value_EnableRecordAudioFromMusicWebsites = config.Is(key_EnableRecordAudioFromMusicWebsites);
            value_RecordWebsitesAudioTracks = config.Is(key_RecordWebsitesAudioTracks);
            value_RecordWebsitesAudioFromVideoTracks = config.Is(key_RecordWebsitesAudioFromVideoTracks);

            value_SongTitleMatchingScheme = (eSongTitleMatchingSchemeType)config.GetInt(key_SongTitleMatchingScheme);
            value_CombineSourcesMethod = (eWishlistCombineSourcesMethodType)config.GetInt(key_CombineSourcesMethod);
            value_RemoveFulfilledTracksAndAlbumsFromWishlist = config.Is(key_RemoveFulfilledTracksAndAlbumsFromWishlist);

            value_MaximumNumberOfWishesToFulfillInParallel = config.GetInt(key_MaximumNumberOfWishesToFulfillInParallel);
            value_IsAutostopWishlistFulfillingEnabled = config.Is(key_IsAutostopWishlistFulfillingEnabled);
            value_AutostopLimitType = (eAutostopLimitType)config.GetInt(key_AutostopLimitType);
            value_AutoStopLimitFilesCount = config.GetInt(key_AutoStopLimitFilesCount);
            value_AutoStopLimitDurationMinutes = config.GetInt(key_AutoStopLimitDurationMinutes);
            value_AutoStopLimitEndTime = config.GetString(key_AutoStopLimitEndTime);
            value_AutoStopLimitDataAmountMB = config.GetInt(key_AutoStopLimitDataAmountMB);
        }

        /// <summary>
        /// Writes every backing field back to the store, mirroring LoadFromConfig key for key, with
        /// enums written as ints. On an online object the setters have already written through. A
        /// call here then writes each field as last read or set through its property, which for a
        /// property not touched since the store changed is the earlier value.
        /// </summary>
        public void SaveToConfig()
        {
            // Uses the field, not the property, so no store read happens before each write.
            config.Set(key_FormatAudioOrVideo, value_FormatAudioOrVideo);
            config.Set(key_MaximumNumberOfVersionsPerSong, value_MaximumNumberOfVersionsPerSong);
            config.Set(key_CountInExistingVersionsFromMusicCollection, value_CountInExistingVersionsFromMusicCollection);
            config.Set(key_ArtistWishesSelection, (int)value_ArtistWishesSelection);
            config.Set(key_IsMaximumTotalNumberOfFilesPerArtistLimited, value_IsMaximumTotalNumberOfFilesPerArtistLimited);
            config.Set(key_MaximumTotalNumberOfFilesPerArtist, value_MaximumTotalNumberOfFilesPerArtist);

            config.Set(key_EnableRecordFromRadioStations, value_EnableRecordFromRadioStations);
            config.Set(key_UseMP3RadioStations, value_UseMP3RadioStations);
            config.Set(key_MinimumBitrateMP3, value_MinimumBitrateMP3);
            config.Set(key_UseAACRadioStations, value_UseAACRadioStations);
            config.Set(key_MinimumBitrateAAC, value_MinimumBitrateAAC);
            config.Set(key_UseWMARadioStations, value_UseWMARadioStations);
            config.Set(key_MinimumBitrateWMA, value_MinimumBitrateWMA);
            config.Set(key_RecordOnlyStationsThatProvideCompleteSongs, value_RecordOnlyStationsThatProvideCompleteSongs);

            config.Set(key_EnableRecordAudioFromMusicWebsites, value_EnableRecordAudioFromMusicWebsites);
            config.Set(key_RecordWebsitesAudioTracks, value_RecordWebsitesAudioTracks);
            config.Set(key_RecordWebsitesAudioFromVideoTracks, value_RecordWebsitesAudioFromVideoTracks);

            config.Set(key_SongTitleMatchingScheme, (int)value_SongTitleMatchingScheme);
            config.Set(key_CombineSourcesMethod, (int)value_CombineSourcesMethod);
            config.Set(key_RemoveFulfilledTracksAndAlbumsFromWishlist, value_RemoveFulfilledTracksAndAlbumsFromWishlist);
            
            config.Set(key_MaximumNumberOfWishesToFulfillInParallel, value_MaximumNumberOfWishesToFulfillInParallel);
            config.Set(key_IsAutostopWishlistFulfillingEnabled, value_IsAutostopWishlistFulfillingEnabled);
            config.Set(key_AutostopLimitType, (int)value_AutostopLimitType);
            config.Set(key_AutoStopLimitFilesCount, value_AutoStopLimitFilesCount);
            config.Set(key_AutoStopLimitDurationMinutes, value_AutoStopLimitDurationMinutes);
            config.Set(key_AutoStopLimitEndTime, value_AutoStopLimitEndTime);
            config.Set(key_AutoStopLimitDataAmountMB, value_AutoStopLimitDataAmountMB);
        }

        /// <summary>
        /// Assigns through the properties rather than the fields. On an online object each default
        /// therefore goes straight to the store; on an offline object only the fields change until
        /// SaveToConfig. The values repeat those in RegisterConfigValues.
        /// </summary>
        public void ResetToDefaults()
        {
            this.FormatAudioOrVideo = true;
            this.MaximumNumberOfVersionsPerSong = 3;
            this.CountInExistingVersionsFromMusicCollection = true;
            this.ArtistWishesSelection = eArtistWishesSelectionType.completeOfficialDiscography;
            this.IsMaximumTotalNumberOfFilesPerArtistLimited = true;
            this.MaximumTotalNumberOfFilesPerArtist = 50;
            
            this.EnableRecordFromRadioStations = true;
            this.UseMP3RadioStations = true;
            this.MinimumBitrateMP3 = 128;
            this.UseAACRadioStations = true;
            this.MinimumBitrateAAC = 128;
            this.UseWMARadioStations = true;
            this.MinimumBitrateWMA = 128;
            this.RecordOnlyStationsThatProvideCompleteSongs = false;

            this.EnableRecordAudioFromMusicWebsites = true;
            this.RecordWebsitesAudioTracks = true;
            this.RecordWebsitesAudioFromVideoTracks = true;

            this.SongTitleMatchingScheme = eSongTitleMatchingSchemeType.matchSimilar;
            this.CombineSourcesMethod = eWishlistCombineSourcesMethodType.preferMusicWebsites;
            this.RemoveFulfilledTracksAndAlbumsFromWishlist = false;
            
            this.MaximumNumberOfWishesToFulfillInParallel = 10;
            this.IsAutostopWishlistFulfillingEnabled = true;
            // filesCount equals the 0 registered for this key.
            this.AutostopLimitType = eAutostopLimitType.filesCount;
            this.AutoStopLimitFilesCount = 10;
            this.AutoStopLimitDurationMinutes = 60;
            this.AutoStopLimitEndTime = "";
            this.AutoStopLimitDataAmountMB = 10;
        }

        /// <summary>
        /// Asks SplitKey for the key's section and name. When it reports success the section is
        /// uppercased and kept; when it fails the key adds nothing to mySections.
        /// </summary>
        private void AddMyKey(string key)
        {
            String section;
            String name;
            // Uppercasing here and in IsKeyMine makes the later comparison independent of letter
            // case.
            if (BelsaTra.BaseServicesNet.ConfigChangeEventArgs.SplitKey(key, out section, out name))
                mySections.Add(section.ToUpper());
        }

        /// <summary>
        /// Tells whether a key name falls under one of this object's recorded sections, ignoring
        /// letter case. It matches by prefix, so any key starting with a recorded section text
        /// counts, not only the registered keys. For example, with a recorded section S, both S
        /// followed by any name and S written in lower case return true.
        /// </summary>
        public bool IsKeyMine(string key)
        {
            // Null or empty keys never match. This check also keeps ToUpper from being called on a
            // null reference.
            if (string.IsNullOrEmpty(key))
                return false;
            // Uppercased once here, outside the loop.
            string k = key.ToUpper();
            // Linear scan over the sections that returns on the first prefix hit. It returns false
            // when the set is empty, as it is before RegisterConfigValues has run.
            foreach (string section in mySections)
                if (k.StartsWith(section))
                    return true;
            return false;
        }
    }
}
