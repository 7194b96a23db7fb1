/*
 * Holds the radio station filter settings, split between browsing and mass ripping, together with
 * the station counts shown next to them. For each format (MP3, WMA, AAC) it keeps an enable flag
 * and a minimum bitrate, plus a complete-song flag and a song detection rate. LoadFromConfig fills
 * the model from an IRadioStationsRestrictionsCfg and SaveToConfig writes it back. In simple view,
 * every value comes from the preset selected through CurrentSimpleMode; in advanced view, each
 * value is read one by one. Most setters assign and call Notify only when the value actually
 * changes. A Clone can be compared with its source through IsBrowsingSettingsChanged and
 * IsMassRippingSettingsChanged.
 */
using System;
using System.Collections.Generic;
using ManagedInterfaces;
using ManagedConfig;
using IxroVex.Utils;

namespace IxroVex
{
    namespace AutoRipContext
    {
        // this is our Data model
        public class RadioStationsRestrictionsDataModel: BindableObject, ICloneable
        {
            // member data
            protected eRestrictType _restrictType = eRestrictType.simple;
            protected bool _enableAACBrowsing;
            protected bool _enableAACMassRipping;
            /// <summary>
            /// Minimum bitrates hold either a real bitrate or -1; the eAll preset and both
            /// ResetToAllStations methods write -1.
            /// </summary>
            protected int _minMP3BrowsingBitrate;
            protected int _minWMABrowsingBitrate;
            protected int _minAACBrowsingBitrate;
            protected eStreamFilterType _simpleViewStreamFilterType = eStreamFilterType.mp3wma;
            protected bool _enableMP3Browsing;
            protected bool _enableWMABrowsing;
            protected int _minMP3MassRippingBitrate;
            protected int _minWMAMassRippingBitrate;
            protected int _minAACMassRippingBitrate;
            protected bool _enableMP3MassRipping;
            protected bool _enableWMAMassRipping;
            protected eMultiStreams _multiStreamsDisplay = eMultiStreams.best_streams;

            protected bool _perfectCut_Browsing;
            protected bool _perfectCut_Ripping;
            protected eSongDetectionRate _songDetectionRate_Browsing;
            protected eSongDetectionRate _songDetectionRate_Ripping;

            /// <summary>
            /// Set only by the config constructor; LoadFromConfig and SaveToConfig work on the cfg
            /// passed to them instead of this field.
            /// </summary>
            protected IRadioStationsRestrictionsCfg _stationsRestrictionsCfg;

            // constants for default values
            protected static double BITRATE_FACTOR = 1.6;

            /// <summary>
            /// These defaults feed the two ResetToDefault methods and
            /// IsMoreRestrictiveThanDefaults; the MP3 and WMA values equal those of the eBalanced
            /// preset (128 and 96).
            /// </summary>
            public static eStreamFilterType DefaultStreamFilterType = eStreamFilterType.mp3wma;
            public static int DefaultMP3Bitrate = 128;
            public static int DefaultWMABitrate = 96;
            public static int DefaultAACBitrate = 96;   
            
            public static eMultiStreams DefaultMultipleStreamsFilter = eMultiStreams.best_streams;
            public static bool DefaultCompleteSongDetection = false;
            public static eSongDetectionRate DefaultDisplaySongDetectionRate = eSongDetectionRate.unrestricted;
            public static eSongDetectionRate DefaultMassRippingSongDetectionRate = eSongDetectionRate.medium;

            public static bool DefaultShowBlackListStations = true;

            // member data for count of stations, blacklisted stations
            private bool _showBlackStations;   
            
            private int _totalStations;
            private int _stationsAvailableForBrowsing;
            /// <summary>
            /// Backing field for StationsAvailableForMassRecording.
            /// </summary>
            private int _stationsAvailableForMassRecordingAndWishHunting;

            /// <summary>
            /// Starts at eBalanced, so the first switch to eNone in LoadFromConfig counts as a
            /// change.
            /// </summary>
            private RadioStationsRestrictionsDataModel.eRadioSettingsSimpleModes currentSimpleMode = RadioStationsRestrictionsDataModel.eRadioSettingsSimpleModes.eBalanced;
            
            /// <summary>
            /// Cast to and from int when exchanged with getCurrentSettingsView and
            /// setCurrentSettingsView.
            /// </summary>
            public enum eRestrictType
            {
                simple=0,
                advanced
            }

            /// <summary>
            /// Stored in config as its int value; LoadFromConfig accepts only 0 (eNone) through 4
            /// (eAll).
            /// </summary>
            public enum eRadioSettingsSimpleModes
            {
                eNone = 0,
                ePerfect,
                eVeryHigh,
                eBalanced,
                eAll 
            }
            
            /// <summary>
            /// Leaves every field at its initializer or type default and holds no config reference;
            /// Clone builds on this constructor.
            /// </summary>
            public RadioStationsRestrictionsDataModel()
            {
               
            }

            /// <summary>
            /// Constructor initializing the model from config
            /// </summary>
            /// <param name="cfg"></param>
            public RadioStationsRestrictionsDataModel(IRadioStationsRestrictionsCfg cfg)
            {
                _stationsRestrictionsCfg = cfg;

                // Loading runs first; the counts are set afterwards, and since they are still 0
                // these setters change nothing and send no Notify.
                LoadFromConfig(_stationsRestrictionsCfg);
                TotalStations = 0;
                StationsAvailableForBrowsing = 0;
                StationsAvailableForMassRecording = 0;
            }

            /// <summary>
            /// The copy has no config reference. currentSimpleMode is assigned to the field
            /// directly, so the preset is not re-run and the copied advanced values survive.
            /// Members set through properties may call Notify on the copy.
            /// </summary>
            public Object Clone()
            {
                var obj = new RadioStationsRestrictionsDataModel
                {
                    _restrictType = this._restrictType,
                    _multiStreamsDisplay = this.MultiStreamsFilterDisplay,
                    _enableMP3Browsing = this.EnableMP3Browsing,
                    _minMP3BrowsingBitrate = this.MinMP3BrowsingBitrate,
                    _enableWMABrowsing = this.EnableWMABrowsing,
                    _minWMABrowsingBitrate = this.MinWMABrowsingBitrate,
                    _enableAACBrowsing = this.EnableAACBrowsing,
                    _minAACBrowsingBitrate = this.MinAACBrowsingBitrate,
                    _enableMP3MassRipping = this.EnableMP3MassRipping,
                    _minMP3MassRippingBitrate = this.MinMP3MassRippingBitrate,
                    _enableWMAMassRipping = this.EnableWMAMassRipping,
                    _minWMAMassRippingBitrate = this.MinWMAMassRippingBitrate,
                    _enableAACMassRipping = this.EnableAACMassRipping,
                    _minAACMassRippingBitrate = this.MinAACMassRippingBitrate,
                    
                    TotalStations = this.TotalStations,
                    StationsAvailableForBrowsing = this.StationsAvailableForBrowsing,
                    StationsAvailableForMassRecording = this.StationsAvailableForMassRecording,

                    PerfectCut_Browsing = this.PerfectCut_Browsing,
                    PerfectCut_Ripping = this.PerfectCut_Ripping,
                    SongDetectionRate_Browsing = this.SongDetectionRate_Browsing,
                    SongDetectionRate_Ripping = this.SongDetectionRate_Ripping,

                    currentSimpleMode = this.currentSimpleMode,
                    ShowBlackStations = this.ShowBlackStations
                };

                return obj;
            }
            /// <summary>
            /// This setter, like the one for SongDetectionRate_Ripping, does not call Notify.
            /// </summary>
            public eSongDetectionRate SongDetectionRate_Browsing
            {
                get
                {
                    return _songDetectionRate_Browsing;
                }
                
                set
                {
                    if (value != _songDetectionRate_Browsing)
                    {
                        _songDetectionRate_Browsing = value;
                    }
                }
            }

            public eSongDetectionRate SongDetectionRate_Ripping
            {
                get
                {
                    return _songDetectionRate_Ripping;
                }

                set
                {
                    if (value != _songDetectionRate_Ripping)
                    {
                        _songDetectionRate_Ripping = value;
                    }
                }
            }

            public bool PerfectCut_Browsing
            {
                get
                {
                    return _perfectCut_Browsing;
                }

                set
                {
                    if (value != _perfectCut_Browsing)
                    {
                        _perfectCut_Browsing = value;

                        Notify("PerfectCut_Browsing");
                    }
                }
            }

            public bool PerfectCut_Ripping
            {
                get
                {
                    return _perfectCut_Ripping;
                }

                set
                {
                    if (value != _perfectCut_Ripping)
                    {
                        _perfectCut_Ripping = value;

                        Notify("PerfectCut_Ripping");
                    }
                }
            }

            /// <summary>
            /// True when any MP3 or WMA setting is stricter than the defaults. Examples: a format
            /// is disabled, MinMP3MassRippingBitrate is 192 against 128, or a detection rate is
            /// numerically above its default. AAC settings are ignored. A -1 bitrate is never
            /// stricter.
            /// </summary>
            public bool IsMoreRestrictiveThanDefaults
            {
                get
                {
                    if (EnableMP3Browsing == false 
                        || EnableMP3MassRipping == false
                        || MinMP3BrowsingBitrate > RadioStationsRestrictionsDataModel.DefaultMP3Bitrate
                        || MinMP3MassRippingBitrate > RadioStationsRestrictionsDataModel.DefaultMP3Bitrate
                        || EnableWMABrowsing == false 
                        || EnableWMAMassRipping == false 
                        || MinWMABrowsingBitrate > RadioStationsRestrictionsDataModel.DefaultWMABitrate
                        || MinWMAMassRippingBitrate > RadioStationsRestrictionsDataModel.DefaultWMABitrate
                        || SongDetectionRate_Browsing > RadioStationsRestrictionsDataModel.DefaultDisplaySongDetectionRate
                        || SongDetectionRate_Ripping > RadioStationsRestrictionsDataModel.DefaultMassRippingSongDetectionRate)
                    {
                        return true;
                    }

                    return false;
                }
            }

            /// <summary>
            /// True if AAC is enabled for either browsing or mass ripping.
            /// </summary>
            public bool IsAacEnabled
            {
                get
                {
                    if (EnableAACBrowsing || EnableAACMassRipping)
                    {
                        return true;
                    }

                    return false;
                }
            }

            /// <summary>
            /// Fixed value: there is no backing field, and neither Clone nor SaveToConfig carries
            /// it.
            /// </summary>
            public eMultiStreams MultiStreamsFilterMassRipping
            {
                get
                {
                    return eMultiStreams.all_streams; // no multi option presented to user
                }
            }

            public eMultiStreams MultiStreamsFilterDisplay
            {
                get
                {
                    return _multiStreamsDisplay;
                }

                set
                {
                    if (_multiStreamsDisplay != value)
                    {
                        _multiStreamsDisplay = value;

                        Notify("MultiStreamsFilterDisplay");
                    }
                }
            }

            public int MinMP3BrowsingBitrate
            {
                get
                {
                    return _minMP3BrowsingBitrate;
                }

                set
                {
                    if (value != _minMP3BrowsingBitrate)
                    {
                        _minMP3BrowsingBitrate = value;

                        Notify("MinMP3BrowsingBitrate");
                    }
                }
            }

            public int MinWMABrowsingBitrate
            {
                get
                {
                    return _minWMABrowsingBitrate;
                }

                set
                {
                    if (value != _minWMABrowsingBitrate)
                    {
                        _minWMABrowsingBitrate = value;

                        Notify("MinWMABrowsingBitrate");
                    }
                }
            }

            public int MinAACBrowsingBitrate
            {
                get
                {
                    return _minAACBrowsingBitrate;
                }

                set
                {
                    if (value != _minAACBrowsingBitrate)
                    {
                        _minAACBrowsingBitrate = value;

                        Notify("MinAACBrowsingBitrate");
                    }
                }
            }

            public bool EnableMP3Browsing
            {
                get
                {
                    return _enableMP3Browsing;
                }

                set
                {
                    if (value != _enableMP3Browsing)
                    {
                        _enableMP3Browsing = value;

                        Notify("EnableMP3Browsing");
                    }
                }
            }

            public bool EnableWMABrowsing
            {
                get
                {
                    return _enableWMABrowsing;
                }

                set
                {
                    if (value != _enableWMABrowsing)
                    {
                        _enableWMABrowsing = value;

                        Notify("EnableWMABrowsing");
                    }
                }
            }

            public bool EnableAACBrowsing
            {
                get
                {
                    return _enableAACBrowsing;
                }

                set
                {
                    if (value != _enableAACBrowsing)
                    {
                        _enableAACBrowsing = value;

                        Notify("EnableAACBrowsing");
                    }
                }
            }

            public int MinMP3MassRippingBitrate
            {
                get
                {
                    return _minMP3MassRippingBitrate;
                }

                set
                {
                    if (value != _minMP3MassRippingBitrate)
                    {
                        _minMP3MassRippingBitrate = value;

                        Notify("MinMP3MassRippingBitrate");
                    }
                }
            }

            public int MinWMAMassRippingBitrate
            {
                get
                {
                    return _minWMAMassRippingBitrate;
                }

                set
                {
                    if (value != _minWMAMassRippingBitrate)
                    {
                        _minWMAMassRippingBitrate = value;

                        Notify("MinWMAMassRippingBitrate");
                    }
                }
            }

            public int MinAACMassRippingBitrate
            {
                get
                {
                    return _minAACMassRippingBitrate;
                }

                set
                {
                    if (value != _minAACMassRippingBitrate)
                    {
                        _minAACMassRippingBitrate = value;

                        Notify("MinAACMassRippingBitrate");
                    }
                }
            }

            public bool EnableMP3MassRipping
            {
                get
                {
                    return _enableMP3MassRipping;
                }

                set
                {
                    if (value != _enableMP3MassRipping)
                    {
                        _enableMP3MassRipping = value;

                        Notify("EnableMP3MassRipping");
                    }
                }
            }

            public bool EnableWMAMassRipping
            {
                get
                {
                    return _enableWMAMassRipping;
                }

                set
                {
                    if (value != _enableWMAMassRipping)
                    {
                        _enableWMAMassRipping = value;

                        Notify("EnableWMAMassRipping");
                    }
                }
            }
            public bool EnableAACMassRipping
            {
                get
                {
                    return _enableAACMassRipping;
                }

                set
                {
                    if (value != _enableAACMassRipping)
                    {
                        _enableAACMassRipping = value;

                        Notify("EnableAACMassRipping");
                    }
                }
            }
            
            public bool ShowBlackStations
            {
                get
                {
                    return _showBlackStations;
                }

                set
                {
                    if (value != _showBlackStations)
                    {
                        _showBlackStations = value;

                        Notify("ShowBlackStations");
                    }
                }
            }

            public eRestrictType RestrictType
            {
                set
                {
                    if (_restrictType != value)
                    {
                        _restrictType = value;
                    }
                }

                get
                {
                    return _restrictType;
                }
            }

            /// <summary>
            /// Passes through BitrateValueList.getBitrateList() on every read.
            /// </summary>
            public List<int> MinBitrateValues
            {
                get
                {
                    return BitrateValueList.getBitrateList();
                }
            }

            /// <summary>
            /// Loads the current model from the config
            /// </summary>
            /// <param name="cfg"></param>
            public void LoadFromConfig(IRadioStationsRestrictionsCfg cfg)
            {
                // Sets the view type and blacklist flag first, because the branch below depends on
                // RestrictType.
                RestrictType = (eRestrictType)cfg.getCurrentSettingsView();
                ShowBlackStations = cfg.getShowBlackListedStations();

                // Radio Recording Quality Settings
                int radioRecordingSettingsMode = cfg.getRadioSettingsSimpleMode();
                // An out-of-range stored mode falls back to eBalanced; for example, 7 or -2
                // becomes 3.
                if (radioRecordingSettingsMode < (int)eRadioSettingsSimpleModes.eNone || radioRecordingSettingsMode > (int)eRadioSettingsSimpleModes.eAll)
                {
                    radioRecordingSettingsMode = (int)eRadioSettingsSimpleModes.eBalanced;
                }

                if (RestrictType == eRestrictType.simple)
                {
                    // For updating the fields with a new restrictions file
                    CurrentSimpleMode = eRadioSettingsSimpleModes.eNone;

                    // The eNone assignment just before this forces a change, so that a stored mode
                    // equal to the current one still re-applies its preset through
                    // UpdateDataBySimpleMode. If the stored mode is eNone, no preset runs and the
                    // fields keep their current values.
                    CurrentSimpleMode = (eRadioSettingsSimpleModes)radioRecordingSettingsMode;
                    // Writes the preset-derived values back, so the advanced fields in config
                    // match the selected simple mode.
                    SaveToConfig(cfg);
                }
                else
                {
                    // Advance Settings

                    MultiStreamsFilterDisplay = (eMultiStreams)cfg.getShowMultiStreamsFilter();

                    // In advanced view, each value is taken as stored, including -1 bitrates;
                    // nothing is range-checked.
                    MinMP3BrowsingBitrate = cfg.getMinMP3BrowseBitrate();
                    MinAACBrowsingBitrate = cfg.getMinAACBrowseBitrate();
                    MinWMABrowsingBitrate = cfg.getMinWMABrowseBitrate();
                    
                    EnableMP3Browsing = cfg.getEnableMP3Browse();
                    EnableWMABrowsing = cfg.getEnableWMABrowse();
                    EnableAACBrowsing = cfg.getEnableAACBrowse();

                    MinMP3MassRippingBitrate = cfg.getMinMP3MassRippingBitrate();
                    MinWMAMassRippingBitrate = cfg.getMinWMAMassRippingBitrate();
                    MinAACMassRippingBitrate = cfg.getMinAACMassRippingBitrate();
                    
                    EnableMP3MassRipping = cfg.getEnableMP3MassRipping();
                    EnableWMAMassRipping = cfg.getEnableWMAMassRipping();
                    EnableAACMassRipping = cfg.getEnableAACMassRipping();

                    PerfectCut_Ripping = cfg.getMassRippingRecordabilityStationsCompleteSongs();
                    PerfectCut_Browsing = cfg.getBrowsingRecordabilityStationsCompleteSongs();

                    SongDetectionRate_Browsing = (eSongDetectionRate)cfg.getBrowsingSongDetectionRate();
                    SongDetectionRate_Ripping = (eSongDetectionRate)cfg.getMassRippingSongDetectionRate();

                    // Assigns the field directly so that the preset does not overwrite the values
                    // just loaded.
                    currentSimpleMode = (eRadioSettingsSimpleModes)radioRecordingSettingsMode;
                }

                // Sent once after loading, because IsMoreRestrictiveThanDefaults is computed and
                // has no setter of its own to announce changes.
                Notify("IsMoreRestrictiveThanDefaults");
            }

            /// <summary>
            /// Restores browsing-side values only: MP3 and WMA on, AAC off, default bitrates and
            /// detection. Mass ripping values and CurrentSimpleMode are not touched.
            /// </summary>
            public void ResetToDefaultDisplayOptions()
            {
                MultiStreamsFilterDisplay = DefaultMultipleStreamsFilter;
               
                EnableMP3Browsing = EnableWMABrowsing =  true;
                EnableAACBrowsing = false;
                
                MinMP3BrowsingBitrate = DefaultMP3Bitrate;
                MinAACBrowsingBitrate = DefaultAACBitrate;
                MinWMABrowsingBitrate = DefaultWMABitrate;
                
                PerfectCut_Browsing = DefaultCompleteSongDetection;
                SongDetectionRate_Browsing = DefaultDisplaySongDetectionRate;

                ShowBlackStations = DefaultShowBlackListStations;
            }

            /// <summary>
            /// The ripping-side counterpart of ResetToDefaultDisplayOptions; ripping uses
            /// DefaultMassRippingSongDetectionRate rather than the display default.
            /// </summary>
            public void ResetToDefaultMassRippingOptions()
            {
                EnableMP3MassRipping = EnableWMAMassRipping = true;
                EnableAACMassRipping = false;
                
                MinMP3MassRippingBitrate = DefaultMP3Bitrate;
                MinAACMassRippingBitrate = DefaultAACBitrate;
                MinWMAMassRippingBitrate = DefaultWMABitrate;
                
                PerfectCut_Ripping = DefaultCompleteSongDetection;
                SongDetectionRate_Ripping = DefaultMassRippingSongDetectionRate;
            }

            /// <summary>
            /// Loosens every ripping filter. MP3 and WMA are enabled, AAC follows the argument, and
            /// every minimum becomes -1, the same values the eAll preset writes.
            /// </summary>
            public void ResetToAllStationsMassRipping(bool isMPEG4Allowed)
            {
                EnableMP3MassRipping = EnableWMAMassRipping = true;
                EnableAACMassRipping = isMPEG4Allowed;

                PerfectCut_Ripping = false;
                SongDetectionRate_Ripping = eSongDetectionRate.unrestricted;

                MinMP3MassRippingBitrate = -1;
                MinAACMassRippingBitrate = -1;
                MinWMAMassRippingBitrate = -1;
            }

            /// <summary>
            /// Loosens every browsing filter and also shows all streams and blacklisted stations;
            /// AAC follows the argument.
            /// </summary>
            public void ResetToAllStationsDisplay(bool isMPEG4Allowed)
            {
                EnableMP3Browsing = EnableWMABrowsing = true;
                EnableAACBrowsing = isMPEG4Allowed;
                MultiStreamsFilterDisplay = eMultiStreams.all_streams;

                PerfectCut_Browsing = false;
                SongDetectionRate_Browsing = eSongDetectionRate.unrestricted;

                MinMP3BrowsingBitrate = -1;
                MinAACBrowsingBitrate = -1;
                MinWMABrowsingBitrate = -1;
                
                ShowBlackStations = true;
            }

            /// <summary>
            /// Re-announces 13 property names: the six enable flags, the six minimum bitrates and
            /// the display stream filter. It does not cover the perfect-cut, detection rate or
            /// blacklist properties.
            /// </summary>
            public void NotifyUpdateAdvancedSettings()
            {
                Notify("EnableWMAMassRipping");
                Notify("EnableWMABrowsing");
                Notify("EnableAACBrowsing");
                Notify("EnableAACMassRipping");
                Notify("EnableMP3Browsing");
                Notify("EnableMP3MassRipping");

                Notify("MinMP3BrowsingBitrate");
                Notify("MinWMABrowsingBitrate");
                Notify("MinAACBrowsingBitrate");

                Notify("MinMP3MassRippingBitrate");
                Notify("MinWMAMassRippingBitrate");
                Notify("MinAACMassRippingBitrate");

                Notify("MultiStreamsFilterDisplay");
            }

            /// <summary>
            /// Updates the config with the current model
            /// </summary>
            /// <param name="cfg"></param>
            public void SaveToConfig(IRadioStationsRestrictionsCfg cfg)
            {
                // Every field is written regardless of RestrictType. The station counts and
                // MultiStreamsFilterMassRipping are not written.
                cfg.setCurrentSettingsView((int)RestrictType);

                cfg.setShowMultiStreamsFilter((int)MultiStreamsFilterDisplay);

                cfg.setMinMP3BrowseBitrate(MinMP3BrowsingBitrate);
                cfg.setMinWMABrowseBitrate(MinWMABrowsingBitrate);
                cfg.setMinAACBrowseBitrate(MinAACBrowsingBitrate);
                
                cfg.setEnableMP3Browse(EnableMP3Browsing);
                cfg.setEnableWMABrowse(EnableWMABrowsing);
                cfg.setEnableAACBrowse(EnableAACBrowsing); 

                cfg.setMinMP3MassRippingBitrate(MinMP3MassRippingBitrate);
                cfg.setMinWMAMassRippingBitrate(MinWMAMassRippingBitrate);
                cfg.setMinAACMassRippingBitrate(MinAACMassRippingBitrate);
                
                cfg.setEnableMP3MassRipping(EnableMP3MassRipping);
                cfg.setEnableWMAMassRipping(EnableWMAMassRipping);
                cfg.setEnableAACMassRipping(EnableAACMassRipping);

                cfg.setMassRippingRecordabilityStationsCompleteSongs(PerfectCut_Ripping);
                cfg.setBrowsingRecordabilityStationsCompleteSongs(PerfectCut_Browsing);

                cfg.setBrowsingSongDetectionRate((int)SongDetectionRate_Browsing);
                cfg.setMassRippingSongDetectionRate((int)SongDetectionRate_Ripping);

                // Stores the mode as its int value, which LoadFromConfig later range-checks.
                cfg.setRadioSettingsSimpleMode((int)CurrentSimpleMode);

                cfg.setShowBlackListedStations(ShowBlackStations);
            }

            /// <summary>
            /// Validates that the current model maintains some consistency
            /// </summary>
            /// <returns>true if the model is valid, false otherwise</returns>
            public bool IsSettingsValid()
            {
                // Browsing must keep at least one of MP3, WMA or AAC enabled; bitrates are not
                // checked.
                if (EnableAACBrowsing == false && EnableMP3Browsing == false && EnableWMABrowsing == false)
                {
                    return false; // At least one browsing stream type must be checked
                }

                // The same rule applies separately to mass ripping.
                if (EnableAACMassRipping == false && EnableMP3MassRipping == false && EnableWMAMassRipping == false)
                {
                    return false; // At least one mass record stream type must be checked
                }

                return true; // else			
            }

            // total station count
            public int TotalStations
            {
                get
                {
                    return _totalStations;
                }
                // Count of all stations; it is never loaded from or saved to config.
                set
                {
                    if (_totalStations != value)
                    {
                        _totalStations = value;
                        Notify("TotalStations");
                    }
                }
            }

            // station count after filters - browsing
            public int StationsAvailableForBrowsing
            {
                get
                {
                    return _stationsAvailableForBrowsing;
                }
                // Station count left after the browsing filters; it is set by callers only.
                set
                {
                    if (_stationsAvailableForBrowsing != value)
                    {
                        _stationsAvailableForBrowsing = value;
                        Notify("StationsAvailableForBrowsing");
                    }
                }
            }

            // station count after filters - mass recording
            public int StationsAvailableForMassRecording
            {
                get
                {
                    return _stationsAvailableForMassRecordingAndWishHunting;
                }
                // Station count left after the mass ripping filters; the backing field name shows
                // it is also used for wish hunting.
                set
                {
                    if (_stationsAvailableForMassRecordingAndWishHunting != value)
                    {
                        _stationsAvailableForMassRecordingAndWishHunting = value;
                        Notify("StationsAvailableForMassRecording");
                    }
                }
            }

            /// <summary>
            /// Compares every browsing-side value, including ShowBlackStations. RestrictType,
            /// CurrentSimpleMode and the counts are excluded. A null argument throws.
            /// </summary>
            public bool IsBrowsingSettingsChanged(RadioStationsRestrictionsDataModel dt)
            {
                if (MultiStreamsFilterDisplay != dt.MultiStreamsFilterDisplay
                    || EnableMP3Browsing != dt.EnableMP3Browsing
                    || MinMP3BrowsingBitrate != dt.MinMP3BrowsingBitrate
                    || EnableWMABrowsing != dt.EnableWMABrowsing
                    || MinWMABrowsingBitrate != dt.MinWMABrowsingBitrate
                    || EnableAACBrowsing != dt.EnableAACBrowsing
                    || MinAACBrowsingBitrate != dt.MinAACBrowsingBitrate

                    || PerfectCut_Browsing != dt.PerfectCut_Browsing
                    || SongDetectionRate_Browsing != dt.SongDetectionRate_Browsing
                    || ShowBlackStations != dt.ShowBlackStations
                    )
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Compares the ripping-side values only. ShowBlackStations and the display stream
            /// filter belong to the browsing comparison, so they are not checked here.
            /// </summary>
            public bool IsMassRippingSettingsChanged(RadioStationsRestrictionsDataModel dt)
            {
                if (EnableMP3MassRipping != dt.EnableMP3MassRipping
                    || MinMP3MassRippingBitrate != dt.MinMP3MassRippingBitrate
                    || EnableWMAMassRipping != dt.EnableWMAMassRipping
                    || MinWMAMassRippingBitrate != dt.MinWMAMassRippingBitrate
                    || EnableAACMassRipping != dt.EnableAACMassRipping
                    || MinAACMassRippingBitrate != dt.MinAACMassRippingBitrate
                    
                    || PerfectCut_Ripping != dt.PerfectCut_Ripping
                    || SongDetectionRate_Ripping != dt.SongDetectionRate_Ripping
                   )
                {
                    return true;
                }

                return false;
            }

            public eRadioSettingsSimpleModes CurrentSimpleMode
            {
                get
                {
                    return currentSimpleMode;
                }

                set
                {
                    // Setting the current value again does nothing. Any real change immediately
                    // overwrites the quality fields through UpdateDataBySimpleMode. No Notify is
                    // sent for CurrentSimpleMode itself.
                    if (value != currentSimpleMode)
                    {
                        currentSimpleMode = value;
                        UpdateDataBySimpleMode();
                    }
                }
            }

            /// <summary>
            /// Writes through the public setters, so each field that changes sends its own Notify.
            /// eNone matches no case and leaves everything unchanged. No preset touches
            /// ShowBlackStations or RestrictType.
            /// </summary>
            void UpdateDataBySimpleMode()
            {
                switch (currentSimpleMode)
                {
                    // Turns on complete songs for both browsing and ripping, with MP3 at 128
                    // minimum and WMA at 112. AAC is off, but its minimum is still set to 112.
                    case eRadioSettingsSimpleModes.ePerfect:
                        PerfectCut_Browsing = true;
                        PerfectCut_Ripping = true;

                        SongDetectionRate_Browsing = eSongDetectionRate.unrestricted;
                        SongDetectionRate_Ripping = eSongDetectionRate.unrestricted;

                        EnableMP3Browsing = true;
                        MinMP3BrowsingBitrate = 128;

                        EnableWMABrowsing = true;
                        MinWMABrowsingBitrate = 112; 

                        EnableAACBrowsing = false;
                        MinAACBrowsingBitrate = 112;

                        EnableMP3MassRipping = true;
                        MinMP3MassRippingBitrate = 128;

                        EnableWMAMassRipping = true;
                        MinWMAMassRippingBitrate = 112;

                        EnableAACMassRipping = false;
                        MinAACMassRippingBitrate = 112;

                        MultiStreamsFilterDisplay = eMultiStreams.best_streams;
                        
                        break;

                    // Uses higher minimums (MP3 192, WMA 160) and raises ripping song detection to
                    // good. Browsing detection stays unrestricted.
                    case eRadioSettingsSimpleModes.eVeryHigh:
                        PerfectCut_Browsing = false;
                        PerfectCut_Ripping = false;

                        SongDetectionRate_Browsing = eSongDetectionRate.unrestricted;
                        SongDetectionRate_Ripping = eSongDetectionRate.good;

                        EnableMP3Browsing = true;
                        MinMP3BrowsingBitrate = 192;

                        EnableWMABrowsing = true;
                        MinWMABrowsingBitrate = 160;

                        EnableAACBrowsing = false;
                        MinAACBrowsingBitrate = 160;

                        EnableMP3MassRipping = true;
                        MinMP3MassRippingBitrate = 192;

                        EnableWMAMassRipping = true;
                        MinWMAMassRippingBitrate = 160;

                        EnableAACMassRipping = false;
                        MinAACMassRippingBitrate = 160;

                        MultiStreamsFilterDisplay = eMultiStreams.best_streams;
                        break;

                    // Uses MP3 128 and WMA or AAC 96 with medium ripping detection; these equal
                    // the Default constants, so this preset is not more restrictive than defaults.
                    case eRadioSettingsSimpleModes.eBalanced:
                        PerfectCut_Browsing = false;
                        PerfectCut_Ripping = false;

                        SongDetectionRate_Browsing = eSongDetectionRate.unrestricted;
                        SongDetectionRate_Ripping = eSongDetectionRate.medium;

                        EnableMP3Browsing = true;
                        MinMP3BrowsingBitrate = 128;

                        EnableWMABrowsing = true;
                        MinWMABrowsingBitrate = 96;

                        EnableAACBrowsing = false;
                        MinAACBrowsingBitrate = 96;

                        EnableMP3MassRipping = true;
                        MinMP3MassRippingBitrate = 128;

                        EnableWMAMassRipping = true;
                        MinWMAMassRippingBitrate = 96;

                        EnableAACMassRipping = false;
                        MinAACMassRippingBitrate = 96;

                        MultiStreamsFilterDisplay = eMultiStreams.best_streams;
                        break;

                    // The only preset that enables AAC and shows all streams. Every minimum is set
                    // to -1, so no bitrate floor applies.
                    case eRadioSettingsSimpleModes.eAll:
                        PerfectCut_Browsing = false;
                        PerfectCut_Ripping = false;

                        SongDetectionRate_Browsing = eSongDetectionRate.unrestricted;
                        SongDetectionRate_Ripping = eSongDetectionRate.unrestricted;

                        EnableMP3Browsing = true;
                        MinMP3BrowsingBitrate = -1;

                        EnableWMABrowsing = true;
                        MinWMABrowsingBitrate = -1;

                        EnableAACBrowsing = true;
                        MinAACBrowsingBitrate = -1;

                        EnableMP3MassRipping = true;
                        MinMP3MassRippingBitrate = -1;

                        EnableWMAMassRipping = true;
                        MinWMAMassRippingBitrate = -1;

                        EnableAACMassRipping = true;
                        MinAACMassRippingBitrate = -1;

                        MultiStreamsFilterDisplay = eMultiStreams.all_streams;
                        break;
                }
                
            }
        }

    }
}
