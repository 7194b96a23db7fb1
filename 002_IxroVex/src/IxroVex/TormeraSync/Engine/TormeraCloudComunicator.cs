/*
 * Talks over HTTP to the sync server's storage area for one collection, turning lists of
 * WeaveBasicObject records into JSON requests and JSON replies back into records. Every public
 * call builds a collection URL with BuildUrl, makes a request with the account's authentication
 * header through CreateRequest, and reads the reply through GetResponse, which WriteRequest also
 * uses after sending a body. Failures never throw to the caller: they are logged, an HTTP 401 seen
 * in the exception message fires the authentication callback, and the call yields an empty string.
 * A TLS authentication failure also schedules the certificate callback on the UI dispatcher.
 */
using fastJSON;
using ManagedInterfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Authentication;
using System.Text;

using BelsaTra.Utils;
using BelsaTra.BaseServices.DebugUtils;
using BelsaTra.BaseServicesNet;

namespace IxroVex.TormeraSync.Engine
{
  public class TormeraCloudComunicator
  {
    /// <summary>
    /// Supplies the base URL, user name and authentication header for every request.
    /// </summary>
    private ITormeraLoginAccount userAccount;
    /// <summary>
    /// Its name becomes the storage path segment, so one communicator serves exactly one
    /// collection.
    /// </summary>
    private eCollection collection;
    private TormeraSync.AuthenticationFailedDelegate authenticationFailed;
    private CertificationValidationFailedDelegate certificationFailedCallback;
    /// <summary>
    /// Not so nice 'copy' of serializeNullvalues from global JSON-Object.
    /// </summary>
    private bool serializeNullValues = JSON.Instance.SerializeNullValues;

    /**
     * Use this accessor to access the accounts related to the communicator.
     */
    public ITormeraLoginAccount UserAccount
    {
      get { return userAccount; }
    }

    /// <summary>
    /// When non-empty, sent as the resource header on POST and PUT only.
    /// </summary>
    private string uuid = String.Empty;

    public TormeraCloudComunicator(ITormeraLoginAccount userAccount, eCollection col, string id, TormeraSync.AuthenticationFailedDelegate deleg, CertificationValidationFailedDelegate certFailedCallback, bool serializeNullValues)
    {
      this.userAccount = userAccount;
      this.collection = col;
      this.authenticationFailed = deleg;
      this.certificationFailedCallback = certFailedCallback;
      this.uuid = id;
      this.serializeNullValues = serializeNullValues;
    }

    /// <summary>
    /// Leaves the uuid empty and both callbacks null, so no resource header is sent and failures
    /// are only logged; serializeNullValues keeps the global JSON setting.
    /// </summary>
    public TormeraCloudComunicator(ITormeraLoginAccount userAccount, eCollection col)
    {
      this.userAccount = userAccount;
      this.collection = col;
    }


    private enum eMethod
    {
      GET,
      PUT,
      POST,
      DELETE,

    }

    /// <summary>
    /// The authentication header is added before anything else so that every method, including
    /// DELETE, is authenticated.
    /// </summary>
    private WebRequest CreateRequest(string url, eMethod mh)
    {
      WebRequest request = WebRequest.Create(url);
      request.Headers.Add(userAccount.AuthenticationHeader);

      if (!string.IsNullOrEmpty(uuid))
      {
        if (mh == eMethod.POST || mh == eMethod.PUT)
        {
          /*
           * Add some header that contains the id of the resource only if the data modification is done by a put or post operation.
           */
          request.Headers.Add(string.Format("X-TORMERA-EVENT-RESOURCE: {0}", uuid));
        }
      }
      // The enum member names match the HTTP verbs exactly, so ToString gives "GET", "PUT", "POST"
      // or "DELETE".
      request.Method = mh.ToString();
      return request;
    }

    /// <summary>
    /// Sends the body and then reads the reply; on any exception, including one from GetResponse
    /// rethrown by nothing, the result is an empty string.
    /// </summary>
    private string WriteRequest(WebRequest request, string requestMessage)
    {
      try
      {
        Stream requestStream = request.GetRequestStream();
        StreamWriter streamWriter = new StreamWriter(requestStream);
        streamWriter.Write(requestMessage);
        streamWriter.Flush();
        requestStream.Close();

        var response = GetResponse(request);
        return response;
      }
      catch (System.Exception e)
      {
        Logger.Instance().WriteLog(LogLevels.ERROR, e.Message);
        // The 401 status is detected only by searching the exception message text.
        if (authenticationFailed != null && e.Message.Contains("401"))
        {
          authenticationFailed();
        }
      }

      return String.Empty;
    }

    /// <summary>
    /// Returns the whole reply body, or an empty string on any failure; the timing statistic is
    /// reported only when the body was read in full.
    /// </summary>
    private string GetResponse(WebRequest request)
    {
      string responseText = "";

      HttpWebResponse httpWebResponse = null;
      StreamReader streamreader = null;
      try
      {
        Stopwatch stopwatch = Stopwatch.StartNew();
        httpWebResponse = request.GetResponse() as HttpWebResponse;
        streamreader = new StreamReader(httpWebResponse.GetResponseStream());
        responseText = streamreader.ReadToEnd();
        UsageStatistics.ReportAggregateValue("SyncServerTimesMS", (int)stopwatch.ElapsedMilliseconds);
      }
      catch (System.Exception e)
      {
        Logger.Instance().WriteLog(LogLevels.ERROR, e.Message);
        if (authenticationFailed != null && e.Message.Contains("401"))
        {
          authenticationFailed();
        }

        // certificate validation fail cause logout and error popup
        if (e.InnerException is AuthenticationException && certificationFailedCallback != null)
        {
          // we only want to close tormera in weird cases, e.g. the server returned a faulty certificate or you have a proxy in between
          // close tormera delayed in an extra context
          Logger.Instance().WriteLog(LogLevels.ERROR, "AuthenticationException caught - Tormera will exit");
          // Deferred to the UI dispatcher so the callback runs outside this network call, which
          // may be on a worker thread.
          UIDispatcher.BeginInvoke(() =>
          {
            certificationFailedCallback();
          });
        }
      }
      finally
      {
        // Runs after both success and failure, so the response and reader are released even when
        // reading threw.
        if (httpWebResponse != null)
        {
          httpWebResponse.Close();
        }
        if (streamreader != null)
        {
          streamreader.Close();
        }
      }

      return responseText;
    }

    /// <summary>
    /// Builds BaseUrl + Username + "/storage/" + collection name + "/"; for BaseUrl "B/", user "u"
    /// and collection playlists this gives "B/u/storage/playlists/", so BaseUrl must carry its own
    /// trailing separator.
    /// </summary>
    private string BuildUrl()
    {
      StringBuilder strRq = new StringBuilder(userAccount.BaseUrl);
      strRq.Append(userAccount.Username);
      strRq.Append("/storage/");
      strRq.Append(collection.ToString());
      strRq.Append("/");

      return strRq.ToString();
    }

    protected string Get(string url)
    {
      using (new ScopedTraceNET(string.Format("--MEASURE_LOGIN-- TormeraCloudCommunicator::GetTormeraCloudCommunicator::Get({0})", url)))
      using (new ScopedTraceNET("TormeraCloudCommunicator::GetTormeraCloudCommunicator::Get"))
      {
        WebRequest request = CreateRequest(url, eMethod.GET);

        return GetResponse(request);
      }
    }

    protected string Put(string url, string wbo)
    {
      using (new ScopedTraceNET(string.Format("--MEASURE_LOGIN-- TormeraCloudCommunicator::Put({0}, {1} byte)", url, wbo.Length)))
      {
        WebRequest request = CreateRequest(url, eMethod.PUT);

        // To accelerate post times we disable expect 100 continue to avoid a round trip
        ((HttpWebRequest)request).ServicePoint.Expect100Continue = false;

        return WriteRequest(request, wbo);
      }
    }

    protected string Post(string url, string wbo)
    {

      using (new ScopedTraceNET(string.Format("--MEASURE_LOGIN-- TormeraCloudCommunicator::Post({0}, {1} byte)", url, wbo.Length)))
      {
        WebRequest request = CreateRequest(url, eMethod.POST);

        // To accelerate post times we disable expect 100 continue to avoid a round trip
        ((HttpWebRequest)request).ServicePoint.Expect100Continue = false;

        return WriteRequest(request, wbo);
      }
    }

    public List<WeaveBasicObject> GetWBOList(double newerThan)
    {
      // The invariant culture keeps the decimal point, so 1290035601.49 is sent as
      // "newer=1290035601.49" even under a locale that writes "1290035601,49".
      string url = BuildUrl() + "?full=true&sort=index&newer=" + newerThan.ToString(System.Globalization.CultureInfo.InvariantCulture);
      string result = Get(url);
      WBOToJSONConverter converter = new WBOToJSONConverter(serializeNullValues);
      return converter.ConvertBack(result);
    }

    public List<WeaveBasicObject> GetLastModifiedItems(int itemCount)
    {
      // Asks for the newest records first and caps them at itemCount, e.g. limit=20 returns at
      // most twenty records.
      string url = this.BuildUrl() + "?full=true&sort=newest&limit=" + itemCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
      string result = this.Get(url);
      WBOToJSONConverter converter = new WBOToJSONConverter(serializeNullValues);
      return converter.ConvertBack(result);
    }

    public TormeraCloudResponse UpdateWBO(List<WeaveBasicObject> wboList)
    {
      WBOToJSONConverter converter = new WBOToJSONConverter(serializeNullValues);
      string req = converter.Convert(wboList);

      string url = BuildUrl();
      // A list is posted to the collection URL itself; an empty reply yields a
      // TormeraCloudResponse whose Error is true.
      return new TormeraCloudResponse(Post(url, req));
    }

    public TormeraCloudResponse UpdateWBO(WeaveBasicObject wbo)
    {
      WBOToJSONConverter converter = new WBOToJSONConverter(serializeNullValues);
      string req = converter.Convert(wbo);

      // A single record is PUT to the collection URL followed by its id.
      string url = BuildUrl() + wbo.id;
      return new TormeraCloudResponse(Put(url, req));
    }

    /// <summary>
    /// Deletes the whole collection, not one record.
    /// </summary>
    public bool DeleteDataFromCollection()
    {
      string url = BuildUrl();
      WebRequest request = CreateRequest(url, eMethod.DELETE);
      // Only a reply body of exactly "true" counts as success; a failed request returns an empty
      // string and so gives false.
      if (GetResponse(request).Equals("true"))
      {
        return true;
      }
      return false;
    }
  }
}
