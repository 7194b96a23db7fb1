/*
 * Fetches episode details from the server's broadcastepisode endpoint and copies them into small
 * result classes for TV playback, podcast playback and podcast download. getEpisodeInfo sends a
 * GET synchronously and casts the response to the expected episode type, which gives null when the
 * response is missing or of another type. The TV variant always returns an object, filled with
 * defaults when nothing was found, while both podcast variants return null in that case.
 * getSubscribedEpisodes instead returns an unsent request.
 */
using jData.broadcast.podcast;
using jData.broadcast.tv;
using System;
using System.Windows;
using System.Text.RegularExpressions;
namespace IxroVex.TormeraServerAPI
{
    public class TVPrograms_PlayingInfo
    {
        /// <summary>
        /// Null when the episode gave no usable viewport.
        /// </summary>
        public Int32Rect? viewport;
        public string playableUrl = String.Empty;
    }

    public class PodcastEpisode_PlayingInfo
    {
        public bool isHtml;
        public string url = String.Empty;
        public string episodeName = String.Empty;
        public string episodeUID = String.Empty;
        public string podcastUID = String.Empty;
    }

    public class PodcastEpisode_DownloadInfo
    {
        public bool isVideo;
        public string url = String.Empty;
        public string podcastName = String.Empty;
        public string episodeName = String.Empty;
        public string podcastUrl = String.Empty;
        public string episodeDescription = String.Empty;
        public string podcastLogo = String.Empty;
    }

    public class BroadcastEpisodeAPI : TormeraServerBaseAPI
    {

        private BroadcastEpisodeAPI(TormeraServerBaseAPI apiBase) : base(apiBase) { }

        /// <summary>
        /// The class constraint is what allows the as cast, which turns a response of the wrong
        /// type into null instead of throwing.
        /// </summary>
        static T getEpisodeInfo<T>(string episodeUID) where T: class
        {
            TormeraServerBaseAPI baseApi0 = TormeraServerBaseAPI.GET("", "broadcastepisode/" + episodeUID + "/episode");
            baseApi0.Request();
            return baseApi0.Response as T;
        }

        public static TVPrograms_PlayingInfo getTVPlayingInfo(string playingEpisodeUID)
        {            
            TVPrograms_PlayingInfo returnInfo = new TVPrograms_PlayingInfo();

            // A null or empty uid skips the request and returns an object with an empty
            // playableUrl and no viewport.
            if (!String.IsNullOrEmpty(playingEpisodeUID))
            {
                jData.broadcast.tv.EpisodeDownload info = getEpisodeInfo<jData.broadcast.tv.EpisodeDownload>(playingEpisodeUID);
                if (info != null)
                {
                    returnInfo.playableUrl = info.url;
                    if (!String.IsNullOrEmpty(info.viewport))
                    {
                        // Expects four comma-separated integers as x, y, width and height, e.g.
                        // "10,20,640,480" gives Int32Rect(10, 20, 640, 480); any other count
                        // leaves viewport null.
                        string[] viewportParts = info.viewport.Split(",".ToCharArray());
                        if (viewportParts.Length == 4)
                        {
                            // A part that int.Parse rejects, e.g. "10,20,abc,480", is swallowed,
                            // so viewport stays null while playableUrl remains set.
                            try
                            {
                                returnInfo.viewport = new Int32Rect(int.Parse(viewportParts[0]), int.Parse(viewportParts[1]), int.Parse(viewportParts[2]), int.Parse(viewportParts[3]));
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }            

            return returnInfo;
        }

        public static PodcastEpisode_PlayingInfo getPodcastEpisodePlayingInfo(string episodeUID)
        {
            PodcastEpisode_PlayingInfo returnInfo = null;

            var info = getEpisodeInfo<jData.broadcast.podcast.EpisodeDownload>(episodeUID);
            if (info != null)
            {
                returnInfo = new PodcastEpisode_PlayingInfo();
                returnInfo.url = info.url;
                returnInfo.isHtml = IsHtml(info.mediaType, info.url);
                returnInfo.episodeName = info.episodeName;
                returnInfo.episodeUID = info.episodeUID;
                returnInfo.podcastUID = info.podcastUID;
            }

            return returnInfo;
        }

        /// <summary>
        /// Returns true for mediaType "html". For "undefined" it checks the URL, where the
        /// unanchored pattern matches ".htm" anywhere, e.g. "a/page.html?x=1" or "a.htm". Any other
        /// media type, such as "audio", gives false whatever the URL is.
        /// </summary>
        private static bool IsHtml(string mediaType, string Url) 
        {
            if (mediaType == "html") { return true; }

            if ((mediaType == "undefined") && Regex.IsMatch(Url, ".*\\.htm(l)?"))
            {
                return true;
            }
            else
            {
                return false;
            }            
        }



        public static PodcastEpisode_DownloadInfo getPodcastEpisodeDownloadInfo(string episodeUID)
        {
            PodcastEpisode_DownloadInfo returnInfo = null;

            var info = getEpisodeInfo<jData.broadcast.podcast.EpisodeDownload>(episodeUID);
            if (info != null)
            {
                returnInfo = new PodcastEpisode_DownloadInfo();
                returnInfo.url = info.url;
                returnInfo.podcastName = info.podcastName;
                returnInfo.episodeName = info.episodeName;
                returnInfo.podcastUrl = info.web;
                returnInfo.episodeDescription = info.episodeDescription;
                returnInfo.podcastLogo = info.logo;
                // isVideo is true only for the exact media type "video"; podcastUrl is taken from
                // the web field.
                returnInfo.isVideo = (info.mediaType == "video");
            }

            return returnInfo;
        }

        public static BroadcastEpisodeAPI getSubscribedEpisodes()
        {
            // Returns the request unsent, unlike the info methods above.
            TormeraServerBaseAPI baseApi0 = TormeraServerBaseAPI.GET("", "broadcastepisode/subscribedepisodes");
            return new BroadcastEpisodeAPI(baseApi0);
        }
   
    }
}
