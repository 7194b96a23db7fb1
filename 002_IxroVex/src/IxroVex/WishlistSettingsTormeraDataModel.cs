/*
 * Holds the wish-hunting settings in a form the UI can edit: radio and web search toggles, result
 * counters, the removal flag and track and artist selection, with Notify raised for most changes.
 * LoadFromConfig fills the properties from the CMusicFinderConfig singleton and SaveToConfig
 * writes them back, while Clone produces a detached copy for editing. Two simple-mode properties
 * act as presets: assigning a new mode rewrites a fixed group of radio and web properties. On a
 * stash PC the web getters report false, and the radiotracker version always reports web hunting
 * as off. Changes to the radio and web toggles recompute the audio and video format switches of
 * the shared encoding profile model.
 */
using System;

namespace IxroVex
{
    /// <summary>
    /// ICloneable is met by Clone, which builds a new instance through the parameterless
    /// constructor, so no config is loaded during copying.
    /// </summary>
    public class WishlistSettingsTormeraDataModel : WishesStationsQualityInfos, ICloneable
    {
        /// <summary>
        /// Versioning for settings. 
        /// </summary>
        public enum eSettingsTypeVersion 
        {
            /// <summary>
            /// Value 0, so it is also the version of an instance made with the parameterless
            /// constructor.
            /// </summary>
            tormera,
            /// <summary>
            /// Makes EnableWebWishHunting read false and IsWebSettingsChanged return false, and
            /// selects the RT simple mode instead of the AO one on load and on reset.
            /// </summary>
            radiotracker
        }

        #region __ variables
        //-------------------------------------------------------------------------
        protected bool _enableRadioWishHunting;
        protected bool _enableWebWishHunting;
        protected bool _enableWebAudio;
        protected bool _enableWebAudioFromMusicVideo;
        protected bool _enableWebMusicVideo;
        protected int  _totalRadioCount;
        protected int  _filterRadioCount;
        protected int  _totalWebCount;
        protected int  _filterWebCount;
        protected bool _removeFullfiledTracks;
        protected eSettingsTypeVersion _settingsVersion;
        /// <summary>
        /// Track and artist selection have plain accessors with no Notify, unlike the other
        /// settings.
        /// </summary>
        protected ManagedConfig.CMusicFinderConfig.eTrackNameWishSelection _trackNameWishSelection;
        protected ManagedConfig.CMusicFinderConfig.eArtistWishSelection _artistWishSelection;
        #endregion __ variables


        #region SimpeMode
            // simple mode for settings

            #region SimpeModeRT

            public enum eWishSettingsRTSimpleMode : int
            {
                /// <summary>
                /// eNone means the user's own values; UpdateDataBySimpleModeRT has no case for it,
                /// so choosing it leaves every field as it is.
                /// </summary>
                eNone = 0, // custom user settings
                ePerfect, // perfect cut filter active
                eVeryHigh,
                eBalanced,
                eAll
            }
            /// <summary>
            /// Default preset before any config is loaded.
            /// </summary>
            private eWishSettingsRTSimpleMode currentSimpleModeRT = eWishSettingsRTSimpleMode.eBalanced;

            #endregion

            #region SimpeModeAO

            /// <summary>
            /// eAudioOnlyRadioPerfect shares value 1 with eFirstGroupFirst; values up to
            /// eFirstGroupLast (9) form the first group, and the getter of CurrentSimpleModeAO
            /// treats anything above 9 (video search 10, everything 20) as unavailable on a stash
            /// PC. Values 2, 7 and 8 have no name, and 9 has no preset.
            /// </summary>
            public enum eWishSettingsAOSimpleMode : int
            {
                eNone = 0,              // 0 custom user settings
                eFirstGroupFirst,       // 1 
                eAudioOnlyRadioPerfect = eFirstGroupFirst, // 1 originals from apply pattern
                eAudioOnlyAudioAll = 3, // 3
                eAudioOnlyRadioGood,    // 4
                eAudioOnlyAudioFromMusicWeb, // 5
                eAudioOnlyAudioFromWebVideo, // 6
                eFirstGroupLast = 9,    // 9
                eVideoOnlySearch = 10,  // 10
                eAudioAndVideoFromEverywhere = 20, // 20
            }

            /// <summary>
            /// Default preset before any config is loaded.
            /// </summary>
            private eWishSettingsAOSimpleMode currentSimpleModeAO = eWishSettingsAOSimpleMode.eAudioOnlyRadioGood;

        #endregion

        #endregion SimpeMode


        #region __ Constructor

        /// <summary>
        /// Does not read the config; Clone relies on this and fills every value through its
        /// initializer.
        /// </summary>
        public WishlistSettingsTormeraDataModel()
        {
            IsSimpleWishSettingsRT  = true;
            IsSimpleWishSettingsAO = true;
        }

        public WishlistSettingsTormeraDataModel( eSettingsTypeVersion settingsType )
        {
            // The version is set before LoadFromConfig, because LoadFromConfig decides which
            // simple mode to reapply based on it.
            SettingsVersion = settingsType;
            IsSimpleWishSettingsRT = true;
            IsSimpleWishSettingsAO = true;
            // load settings wehen settings version is set
            LoadFromConfig();
        }

        #endregion __ Constructor


        public eSettingsTypeVersion SettingsVersion
        {
            get
            {
                return _settingsVersion;
            }
            set
            {
                if( value != _settingsVersion )
                {
                    _settingsVersion = value;
                    Notify("SettingsVersion");
                    // EnableWebWishHunting is notified too, since its getter depends on the
                    // version.
                    Notify("EnableWebWishHunting");
                }
            }
        }

        public bool IsSimpleWishSettingsRT { get; set; }
        public bool IsSimpleWishSettingsAO { get; set; }

        #region __ public properties

        public bool EnableRadioWishHunting
        {
            get { return _enableRadioWishHunting; }
            set 
            {
                if( value != _enableRadioWishHunting )
                {
                    _enableRadioWishHunting = value;
                    Notify("EnableRadioWishHunting");
                    // Each real change to a radio or web toggle recomputes the encoding profile's
                    // audio and video switches from the current getters.
                    UpdateEncodingProfilesSettings();
                }
            }
        }

        public bool EnableWebWishHunting
        {
            get 
            {
                // The stored value stays untouched, so switching back to the tormera version
                // brings the user's choice back.
                if (SettingsVersion == eSettingsTypeVersion.radiotracker)
                {
                    return false;
                }

                // security check for stash PCs 
                // stash pc should not get or use this feature
                if (TormeraInfo.Instance.IsStashPC)
                {
                    return false;
                }
                return _enableWebWishHunting; 
            }
            set 
            {
                // Compares against the backing field and not the getter, so a value stored under
                // radiotracker or on a stash PC still changes and notifies.
                if (value != _enableWebWishHunting)
                {
                    _enableWebWishHunting = value;
                    Notify("EnableWebWishHunting");
                    UpdateEncodingProfilesSettings();
                }
            }
        }

        public bool EnableWebAudio
        {
            get 
            {
                // security check for stash PCs 
                // stash pc should not get or use this feature
                if (TormeraInfo.Instance.IsStashPC)
                {
                    return false;
                }
                return _enableWebAudio;
            }
            set 
            {
                if (value != _enableWebAudio)
                {
                    _enableWebAudio = value;
                    Notify("EnableWebAudio");
                    UpdateEncodingProfilesSettings();
                }
            }
        }

        public bool EnableWebAudioFromMusicVideo
        {
            get 
            {
                // security check for stash PCs 
                // stash pc should not get or use this feature
                if (TormeraInfo.Instance.IsStashPC)
                {
                    return false;
                }
                return _enableWebAudioFromMusicVideo;
            }
            set 
            {
                if (value != _enableWebAudioFromMusicVideo)
                {
                    _enableWebAudioFromMusicVideo = value;
                    Notify("EnableWebAudioFromMusicVideo");

                    // make both exclusive
                    if( _enableWebAudioFromMusicVideo )
                        EnableWebMusicVideo = false;

                    UpdateEncodingProfilesSettings();
                }
            }
        }

        public bool EnableWebMusicVideo
        {
            get 
            {
                // security check for stash PCs 
                // stash pc should not get or use this feature
                if (TormeraInfo.Instance.IsStashPC)
                {
                    // On a stash PC the getter also clears the stored field itself, so the old
                    // value is lost even if the machine state later changes.
                    _enableWebMusicVideo = false;
                }
                return _enableWebMusicVideo;
            }
            set 
            {
                // changed collects both the stash-PC reset and a changed value, so one Notify and
                // one encoding update cover either case.
                bool changed = false;

                // security check for stash PCs 
                // stash pc should not get or use this feature
                if (TormeraInfo.Instance.IsStashPC)
                {
                    if(_enableWebMusicVideo)
                    {
                        _enableWebMusicVideo = false;
                        changed = true;
                    }
                }

                if (value != _enableWebMusicVideo)
                {
                    _enableWebMusicVideo = value;
                    changed = true;
                }

                if (changed)
                {
                    Notify("EnableWebMusicVideo");

                    // make both exclusive
                    if (_enableWebMusicVideo)
                        EnableWebAudioFromMusicVideo = false;

                    UpdateEncodingProfilesSettings();
                }
            }
        }

        private void UpdateEncodingProfilesSettings()
        {
            // enable audio format if audio queries are ON only
            EncodingProfiles.EncodingProfilesHolder.EncodingProfilesDataModel.AudioFormatEnabled = EnableRadioWishHunting || (EnableWebWishHunting && (EnableWebAudio || EnableWebAudioFromMusicVideo));
            
            // enable/disable video format according to setting
            EncodingProfiles.EncodingProfilesHolder.EncodingProfilesDataModel.VideoFormatEnabled = EnableWebWishHunting && EnableWebMusicVideo;
        }

        /// <summary>
        /// The four counters are plain notifying values with no effect on other settings or the
        /// encoding profiles.
        /// </summary>
        public int TotalRadioCount
        {
            get { return _totalRadioCount; }
            set 
            {
                if( value != _totalRadioCount )
                {
                    _totalRadioCount = value;
                    Notify("TotalRadioCount");
                }
            }
        }

        public int FilterRadioCount
        {
            get { return _filterRadioCount; }
            set 
            {
                if( value != _filterRadioCount )
                {
                    _filterRadioCount = value;
                    Notify("FilterRadioCount");
                }
            }
        }

        public int TotalWebCount
        {
            get { return _totalWebCount; }
            set
            {
                if (value != _totalWebCount)
                {
                    _totalWebCount = value;
                    Notify("TotalWebCount");
                }
            }
        }

        public int FilterWebCount
        {
            get { return _filterWebCount; }
            set
            {
                if (value != _filterWebCount)
                {
                    _filterWebCount = value;
                    Notify("FilterWebCount");
                }
            }
        }

        public bool RemoveFullfiledTracks
        {
            get { return _removeFullfiledTracks; }
            set
            {
                if( value != _removeFullfiledTracks )   
                {
                    _removeFullfiledTracks = value;
                    Notify("RemoveFullfiledTracks");
                }
            }
        }


        #endregion // public properties

        #region Copy

        public object Clone()
        {
            // Values are read through the getters, so a copy of a stash-PC or radiotracker
            // instance stores false for the affected web flags; the property setters also update
            // the shared encoding profile while copying. SettingsVersion comes before the web
            // flags, and the mode fields are set directly so the presets are not reapplied.
            return new WishlistSettingsTormeraDataModel() 
            {
                 IsSimpleWishSettingsRT = this.IsSimpleWishSettingsRT
                ,IsSimpleWishSettingsAO = this.IsSimpleWishSettingsAO
                ,currentSimpleModeRT = this.currentSimpleModeRT
                ,currentSimpleModeAO = this.currentSimpleModeAO
                
                ,SettingsVersion = this.SettingsVersion
                ,EnableRadioWishHunting = this.EnableRadioWishHunting

                ,WishHuntPerfectCutOnly = this.WishHuntPerfectCutOnly
                ,EnableMP3WishHunting = this.EnableMP3WishHunting
                ,EnableAACWishHunting = this.EnableAACWishHunting
                ,MinMP3Bitrate = this.MinMP3Bitrate
                ,MinAACBitrate = this.MinAACBitrate

                ,EnableWebWishHunting = this.EnableWebWishHunting
                ,EnableWebAudio = this.EnableWebAudio
                ,EnableWebAudioFromMusicVideo = this.EnableWebAudioFromMusicVideo
                ,EnableWebMusicVideo = this.EnableWebMusicVideo
                ,RemoveFullfiledTracks = this.RemoveFullfiledTracks
                ,TotalRadioCount = this.TotalRadioCount
                ,FilterRadioCount = this.FilterRadioCount
                ,TotalWebCount = this.TotalWebCount
                ,FilterWebCount = this.FilterWebCount

                ,TrackNameWishSelection = this.TrackNameWishSelection
                ,ArtistWishSelection = this.ArtistWishSelection
            };
        }

        #endregion // Copy

        #region Serialization

        public void SaveToConfig( )
        {
            // Values are read through the getters, so web features blocked on a stash PC or under
            // radiotracker are saved as false.
            ManagedConfig.CMusicFinderConfig.Instance.TrackNameWishSelection = this.TrackNameWishSelection;
            ManagedConfig.CMusicFinderConfig.Instance.ArtistWishSelection = this.ArtistWishSelection;

            ManagedConfig.CMusicFinderConfig.Instance.RadioWishHunting = this.EnableRadioWishHunting;
            ManagedConfig.CMusicFinderConfig.Instance.RadioWishHuntingPerfectCutOnly = this.WishHuntPerfectCutOnly;
            ManagedConfig.CMusicFinderConfig.Instance.RadioWishHuntingMP3 = this.EnableMP3WishHunting;
            ManagedConfig.CMusicFinderConfig.Instance.RadioWishHuntingAAC = this.EnableAACWishHunting;
            ManagedConfig.CMusicFinderConfig.Instance.RadioWishHuntingMP3MinBitrate = this.MinMP3Bitrate;
            ManagedConfig.CMusicFinderConfig.Instance.RadioWishHuntingAACMinBitrate = this.MinAACBitrate;
            // The simple modes are stored as their int values; LoadFromConfig casts them back
            // without a range check.
            ManagedConfig.CMusicFinderConfig.Instance.CurrentSimpleModeRT = (int)this.CurrentSimpleModeRT;

            ManagedConfig.CMusicFinderConfig.Instance.WebWishHunting = this.EnableWebWishHunting;
            ManagedConfig.CMusicFinderConfig.Instance.WebWishHuntingAudio = this.EnableWebAudio;
            ManagedConfig.CMusicFinderConfig.Instance.WebWishHuntingAudioFromVideo = this.EnableWebAudioFromMusicVideo;
            // Same formula as UpdateEncodingProfilesSettings, applied here as well so the shared
            // encoding profile matches what was saved even when no setter fired.
            EncodingProfiles.EncodingProfilesHolder.EncodingProfilesDataModel.AudioFormatEnabled = this.EnableRadioWishHunting || (this.EnableWebWishHunting && (this.EnableWebAudio || this.EnableWebAudioFromMusicVideo));
            ManagedConfig.CMusicFinderConfig.Instance.WebWishHuntingMusicVideo = this.EnableWebMusicVideo;
            EncodingProfiles.EncodingProfilesHolder.EncodingProfilesDataModel.VideoFormatEnabled = this.EnableWebWishHunting && this.EnableWebMusicVideo;
            ManagedConfig.CMusicFinderConfig.Instance.RemoveFulFilledWishes = this.RemoveFullfiledTracks;

            ManagedConfig.CMusicFinderConfig.Instance.SimpleWishSettingsRT = this.IsSimpleWishSettingsRT;
            ManagedConfig.CMusicFinderConfig.Instance.SimpleWishSettingsAO = this.IsSimpleWishSettingsAO;
            ManagedConfig.CMusicFinderConfig.Instance.CurrentSimpleModeAO = (int)this.CurrentSimpleModeAO;
        }

        public void LoadFromConfig( )
        {
            TrackNameWishSelection = ManagedConfig.CMusicFinderConfig.Instance.TrackNameWishSelection;
            ArtistWishSelection = ManagedConfig.CMusicFinderConfig.Instance.ArtistWishSelection;

            // Each property setter fires Notify and may recompute the encoding profile, so loading
            // causes several updates; the web flags follow the exclusivity rule of their setters
            // in the order shown.
            EnableRadioWishHunting = ManagedConfig.CMusicFinderConfig.Instance.RadioWishHunting;
            WishHuntPerfectCutOnly = ManagedConfig.CMusicFinderConfig.Instance.RadioWishHuntingPerfectCutOnly;
            EnableMP3WishHunting = ManagedConfig.CMusicFinderConfig.Instance.RadioWishHuntingMP3;
            EnableAACWishHunting = ManagedConfig.CMusicFinderConfig.Instance.RadioWishHuntingAAC;
            MinMP3Bitrate = ManagedConfig.CMusicFinderConfig.Instance.RadioWishHuntingMP3MinBitrate;
            MinAACBitrate = ManagedConfig.CMusicFinderConfig.Instance.RadioWishHuntingAACMinBitrate;

            EnableWebWishHunting = ManagedConfig.CMusicFinderConfig.Instance.WebWishHunting;
            EnableWebAudio = ManagedConfig.CMusicFinderConfig.Instance.WebWishHuntingAudio;
            EnableWebAudioFromMusicVideo = ManagedConfig.CMusicFinderConfig.Instance.WebWishHuntingAudioFromVideo;
            EnableWebMusicVideo = ManagedConfig.CMusicFinderConfig.Instance.WebWishHuntingMusicVideo;
            RemoveFullfiledTracks = ManagedConfig.CMusicFinderConfig.Instance.RemoveFulFilledWishes;

            IsSimpleWishSettingsRT = ManagedConfig.CMusicFinderConfig.Instance.SimpleWishSettingsRT;
            // Setting eNone first forces a real change, so the stored mode's preset is reapplied
            // and overwrites the radio values just loaded; e.g. stored eBalanced while the field
            // already holds eBalanced would otherwise skip the preset. In the other branch the
            // field is written directly and the loaded values stay.
            if (IsSimpleWishSettingsRT && SettingsVersion == eSettingsTypeVersion.radiotracker)
            {
                CurrentSimpleModeRT = eWishSettingsRTSimpleMode.eNone;
                CurrentSimpleModeRT = (eWishSettingsRTSimpleMode)ManagedConfig.CMusicFinderConfig.Instance.CurrentSimpleModeRT;
            }
            else
            {
                currentSimpleModeRT = (eWishSettingsRTSimpleMode)ManagedConfig.CMusicFinderConfig.Instance.CurrentSimpleModeRT;
            }

            IsSimpleWishSettingsAO = ManagedConfig.CMusicFinderConfig.Instance.SimpleWishSettingsAO;
            // Same two-step reapply for the AO preset on the tormera version, which rewrites both
            // the radio and the web values loaded above.
            if (IsSimpleWishSettingsAO && SettingsVersion == eSettingsTypeVersion.tormera)
            {
                CurrentSimpleModeAO = eWishSettingsAOSimpleMode.eNone;
                CurrentSimpleModeAO = (eWishSettingsAOSimpleMode)ManagedConfig.CMusicFinderConfig.Instance.CurrentSimpleModeAO;
            }
            else
            {
                currentSimpleModeAO = (eWishSettingsAOSimpleMode)ManagedConfig.CMusicFinderConfig.Instance.CurrentSimpleModeAO;
            }
        }

        public void SetToDefault()
        {
            // A separate config object is reset to defaults, and only the track and artist
            // selection are taken from it; every other value comes from the preset below.
            ManagedConfig.CMusicFinderConfig StandardConfig = new ManagedConfig.CMusicFinderConfig(false);
            StandardConfig.ResetToDefaults();

            TrackNameWishSelection = StandardConfig.TrackNameWishSelection;
            ArtistWishSelection = StandardConfig.ArtistWishSelection;

            // UpdateDataBySimpleMode will fill settings
            RemoveFullfiledTracks = false;

            // simple settings
            if (SettingsVersion == eSettingsTypeVersion.radiotracker)
            {
                // The field is written and the update called explicitly, because the property
                // setter would skip the preset when the mode is already eBalanced.
                currentSimpleModeRT = eWishSettingsRTSimpleMode.eBalanced;
                UpdateDataBySimpleModeRT();
            }
            else
            {
                // Same pattern for the AO preset, which also sets the web flags.
                currentSimpleModeAO = eWishSettingsAOSimpleMode.eAudioOnlyRadioGood;
                UpdateDataBySimpleModeAO();
            }
        }

        public void AllStations()
        {
            EnableRadioWishHunting = true;
            WishHuntPerfectCutOnly = false;
            EnableMP3WishHunting = true;
            EnableAACWishHunting = true;
            // -1 matches the eAll preset, which also uses -1 for both bitrates.
            MinMP3Bitrate = -1;
            MinAACBitrate = -1;
        }

        public void AllStationsAndWebSite()
        {
            AllStations();
            EnableWebWishHunting = true;
            EnableWebAudio = true;
            EnableWebAudioFromMusicVideo = true;
            // Music video is set after audio from video, so the exclusivity rule turns audio from
            // video back off and the result is music video on and audio from video off.
            EnableWebMusicVideo = true;
        }

        public void NotifyUpdates()
        {
            // Covers the radio and web settings; counters, simple modes and track or artist
            // selection are not notified.
            Notify( "EnableRadioWishHunting");
            Notify( "WishHuntPerfectCutOnly");
            Notify( "EnableMP3WishHunting");
            Notify( "EnableAACWishHunting");
            Notify( "MinMP3Bitrate");
            Notify( "MinAACBitrate");
            Notify( "EnableWebWishHunting");
            Notify( "EnableWebAudio");
            Notify( "EnableWebAudioFromMusicVideo");
            Notify( "EnableWebMusicVideo");
            Notify( "RemoveFullfiledTracks");
        }


        public bool IsRadioSettingsValid()
        {
            // Valid needs at least one of MP3 or AAC; whether radio hunting is enabled is not
            // checked.
            if( EnableMP3WishHunting == false && EnableAACWishHunting == false )
                return false;

            return true;
        }

        public bool IsRadioSettingsChanged( WishlistSettingsTormeraDataModel dt )
        {
            // Compares only the radio values; web settings and counters are ignored here.
            if( EnableRadioWishHunting != dt.EnableRadioWishHunting ||
                WishHuntPerfectCutOnly != dt.WishHuntPerfectCutOnly ||
                EnableMP3WishHunting != dt.EnableMP3WishHunting ||
                EnableAACWishHunting != dt.EnableAACWishHunting ||
                MinMP3Bitrate != dt.MinMP3Bitrate ||
                MinAACBitrate != dt.MinAACBitrate )
                return true;

            return false;
        }

        public bool IsWebSettingsValid()
        {
            // Disabled web hunting is valid whatever the sub-flags are; when enabled, at least one
            // web source must be on.
            if (EnableWebWishHunting == false)
                return true;

            if (EnableWebAudio == false && EnableWebAudioFromMusicVideo == false && EnableWebMusicVideo == false)
                return false;

            return true;
        }

        public bool IsWebSettingsChanged( WishlistSettingsTormeraDataModel dt )
        {
            // Only this instance's version is checked; under radiotracker the web settings always
            // count as unchanged.
            if (SettingsVersion == eSettingsTypeVersion.radiotracker)
            {
                return false;
            }

            if( EnableWebWishHunting != dt.EnableWebWishHunting ||
                EnableWebAudio != dt.EnableWebAudio ||
                EnableWebAudioFromMusicVideo != dt.EnableWebAudioFromMusicVideo ||
                EnableWebMusicVideo != dt.EnableWebMusicVideo )
                return true;

            return false;
        }

        #endregion

        #region __ SimpleModes

            #region SimpleModeRT

            /// <summary>
            /// Simple mode for RT (Non-tormera version)
            /// Set fileds in this class by value
            /// </summary>
            public eWishSettingsRTSimpleMode CurrentSimpleModeRT
            {
                get { return currentSimpleModeRT; }
                set
                {
                    if (value != currentSimpleModeRT)
                    {
                        currentSimpleModeRT = value;
                        UpdateDataBySimpleModeRT();
                    }
                }
            }
            private void UpdateDataBySimpleModeRT()
            {
                // Switches on the field directly; AAC is off in every preset, and ePerfect differs
                // from eBalanced only by the perfect-cut flag.
                switch (currentSimpleModeRT)
                {
                    case eWishSettingsRTSimpleMode.ePerfect:
                        WishHuntPerfectCutOnly = true;
                        EnableMP3WishHunting = true;
                        MinMP3Bitrate = 128;
                        EnableAACWishHunting = false;
                        MinAACBitrate = 96;
                        break;

                    case eWishSettingsRTSimpleMode.eVeryHigh:
                        WishHuntPerfectCutOnly = false;
                        EnableMP3WishHunting = true;
                        MinMP3Bitrate = 192;
                        EnableAACWishHunting = false;
                        MinAACBitrate = 160;
                        break;

                    case eWishSettingsRTSimpleMode.eBalanced:
                        WishHuntPerfectCutOnly = false;
                        EnableMP3WishHunting = true;
                        MinMP3Bitrate = 128;
                        EnableAACWishHunting = false;
                        MinAACBitrate = 96;
                        break;

                    case eWishSettingsRTSimpleMode.eAll:
                        WishHuntPerfectCutOnly = false;
                        EnableMP3WishHunting = true;
                        MinMP3Bitrate = -1;
                        EnableAACWishHunting = false;
                        MinAACBitrate = -1;
                        break;
                }
            }

            #endregion

            #region SimpleModeAO

            /// <summary>
            /// Simple mode for AO (Tormera version)
            /// Set fileds in this class by value
            /// </summary>
            public eWishSettingsAOSimpleMode CurrentSimpleModeAO
            {
                get 
                {
                    // security check for stash PCs 
                    // stash pc should not get or use this feature
                    if(TormeraInfo.Instance.IsStashPC && currentSimpleModeAO > eWishSettingsAOSimpleMode.eFirstGroupLast )
                    {
                        currentSimpleModeAO = eWishSettingsAOSimpleMode.eAudioOnlyRadioGood;
                    }
                    return currentSimpleModeAO; 
                }
                set
                {
                    // Compared with the field, not the getter, so on a stash PC a blocked mode is
                    // stored and then reset on the next read.
                    if (value != currentSimpleModeAO)
                    {
                        currentSimpleModeAO = value;
                        UpdateDataBySimpleModeAO();
                    }
                }
            }
            private void UpdateDataBySimpleModeAO()
            {
                // Switches on the property, so the stash-PC replacement applies before a preset is
                // chosen; eNone and unnamed values have no case and change nothing.
                switch (CurrentSimpleModeAO)
                {
                    case eWishSettingsAOSimpleMode.eFirstGroupFirst: // eAudioOnlyRadioPerfect: // 1
                        EnableRadioWishHunting = true;
                        WishHuntPerfectCutOnly = true;
                        EnableMP3WishHunting = true;
                        MinMP3Bitrate = 128;
                        EnableAACWishHunting = false;
                        MinAACBitrate = 96;

                        // Web hunting is off in this preset, so the web sub-flags below have no
                        // effect on the encoding formats.
                        EnableWebWishHunting = false;
                        EnableWebAudio = true;
                        EnableWebAudioFromMusicVideo = true;
                        EnableWebMusicVideo = true; // this does not matter
                        break;

                    case eWishSettingsAOSimpleMode.eAudioOnlyRadioGood:
                        EnableRadioWishHunting = true;
                        WishHuntPerfectCutOnly = false;
                        EnableMP3WishHunting = true;
                        MinMP3Bitrate = 128;
                        EnableAACWishHunting = false;
                        MinAACBitrate = 96;

                        EnableWebWishHunting = false;
                        EnableWebAudio = true;
                        EnableWebAudioFromMusicVideo = true;
                        EnableWebMusicVideo = false; // this should be false at least 
                        break;

                    // Audio from regular web sources only; audio from video and music video are
                    // turned off.
                    case eWishSettingsAOSimpleMode.eAudioOnlyAudioFromMusicWeb:
                        EnableRadioWishHunting = false;
                        WishHuntPerfectCutOnly = false;
                        EnableMP3WishHunting = true;
                        MinMP3Bitrate = 128;
                        EnableAACWishHunting = false;
                        MinAACBitrate = 96;

                        EnableWebWishHunting = true;
                        EnableWebAudio = true;
                        EnableWebAudioFromMusicVideo = false;
                        EnableWebMusicVideo = false; // this must false
                        break;

                    case eWishSettingsAOSimpleMode.eAudioOnlyAudioFromWebVideo:
                        EnableRadioWishHunting = false;
                        WishHuntPerfectCutOnly = false;
                        EnableMP3WishHunting = true;
                        MinMP3Bitrate = 128;
                        EnableAACWishHunting = false;
                        MinAACBitrate = 96;

                        EnableWebWishHunting = true;
                        EnableWebAudio = false;
                        EnableWebAudioFromMusicVideo = true;
                        EnableWebMusicVideo = false; // this must false 
                        break;

                    // Radio plus web audio from both sources, with music video off, so only the
                    // audio format ends up enabled.
                    case eWishSettingsAOSimpleMode.eAudioOnlyAudioAll:
                        EnableRadioWishHunting = true;
                        WishHuntPerfectCutOnly = false;
                        EnableMP3WishHunting = true;
                        MinMP3Bitrate = 128;
                        EnableAACWishHunting = false;
                        MinAACBitrate = 96;

                        EnableWebWishHunting = true;
                        EnableWebAudio = true;
                        EnableWebAudioFromMusicVideo = true;
                        EnableWebMusicVideo = false; // this should be false at least 
                        break;

                    // Video-only search: radio and both web audio sources are off, so the audio
                    // format is disabled and the video format enabled.
                    case eWishSettingsAOSimpleMode.eVideoOnlySearch:
                        EnableRadioWishHunting = false;
                        WishHuntPerfectCutOnly = true;
                        EnableMP3WishHunting = true;
                        MinMP3Bitrate = 128;
                        EnableAACWishHunting = false;
                        MinAACBitrate = 96;

                        EnableWebWishHunting = true;
                        EnableWebAudio = false;
                        EnableWebAudioFromMusicVideo = false;
                        EnableWebMusicVideo = true; // this must be true 
                        break;

                    case eWishSettingsAOSimpleMode.eAudioAndVideoFromEverywhere:
                        EnableRadioWishHunting = true;
                        WishHuntPerfectCutOnly = false;
                        EnableMP3WishHunting = true;
                        MinMP3Bitrate = 128;
                        EnableAACWishHunting = false;
                        MinAACBitrate = 96;

                        EnableWebWishHunting = true;
                        EnableWebAudio = true;
                        EnableWebAudioFromMusicVideo = true;
                        // Assigned last, so the exclusivity rule turns
                        // EnableWebAudioFromMusicVideo back off and the preset ends with audio
                        // from video disabled.
                        EnableWebMusicVideo = true; // all are true 
                        break;
                }
            }

            #endregion

        #endregion __SimpleModes

        #region __ Wishlist Settings
        //-------------------------------------------------------------------------
        public ManagedConfig.CMusicFinderConfig.eTrackNameWishSelection TrackNameWishSelection
        {
            // Plain accessor with no Notify, so UI bound to it is not told about changes made by
            // LoadFromConfig or SetToDefault.
            get { return _trackNameWishSelection; }
            set { _trackNameWishSelection = value; }
        }

        public ManagedConfig.CMusicFinderConfig.eArtistWishSelection ArtistWishSelection
        {
            get { return _artistWishSelection; }
            set { _artistWishSelection = value; }
        }
        #endregion // __ Wishlist Settings
    }

}
