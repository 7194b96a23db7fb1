/*
 * Exposes the wish-hunting options read from CMusicFinderConfig.Instance as the bitrate ranges
 * that AutoRip.IRadioWishSettings asks for. The constructor loads four config values, and each
 * Observer property derives its answer from them on every read. A stored minimum of -1 becomes a
 * concrete lower bound. When MP3 is disabled, the MP3 range collapses to 0.
 */
using ManagedInterfaces;
using ManagedConfig;
using IxroVex.Utils;


namespace IxroVex.AutoRipContext
{
    public class RadioWishHuntingSettings : AutoRip.IRadioWishSettings
    {
        public RadioWishHuntingSettings()
        {
            LoadFromConfig();
        }

        /// <summary>
        /// Upper bound reported by both Observer max properties when they are not gated to 0.
        /// </summary>
        public static readonly int MAX_MP3_BITRATE = 640;
        public static readonly int MAX_AAC_BITRATE = 640;

        public bool EnableMP3WishHunting { set; get; }
        public bool EnableAACWishHunting { set; get; }
        public int MinMP3WishHuntingBitrate { set; get; }
        public int MinAACWishHuntingBitrate { set; get; }

        /// <summary>
        /// Reads all four values in one pass; calling it again refreshes the cached copies after
        /// the config changes.
        /// </summary>
        public void LoadFromConfig()
        {
            EnableMP3WishHunting = CMusicFinderConfig.Instance.RadioWishHuntingMP3;
            EnableAACWishHunting = CMusicFinderConfig.Instance.RadioWishHuntingAAC;
            MinMP3WishHuntingBitrate = CMusicFinderConfig.Instance.RadioWishHuntingMP3MinBitrate;
            MinAACWishHuntingBitrate = CMusicFinderConfig.Instance.RadioWishHuntingAACMinBitrate;
        }

        public int ObserverMaxMp3Bitrate
        {
            get
            {
                // With MP3 disabled, both MP3 bounds read 0, which makes the range empty.
                if (EnableMP3WishHunting == false)
                {
                    return 0;
                }
                return MAX_MP3_BITRATE;
            }
        }

        public int ObserverMinMp3Bitrate
        {
            get
            {
                if (EnableMP3WishHunting == false)
                {
                    return 0;
                }
                // A stored -1 becomes 1, so the minimum is always a positive bitrate.
                if (MinMP3WishHuntingBitrate == -1)
                {
                    return 1;//not -1, but real min
                }
                return MinMP3WishHuntingBitrate;
            }
        }

        /// <summary>
        /// Unlike the MP3 bounds, neither AAC bound checks the enable flag; callers read
        /// ObserverIsAacEnabled for that.
        /// </summary>
        public int ObserverMaxAacBitrate
        {
            get
            {
                return MAX_AAC_BITRATE;//for now treat same as MP3
            }
        }

        public int ObserverMinAacBitrate
        {
            get
            {
                // A stored -1 becomes 8 here, a different floor from the MP3 value of 1.
                if (MinAACWishHuntingBitrate == -1)
                {
                    return 8;//not -1, but real min
                }
                return MinAACWishHuntingBitrate;
            }
        }


        public bool ObserverIsAacEnabled
        {
            get
            {
                return EnableAACWishHunting;
            }
        }
    }
}
