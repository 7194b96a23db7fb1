using fastJSON;
using ManagedInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxroVex.TormeraSync.Engine
{
  public class TormeraCloudResponse
  {
    private Dictionary<string, Object> response = new Dictionary<string, object>();
    /// <summary>
    /// NaN stays when the field is missing or cannot be parsed.
    /// </summary>
    private double modified = double.NaN;
    private List<string> success = new List<string>();

    public TormeraCloudResponse(string jsonString)
    {
      // Empty or non-object JSON leaves the response dictionary empty, which Error then reports as
      // true.
      Dictionary<string, Object> parsedResponse = JSON.Instance.Parse(jsonString) as Dictionary<string, object>;
      if (parsedResponse != null)
      {
        response = parsedResponse;
      }
    }

    /// <summary>
    /// Get the response to a write,
    /// Description from the SampleCode:
    ///
    /// Example:
    /// {
    /// "modified": "1290035601.49",
    /// "success": ["{8fe92a14-9679-43ad-b15c-5483e23f25d3}"],
    /// "failed": {"bad_id::**invalid**":["Missing required field: id","Not a valid WBO identifier: **invalid**"]}
    /// }
    ///
    /// The response will always contain a modified timestamp which can be used for a subsequent If-Unmodified-Since header. Timestamps are in decimal seconds since the epoch.
    ///
    /// The success array will always contain the ids of the records which were succesfully saved.
    ///
    /// The failed hash will have an entry for every record which could not be saved. It will map ids to error messages. (These are human-readable error messages and should not be shown to the user). Finally, the failed hash will contain as many error messages as a given failure reason had records, so if you need more context, you can count the number of entries in the array.
    ///
    /// In the present implementation, errors in the authentication, input validation etc will always result in either 400 Bad Request or 403 Forbidden HTTP error response. However, a success response will always be inside an HTTP 200 code. In other words, the HTTP response codes only signal complete failure to process requests, while transaction-level success/failure is signaled through these structured JSON response messages.
    /// </summary>
    public double Modified
    {
      get
      {
        if (response.ContainsKey("modified"))
        {
          try
          {
            // A modified value that is not a string gives null here and makes Parse throw; the
            // exception is swallowed and the previous value stays.
            modified = Double.Parse(response["modified"] as String, System.Globalization.CultureInfo.InvariantCulture);
          }
          catch (Exception)
          {
          }
          // The key is removed after the first read, so later reads return the cached value and
          // shrink the count that Error checks.
          response.Remove("modified");
        }
        return modified;
      }
    }
    /// <summary>
    /// Get the id that were succesfully saved
    /// Description from Sample Code:
    /// Example:
    /// {
    /// "modified": "1290035601.49",
    /// "success": ["{8fe92a14-9679-43ad-b15c-5483e23f25d3}"],
    /// "failed": {"bad_id::**invalid**":["Missing required field: id","Not a valid WBO identifier: **invalid**"]}
    /// }
    ///
    /// The response will always contain a modified timestamp which can be used for a subsequent If-Unmodified-Since header. Timestamps are in decimal seconds since the epoch.
    ///
    /// The success array will always contain the ids of the records which were succesfully saved.
    ///
    /// The failed hash will have an entry for every record which could not be saved. It will map ids to error messages. (These are human-readable error messages and should not be shown to the user). Finally, the failed hash will contain as many error messages as a given failure reason had records, so if you need more context, you can count the number of entries in the array.
    ///
    /// In the present implementation, errors in the authentication, input validation etc will always result in either 400 Bad Request or 403 Forbidden HTTP error response. However, a success response will always be inside an HTTP 200 code. In other words, the HTTP response codes only signal complete failure to process requests, while transaction-level success/failure is signaled through these structured JSON response messages.
    /// </summary>
    public List<string> Success
    {
      get
      {
        if (response.ContainsKey("success"))
        {
          try
          {
            // A success value that is not an array, or holds a non-string, stops the loop; ids
            // added before that stay.
            foreach (string str in response["success"] as System.Collections.ArrayList)
            {
              success.Add(str);
            }
          }
          catch (Exception)
          {
          }
          // Removed after the first read so ids are not added twice; later calls return the same
          // list.
          response.Remove("success");
        }
        return success;
      }
    }

    /// <summary>
    /// Reads before Modified or Success have removed their keys; after both, a valid response can
    /// show as an error.
    /// </summary>
    public bool Error { get { return (response.Count == 0); } }
  }
}
