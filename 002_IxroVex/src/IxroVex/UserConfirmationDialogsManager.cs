/*
 * Holds the config and three optional callbacks that decide whether a legal warning is shown for
 * searching music records, for music wishes and for saving music.
 * InitializeUserConfirmationDialogsManager and the matching setter must both run before a show
 * method can return true. Each show method returns false while its callback or the config is still
 * null, and otherwise returns the callback's answer for the common config.
 */
using jData.media;
using Dialog_API;
using ManagedInterfaces;

namespace IxroVex
{
    public class UserConfirmationDialogsManager
    {
        private static ITormeraConfig tormeraConfig = null;

        public delegate bool LegalWarningAction(ICommonConfig icc);
        private static LegalWarningAction action_LegalWarning_SearchMusicRecord = null;
        private static LegalWarningAction action_LegalWarning_MusicWishes = null;
        private static LegalWarningAction action_LegalWarning_SaveMusic = null;

        public static void InitializeUserConfirmationDialogsManager(ITormeraConfig ac)
        {
            tormeraConfig = ac;
        }

        public static void set_LegalWarning_SearchMusicRecord_Delegate(LegalWarningAction action)
        {
            action_LegalWarning_SearchMusicRecord = action;
        }
        public static bool showLegalWarning4SearchMusicRecord()
        {
            // The && chain short-circuits, so neither the callback nor getCommonConfig is called
            // when either one is missing.
            return action_LegalWarning_SearchMusicRecord != null && tormeraConfig != null &&
                   action_LegalWarning_SearchMusicRecord(tormeraConfig.getCommonConfig());
        }

        public static void set_LegalWarning_MusicWishes_Delegate(LegalWarningAction action)
        {
            action_LegalWarning_MusicWishes = action;
        }
        public static bool showLegalWarning4MusicWishes()
        {
            return action_LegalWarning_MusicWishes != null && tormeraConfig != null &&
                   action_LegalWarning_MusicWishes(tormeraConfig.getCommonConfig());
        }

        public static void set_LegalWarning_SaveMusic_Delegate(LegalWarningAction action)
        {
            action_LegalWarning_SaveMusic = action;
        }
        public static bool showLegalWarning4SaveMusic()
        {
            return action_LegalWarning_SaveMusic != null && tormeraConfig != null &&
                   action_LegalWarning_SaveMusic(tormeraConfig.getCommonConfig());
        }
    }
}
