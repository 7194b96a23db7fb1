/*
 * Keeps a process-wide table of discovered AirPlay receivers, keyed by a display name and mapped
 * to their network endpoint. Zero-configuration discovery callbacks feed addService and
 * removeService, which rewrite the table under a lock and then refresh the bindable detection flag
 * and name list that views bind to. getDeviceEndPoint and getAllDevicesDisplayNames read the same
 * table under the same lock. The single instance is created in the static constructor.
 */
using System.Collections.Generic;
using System.Linq;
using ManagedInterfaces;
using Network.ZeroConf;
using BelsaTra.Utils;
using Network.Dns;

namespace IxroVex
{
  public class AirplayDataModel: BindableObject
  {
    #region public static

    public static AirplayDataModel Instance  { get; private set; }

    static AirplayDataModel()
    {
      Instance = new AirplayDataModel();
    }

    // use AirplayDataModel.Instance
    protected AirplayDataModel()
    {
    }

    #endregion

    #region public properties

    private bool isAirplayDetected = false;

    public bool IsAirplayDetected
    {
      get
      {
        return isAirplayDetected;
      }

      private set
      {
        this.SetAndNotify(ref isAirplayDetected, value, "IsAirplayDetected");
      }
    }

    private string currentAirplayDevice = string.Empty;

    public string CurrentAirplayDevice
    {
      get
      {
        return currentAirplayDevice;
      }

      set
      {
        this.SetAndNotify(ref currentAirplayDevice, value, "CurrentAirplayDevice");
      }
    }

    private List<string> airplayDeviceNames;

    public List<string> AirplayDeviceNames
    {
      get
      {
        return airplayDeviceNames;
      }

      private set
      {
        this.SetAndNotify(ref airplayDeviceNames, value, "AirplayDeviceNames");
      }
    }

    /// <summary>
    /// Returns a copy of the keys taken under the lock, so callers can enumerate it while discovery
    /// keeps changing the table.
    /// </summary>
    public IList<string> getAllDevicesDisplayNames()
    {
      lock (allDevices)
      {
        return allDevices.Keys.ToList();
      }
    }

    /// <summary>
    /// Unknown names give null, and so does the leading empty entry of AirplayDeviceNames unless a
    /// device bears that name.
    /// </summary>
    public EndPoint getDeviceEndPoint(string deviceDisplayName)
    {
      lock (allDevices)
      {
        if (allDevices.ContainsKey(deviceDisplayName))
        {
          return allDevices[deviceDisplayName];
        }
      }

      return null;
    }

    private Dictionary<string, EndPoint> allDevices = new Dictionary<string, EndPoint>();
    #endregion

    #region public methods

    /// <summary>
    /// Uses the endpoint's first domain name alone when it equals the service's first host name,
    /// otherwise appends the host in parentheses, e.g. domain "den" and host "tv" give "den(tv)".
    /// Add and remove both build keys this way, so the two must stay in step.
    /// </summary>
    private string getDisplayName(IService service, EndPoint endPoint)
    {
      if (service.HostName[0] == endPoint.DomainName[0])
      {
        return endPoint.DomainName[0];
      }

      return endPoint.DomainName[0] + "(" + service.HostName[0] + ")";
    }

    public void addService(IService service)
    {
      if (service.Addresses != null)
      {
        lock (allDevices)
        {
          foreach (EndPoint endPoint in service.Addresses)
          {
            // Endpoints without any address are skipped; a repeated display name overwrites the
            // earlier endpoint instead of adding a second entry.
            if (endPoint.Addresses != null && endPoint.Addresses.Count > 0)
            {
              Logger.Instance().WriteLog(LogLevels.llInfo, string.Format("BONJOUR detected service='{0}', endpoint='{1}', IPV4 address='{2}', port='{3}'", service.HostName, endPoint.DomainName, endPoint.Addresses[0], endPoint.Port));
              allDevices[getDisplayName(service, endPoint)] = endPoint;
            }
          }

          AirplayDataModel.Instance.IsAirplayDetected = (allDevices.Count > 0);
          // The empty name first: this computer, which useAirplayDevice takes as no receiver.
          AirplayDataModel.Instance.AirplayDeviceNames = new[] { string.Empty }.Concat(allDevices.Keys).ToList();
        }
      }
    }

    /// <summary>
    /// Returns true when any removed key equals CurrentAirplayDevice, so the caller can react to
    /// losing the receiver in use. Keys are removed whether or not they were ever added;
    /// Dictionary.Remove ignores a missing key.
    /// </summary>
    public bool removeService(IService service)
    {
      bool isCurrentDevice = false;
      
      if (service.Addresses != null)
      {
        lock (allDevices)
        {
          foreach (EndPoint endPoint in service.Addresses)
          {
            Logger.Instance().WriteLog(LogLevels.llInfo, string.Format("BONJOUR removed service='{0}', endpoint='{1}'", service.HostName, endPoint.DomainName));
            isCurrentDevice = isCurrentDevice || CurrentAirplayDevice == getDisplayName(service, endPoint);
            allDevices.Remove(getDisplayName(service, endPoint));
          }

          AirplayDataModel.Instance.IsAirplayDetected = (allDevices.Count > 0);
          AirplayDataModel.Instance.AirplayDeviceNames = new[] { string.Empty }.Concat(allDevices.Keys).ToList();
        }
      }

      return isCurrentDevice;
    }

    private bool isAirplayActive = false;

    public bool IsAirplayActive
    {
      get
      {
        return isAirplayActive;
      }

      set
      {
        this.SetAndNotify(ref isAirplayActive, value, "IsAirplayActive");
      }
    }

    #endregion
  }
}
