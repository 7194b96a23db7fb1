/*
 * Exposes TV player choices from TVProgramsConfig as bindable properties through one shared
 * instance. Most properties pass straight through to the config and notify on change, while
 * UseViewport keeps its own copy, read once from the config. Turning the internal player on runs a
 * zoom-activation callback registered by other code and then informs the current display item.
 */
using ManagedConfig;
using ManagedInterfaces;
using System;

namespace TVPrograms
{
    //-----------------------------------------------------------------------------------------------
    public class TVProgramsPlayerSettings : BindableObject
    {
        //-----------------------------------------------------------------------------------------------
        public static TVProgramsPlayerSettings Instance { private set; get; }

        /// <summary>
        /// The static constructor creates the one instance before the type is first used; the
        /// private constructor keeps it the only one.
        /// </summary>
        static TVProgramsPlayerSettings()
        {
            Instance = new TVProgramsPlayerSettings();
        }

        
        //-------------------------------------------------------------------------------------------
        private TVProgramsConfig config;
        private bool useViewport = true;

        //------------------------------------------------------------------------------------------
        private TVProgramsPlayerSettings()
        {
            config = TVProgramsConfig.Instance;

            // Copied once; later config changes are not reflected in this field.
            useViewport = config.UseViewportWithInternalPlayer;
        }

        //--------------------------------------------------------------------------------------
        public bool UseViewport {
            get
            {
                return useViewport;
            }
            set
            {
                if (useViewport != value)
                {
                    useViewport = value;
                    Notify("UseViewport");
                }

                // Update config also
                if (config.UseViewportWithInternalPlayer != value)
                {
                    // The config is written only when enabling: turning the viewport off changes
                    // this instance's value but leaves a true config value as it is.
                    if (value) // Enable it in config
                    {
                        config.UseViewportWithInternalPlayer = true;
                    }
                }
            }
        }

        //-----------------------------------------------------------------------------------------
        public bool ShowZoomingOptionDialog
        {
            get
            {
                return config.ShowViewportOptionDialog;
            }

            set
            {
                // No local copy is kept, so this always reflects the current config value.
                if (config.ShowViewportOptionDialog != value)
                {
                    config.ShowViewportOptionDialog = value;
                    Notify("ShowZoomingOptionDialog");
                }
            }
        }

        //------------------------------------------------------------------------------------------
        public bool UseInternalPlayer
        {
            get
            {
                return config.PlayWithTormeraPlayer;
            }

            set
            {
                if (config.PlayWithTormeraPlayer != value)
                {
                    config.PlayWithTormeraPlayer = value;
                    Notify("UseInternalPlayer");

                    // Activate zooming
                    if (value)
                    {
                        // Instance is this same object, since the constructor is private.
                        Instance.showZoomActivationDialogIfNecessary();
                    }

                    // Runs after every change, on or off, and requires
                    // GlobalItemDisplayDataModel.Instance.CurrentDisplayItem to be non-null.
                    SolneTor.GlobalItemDisplayDataModel.Instance.CurrentDisplayItem.onTVProgramDefaultPlayerChanged();
                }
            }
        }

        //------------------------------------------------------------------------------------------
        public bool UserPressesRecordThroughBrowserBtn { set; get; }

        //------------------------------------------------------------------------------------------
        private Action showActivateZoomDialogAction = null;
        /// <summary>
        /// A later call replaces the earlier callback; passing null turns the dialog off.
        /// </summary>
        public void setShowActivateZoomDialogAction(Action action)
        {
            showActivateZoomDialogAction = action;
        }

        //------------------------------------------------------------------------------------------
        public void showZoomActivationDialogIfNecessary()
        {
            // Does nothing while no callback is registered.
            if (showActivateZoomDialogAction != null)
            {
                showActivateZoomDialogAction.Invoke();
            }
        }
    }
}
