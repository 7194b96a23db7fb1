/*
 * Asks the server for the channels of the stored country and writes country, country list and
 * genres into shared static state. It then builds one channel object per entry and hands the
 * finished list to the business logic on the UI thread. The three private helpers read single
 * fields of the reply.
 */
namespace MusicTelevision
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    using IxroVex.Tabs;
    using IxroVex.TormeraServerAPI;
    using ManagedInterfaces;

    using BelsaTra.Utils;

    /// <summary>
    /// Loads the channel list of the current country from the server once the program is up (off the
    /// UI thread), caches the channel logos and hands the channels to the tab on the UI thread.
    /// </summary>
    public class MusicTelevisionDataLoader : IComponentThreadSafeOperations
    {
        private readonly MusicTelevisionBusinessLogic businessLogic;

        public MusicTelevisionDataLoader(MusicTelevisionBusinessLogic businessLogic)
        {
            this.businessLogic = businessLogic;
        }

        /// <summary>
        /// A failed request (logged by the API) leaves the lists as they are.
        /// </summary>
        public void execute()
        {
            MusicTelevisionGlobals globals = MusicTelevisionGlobals.Instance;
            // Any reply that is not a dictionary casts to null, so the method returns with nothing
            // changed.
            Dictionary<string, object> reply = MusicTelevisionAPI.getChannels(globals.CurrentCountry).Request() as Dictionary<string, object>;
            if (reply == null)
            {
                return;
            }
            // The country in the reply replaces the one that was asked for; a missing key gives an
            // empty string.
            globals.CurrentCountry = text(reply, "country");
            // SortedList keeps the countries ordered by key.
            globals.CountryDictionary = new SortedList<string, string>(texts(reply, "countries"));
            MusicTelevisionDataModel.Genres_Dictionary = texts(reply, "genres");
            // The folder is set only on the first run; a path already set is kept.
            if (string.IsNullOrEmpty(globals.MusicTelevisionUserFolderPath))
            {
                globals.MusicTelevisionUserFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BelsaTra", "MusicTelevision");
            }

            List<TelevisionChannel> channels = new List<TelevisionChannel>();
            // A null or non-list channels value gives no channels; OfType skips entries that are
            // not dictionaries.
            foreach (Dictionary<string, object> c in ((reply["channels"] as ArrayList) ?? new ArrayList()).OfType<Dictionary<string, object>>())
            {
                // Invariant culture reads "4.5" as 4.5 whatever the user's locale.
                TelevisionChannel channel = new TelevisionChannel(text(c, "name"), text(c, "genre"), text(c, "countryCode"), text(c, "url"),
                    Convert.ToDouble(c["rating"], CultureInfo.InvariantCulture), text(c, "description"), text(c, "logoURL"),
                    (eChannelSource)number(c, "channelSource"), Convert.ToBoolean(c["needsScroll"], CultureInfo.InvariantCulture),
                    number(c, "xOffset"), number(c, "yOffset"), number(c, "xVideoSize"), number(c, "yVideoSize"), number(c, "xMinTotalSize"), number(c, "yMinTotalSize"));
                channel.SourceURL = channel.URL;
                channel.IsPlayable = true;
                // Every channel gets the same reply-wide CDN values and user folder.
                channel.MakeLogo(text(reply, "cdnIdentifier"), text(reply, "cdnBaseURL"), globals.MusicTelevisionUserFolderPath);
                channels.Add(channel);
            }
            // execute runs off the UI thread, so the hand-over is queued there.
            UIDispatcher.BeginInvoke(() => businessLogic.setServerChannels(channels));
        }

        private static string text(Dictionary<string, object> values, string key)
        {
            object value;
            // An absent or null value gives "", for example when no description was sent.
            return values.TryGetValue(key, out value) && value != null ? value.ToString() : string.Empty;
        }

        private static int number(Dictionary<string, object> values, string key)
        {
            // The key is indexed directly; "12" and 12 both give 12.
            return Convert.ToInt32(values[key], CultureInfo.InvariantCulture);
        }

        private static Dictionary<string, string> texts(Dictionary<string, object> values, string key)
        {
            // A value that is not a dictionary gives an empty map; each entry becomes its ToString
            // text.
            Dictionary<string, object> map = values[key] as Dictionary<string, object> ?? new Dictionary<string, object>();
            return map.ToDictionary(kv => kv.Key, kv => kv.Value.ToString());
        }
    }
}
