/*
 * Asks a discovery server for the list of server addresses to use and retries through two fallback
 * phases. Initialize must run once before DiscoverServers; it stores the account provider, a URL
 * built from the country code and discovery host, and a shared dictionary of client identity
 * fields that every request posts. DiscoverServers refreshes the username in that dictionary and
 * sends one DiscoveryAPI request under a lock. getRequestUrl first targets a randomly chosen
 * resolved IP address and, after repeated web errors, numbered variants of the host name.
 * ProcessJSON turns the server array of the reply into a list of strings.
 */
using BelsaTra.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;

namespace IxroVex.TormeraServerAPI
{


    /// <summary>
    /// implementation of discovery api client
    /// (non generated code)
    /// </summary>
    public class DiscoveryAPI : TormeraServerBaseAPI
    {
        /// <summary>
        /// A second call throws; a non-empty mainRequestUrl is what marks the class as initialized.
        /// </summary>
        public static void Initialize(ManagedInterfaces.ITormeraConfig tormeraConfig, ManagedInterfaces.ITormeraLoginAccountProvider tormeraLoginAccountProvider)
        {
            if (!String.IsNullOrEmpty(mainRequestUrl))
            {
                throw new InvalidOperationException("DiscoveryAPI has been already initialized!");
            }

            accountProvider = tormeraLoginAccountProvider;

            mainRequestUrl = createMainRequestUrl(tormeraConfig.getCommonConfig());
            commonRequestData = createCommonRequestData(tormeraConfig);
        }

        private static string createMainRequestUrl(ManagedInterfaces.ICommonConfig commonConfig)
        {
            string countryCode = commonConfig.getCountryCodeFromServer();
            string discoveryServerUrl = commonConfig.getTormeraDiscoveryServer();
            // With country code "de" the host becomes "de." followed by the discovery server, and
            // an empty code gives the prefix "xx."; the path is /API_VERSION/discovery/.
            UriBuilder requestUrlBuilder = new UriBuilder("http", String.Format("{0}.{1}", String.IsNullOrEmpty(countryCode) ? "xx" : countryCode, discoveryServerUrl))
            {
                Path = String.Format("/{0}/discovery/", API_VERSION)
            };

            return requestUrlBuilder.Uri.AbsoluteUri;
        }

        private static Dictionary<string, object> createCommonRequestData(ManagedInterfaces.ITormeraConfig tormeraConfig)
        {
            return new Dictionary<string, object>()
            {
                {"tormera_kind", TormeraInfo.Instance.TormeraKind},
                {"tormera_version", TormeraInfo.Instance.AppVersion},
                {"user_uuid", tormeraConfig.getCommonConfig().getAnonymousLoginUsername()},
                {"machine_uuid", TormeraInfo.Instance.GetUUID()},

                //the parameters are added empty here and will be replaced if set
                {"location",""},
                {"username",""}
            };
        }

        /// <summary>
        /// Serializes DiscoverServers, which writes the shared commonRequestData before each
        /// request.
        /// </summary>
        private static Object syncObj = new Object();
        private static String mainRequestUrl = string.Empty; //to be set through initialize
        private static Dictionary<string, Object> commonRequestData = null;
        private static ManagedInterfaces.ITormeraLoginAccountProvider accountProvider = null;

        /// <summary>
        /// Per-instance retry state: the host-resolving phase comes first, then the numbered-domain
        /// phase.
        /// </summary>
        private Boolean useHostResolving = true;
        private int retryCount = 0;
        private const int MAX_RETRY_WITH_HOST_RESOLVING = 5;
        private const int MAX_RETRY_WITH_DIFFERENT_DOMAINS = 5;



        /// <summary>
        /// The POST body is commonRequestData as it stands at construction, so DiscoverServers
        /// updates username before creating the instance; Response starts as an empty list.
        /// </summary>
        DiscoveryAPI()
            : base(TormeraServerBaseAPI.POST(String.Empty, String.Empty, commonRequestData, false))
        {
            Response = new List<String>();
        }

        protected override Uri getRequestUrl()
        {
            if (useHostResolving)
            {
                return ResolveHostname(mainRequestUrl);
            }
            else
            {
                UriBuilder uriBuilder = new UriBuilder(mainRequestUrl);
                // Inserts retryCount+1 after the first two characters of the host, right after a
                // two-letter prefix, so "xx.host" becomes "xx1.host", then "xx2.host" and so on.
                uriBuilder.Host = uriBuilder.Host.Insert(2, (retryCount + 1).ToString());
                return uriBuilder.Uri;
            }
        }

        /// <summary>
        /// Looks up the host in DNS, picks one address at random and puts it in place of the host
        /// name; any exception, including one from an empty address list, makes it return null.
        /// </summary>
        private static Uri ResolveHostname(string requestUrl)
        {
            try
            {
                UriBuilder uriBuilder = new UriBuilder(requestUrl);
                IPHostEntry ipHostEntry = Dns.GetHostEntry(uriBuilder.Host);
                Random randomNumGenerator = new Random();
                int randomIndex = randomNumGenerator.Next(ipHostEntry.AddressList.Length);
                uriBuilder.Host = ipHostEntry.AddressList[randomIndex].ToString();
                return new Uri(uriBuilder.Uri.AbsoluteUri);
            }
            catch (Exception)
            {

            }

            return null;
        }

        protected override object ProcessJSON(string jsonString)
        {
            var rootElement = fastJSON.JSON.Instance.Parse(jsonString) as Dictionary<string, object>;
            // Expects a root object whose server member is an array of strings; Cast<string>
            // throws if an element is not a string.
            return (rootElement["server"] as System.Collections.ArrayList).Cast<string>().ToList();
        }

        /// <summary>
        /// Only WebExceptions are retried. In the resolving phase the first try plus four retries
        /// run; the fifth failure resets retryCount and switches to numbered domains, which try
        /// hosts with 1 through 5 inserted; the failure after that ends retrying.
        /// </summary>
        protected override void HandleError(object sender, DoWorkEventArgs e)
        {
            if (Error.Exception is WebException)
            {
                retryCount++;
                if (useHostResolving)
                {
                    if (retryCount < MAX_RETRY_WITH_HOST_RESOLVING)
                    {
                        Request();
                    }
                    else
                    {
                        retryCount = 0;
                        useHostResolving = false;
                        Request();
                    }
                }
                else
                {
                    if (retryCount < MAX_RETRY_WITH_DIFFERENT_DOMAINS)
                    {
                        Request();
                    }
                }
            }
        }

        public static List<String> DiscoverServers()
        {
            lock (syncObj)
            {
                if (String.IsNullOrEmpty(mainRequestUrl))
                {
                    throw new InvalidOperationException("DiscoveryAPI has NOT been initialized yet!");
                }

                // Takes the current account's username on every call, so an account change shows
                // up in the next request.
                commonRequestData["username"] = accountProvider.getCurrentAccount().Username; //to keep it updated at runtime

                DiscoveryAPI api = new DiscoveryAPI();
                List<String> result = api.Request() as List<String>;

                // An empty list sets the global no-internet flag, and the empty list is still
                // returned.
                if (result.Count == 0)
                {
                    InternetStatus.Instance.NoInternetAvailable = true;
                }

                return result;
            }
        }
    }
}
