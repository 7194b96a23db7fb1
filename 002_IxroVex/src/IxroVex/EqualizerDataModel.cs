/*
 * Keeps the ten-band equalizer settings in one shared instance and forwards changes to an
 * IEqualizerBusinessLogic set from outside. Band values are written through VolumeValues,
 * ValuesAsString or resetAllValues; the first and last of these notify the view and call
 * onVolumeValuesChanged. onPlayingStarted shows the equalizer as used at once and, two seconds
 * later, asks the business logic whether the playing item really uses it.
 */
using System;
using System.Linq;
using ManagedInterfaces;
using System.Timers;
using System.Globalization;

namespace IxroVex
{
  public class EqualizerDataModel: BindableObject
  {
    #region public static

    public enum State
    {
      EqualizerOff,
      EqualizerOnButUnused,
      EqualizerOnAndUsed,
    }

    public const double MaxValue = 12;
    public const int FrequencyBandsCount = 10;

    public static EqualizerDataModel Instance { get; private set; }

    static EqualizerDataModel()
    {
      Instance = new EqualizerDataModel();
    }

    protected EqualizerDataModel()
    {
      this.EqualizerBusinessLogic = null;

      for(int i = 0; i < FrequencyBandsCount; i++)
      {
        volumeValues[i] = 0;
      }

      playingStartedTimer.Elapsed += new ElapsedEventHandler(playingStartedTimer_Elapsed);
    }

    #endregion

    #region public members

    public IEqualizerBusinessLogic EqualizerBusinessLogic { get; set; }

    /// <summary>
    /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the property update in the
    /// handler happens off the UI thread.
    /// </summary>
    private Timer playingStartedTimer = new Timer();
    private bool isUsedByCurrentPlayingItem = true;

    public bool IsUsedByCurrentPlayingItem
    {
      get
      {
        return isUsedByCurrentPlayingItem;
      }

      private set
      {
        this.SetAndNotify(ref isUsedByCurrentPlayingItem, value, "IsUsedByCurrentPlayingItem");
      }
    }

    public void onPlayingStarted()
    {
      // Restarting drops any pending check from an earlier item, so only the last start within two
      // seconds is checked.
      this.playingStartedTimer.Stop();
      this.IsUsedByCurrentPlayingItem = true;

      playingStartedTimer.Interval = 2000; // ms
      playingStartedTimer.Start();
    }

    void playingStartedTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
      // Stopping here makes the check run once per onPlayingStarted.
      playingStartedTimer.Stop();

      // EqualizerBusinessLogic must be set before playback starts, since this call does not check
      // for null.
      this.IsUsedByCurrentPlayingItem = EqualizerBusinessLogic.isEqualizerUsedByCurrentPlayingItem();
    }

    private bool isEqualizerActive = false;

    public bool IsEqualizerActive
    {
      get
      {
        return isEqualizerActive;
      }

      set
      {
        // Notification and onActiveStatusChanged happen only on a real change.
        if (isEqualizerActive != value)
        {
          isEqualizerActive = value;

          base.Notify("IsEqualizerActive");

          if (null != EqualizerBusinessLogic)
          {
            EqualizerBusinessLogic.onActiveStatusChanged();
          }
        }
      }
    }

    private double[] volumeValues = new double[FrequencyBandsCount];

    public double[] VolumeValues
    {
      get
      {
        return volumeValues;
      }

      // Updates the stored array in place, band by band: a value outside plus or minus MaxValue is
      // skipped on its own, and a short array leaves the later bands unchanged. Example: {3, 15,
      // -2} sets bands 0 and 2 and keeps band 1 and bands 3 to 9.
      set
      {
        bool hasChanged = false;

        if (null != value)
        {
          for (int i = 0; i < FrequencyBandsCount && i < value.Length; i++)
          {
            double currentValue = value[i];
            if (currentValue != double.NaN && Math.Abs(currentValue) <= MaxValue && this.volumeValues[i] != currentValue)
            {
              hasChanged = true;
              this.volumeValues[i] = currentValue;
            }
          }
        }

        if (hasChanged)
        {
          base.Notify("VolumeValues");

          if (null != EqualizerBusinessLogic)
          {
            EqualizerBusinessLogic.onVolumeValuesChanged();
          }
        }
      }
    }


    public string ValuesAsString
    {
      get
      {
        return String.Join(" ", this.volumeValues.Select(value => value.ToString(CultureInfo.InvariantCulture)).ToArray());
      }

      set
      {
        // Missing or unparsable tokens set their band to 0, e.g. "1.5 x" gives 1.5, then 0 and
        // zeros after; extra tokens are ignored. This path raises no notification and makes no
        // business-logic call.
        var values = value.Split(' ');
        for (int i = 0; i < FrequencyBandsCount; i++)
        {
          double val = 0;

          if (i < values.Length && double.TryParse(values[i], NumberStyles.Float, CultureInfo.InvariantCulture, out val))
          {
            this.volumeValues[i] = val;
          }
          else
          {
            volumeValues[i] = 0;
          }
        }
      }
    }

    public void resetAllValues()
    {
      for(int i = 0; i < FrequencyBandsCount; i++)
      {
        volumeValues[i] = 0;
      }

      base.Notify("VolumeValues");

      if (null != EqualizerBusinessLogic)
      {
        EqualizerBusinessLogic.onVolumeValuesChanged();
      }
    }

    #endregion
  }
}
