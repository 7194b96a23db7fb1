/*
 * Holds the job-limit state for the ripping UI: which limit type and value the user picks, the job
 * currently running, and the progress text and value for that job. JobLimitDataModel owns one
 * JobCurrentState and one RunningJob, created in its constructor and exposed read-only for
 * binding. LoadResources must run first: it stores the business-logic object used for size
 * formatting, builds the choice lists from static token strings with defaults from JobLimitConfig,
 * and selects the saved job type; SaveToCfg writes the picks back. StartJob and StopJob fill or
 * clear RunningJob, then recompute the progress mode and the footer and button states through
 * UpdateJobSectionStatus, while UpdateStatus turns progress numbers into text.
 */
using System;
using System.Collections.Generic;
using AutoRip;

namespace IxroVex.AutoRipContext
{
  /// <summary>
  /// Progress values for the running job; each notifying setter raises a change only when the value
  /// really differs.
  /// </summary>
  public class JobCurrentState : ManagedInterfaces.BindableObject
  {
    string _jobText;
    public string JobText
    {
      get
      {
        return _jobText;
      }
      set
      {
        if (_jobText != value)
        {
          _jobText = value;
          base.Notify("JobText");
        }
      }
    }

    long _jobProgress;
    public long JobProgress
    {
      get
      {
        return _jobProgress;
      }
      set
      {
        if (_jobProgress != value)
        {
          _jobProgress = value;
          base.Notify("JobProgress");
        }
      }
    }

    /// <summary>
    /// Plain auto-property with no change notification; SetPorgressContiousState reads it, so it
    /// has to be set before that method runs.
    /// </summary>
    public bool IsJobActive { get; set; }

    bool _isProgressContinous;
    public bool IsProgressContinous
    {
      get
      {
        return _isProgressContinous;
      }
      set
      {
        if (_isProgressContinous != value)
        {
          _isProgressContinous = value;
          base.Notify("IsProgressContinous");
        }
      }
    }
  }

  /// <summary>
  /// Describes the job in progress; a null JobType means no job runs, which GetRunningJobType maps
  /// to jt_None.
  /// </summary>
  public class RunningJob : ManagedInterfaces.BindableObject
  {
    JobItemType jobType;
    public JobItemType JobType
    {
      get
      {
        return jobType;
      }
      set
      {
        if (jobType != value)
        {
          jobType = value;
          base.Notify("JobType");
        }
      }
    }

    JobItemData jobData1;
    public JobItemData JobData1
    {
      get
      {
        return jobData1;
      }
      set
      {
        if (jobData1 != value)
        {
          jobData1 = value;
          base.Notify("JobData1");
        }
      }
    }

    JobItemData jobData2;
    public JobItemData JobData2
    {
      get
      {
        return jobData2;
      }
      set
      {
        if (jobData2 != value)
        {
          jobData2 = value;
          base.Notify("JobData2");
        }
      }
    }
  }

  public class JobLimitDataModel : ManagedInterfaces.BindableObject
  {
    RTDataModel radioDataModel;
    /// <summary>
    /// The radio model is kept because IsJobBtnVisible and UpdateJobSectionStatus reach its
    /// RipDataContext.
    /// </summary>
    public JobLimitDataModel(RTDataModel rtDataModel)
    {
      this.radioDataModel = rtDataModel;
      this.jobCurrentState = new JobCurrentState();
      this.runningJob = new RunningJob();
    }

    public void StartJob(JobItemType type, JobItemData data1, JobItemData data2)
    {
      this.runningJob.JobData1 = data1;
      this.runningJob.JobData2 = data2;
      this.runningJob.JobType = type;
      // IsJobActive is set before SetPorgressContiousState so the progress mode sees the new job;
      // with a job active the progress is not continuous.
      this.jobCurrentState.IsJobActive = true;
      SetPorgressContiousState();
      UpdateJobSectionStatus();
    }

    public void StopJob()
    {
      this.runningJob.JobData1 = null;
      this.runningJob.JobData2 = null;
      // Clearing JobType makes GetRunningJobType return jt_None, so IsJobRunning is false for
      // every call below.
      this.runningJob.JobType = null;
      this.jobCurrentState.IsJobActive = false;


      // With no job type, GetRemainData gives empty text, or the unlimited text with a count of 0
      // while mass ripping is active; the bar value goes to 0.
      UpdateStatus(0, 0, 0);
      // Forced to false first, then recomputed: with mass ripping still active it flips back to
      // true, so bindings see two changes.
      jobCurrentState.IsProgressContinous = false;
      SetPorgressContiousState();
      UpdateJobSectionStatus();
    }

    /// <summary>
    /// The track count is passed as progress with a range of 0; under jt_None with mass ripping
    /// active the text shows that count, and the bar value stays 0.
    /// </summary>
    public void UpdateTrackCountForUnlimitedJob(long trackCount)
    {
      SetPorgressContiousState();
      this.jobCurrentState.JobProgress = 0;
      this.jobCurrentState.JobText = GetRemainData(trackCount, 0);
    }

    /// <summary>
    /// The first two arguments are the amount done and the job's total range, the third is the bar
    /// value; e.g. a time job with range 3600 and 1200 done shows 40:00 left.
    /// </summary>
    public void UpdateStatus(long progresJobRemainData, long jobRangeRemainData, long progresJob)
    {
      this.jobCurrentState.JobProgress = progresJob;
      this.jobCurrentState.JobText = GetRemainData(progresJobRemainData, jobRangeRemainData);
    }


    RunningJob runningJob;
    public RunningJob RunningJob
    {
      get
      {
        return this.runningJob;
      }
    }

    JobCurrentState jobCurrentState;
    public JobCurrentState JobCurrentState
    {
      get
      {
        return jobCurrentState;
      }
    }

    /// <summary>
    /// Choice lists built by LoadResources; the user's pick lives in each item's IsCurrent flag,
    /// not in a separate field.
    /// </summary>
    List<JobItemData> jobTrackCountDisplayList;
    List<JobItemData> jobDataAmountDisplayList;
    List<JobItemData> jobTimeDisplayList;
    List<JobItemData> jobHoursList;
    List<JobItemType> jobTypesDisplayList;
    List<JobItemData> jobMinutestList;

    public List<JobItemType> JobTypesDisplayList
    {
      get
      {
        return jobTypesDisplayList;
      }
    }

    /// <summary>
    /// Returns the list for the selected job type; it reads CurrentJobTypeItem, so a type must be
    /// chosen before this is read. End-time jobs get the hour list here and the minutes through
    /// JobDataMinutesList.
    /// </summary>
    public List<JobItemData> JobDataDisplayList
    {
      get
      {
        if (CurrentJobTypeItem.JobType == JobLimit.eJobType.jt_Data)
        {
          return jobDataAmountDisplayList;
        }
        else if (CurrentJobTypeItem.JobType == JobLimit.eJobType.jt_TrackCount)
        {
          return jobTrackCountDisplayList;
        }
        else if (CurrentJobTypeItem.JobType == JobLimit.eJobType.jt_Time)
        {
          return this.jobTimeDisplayList;
        }
        else if (CurrentJobTypeItem.JobType == JobLimit.eJobType.jt_EndTime)
        {
          return this.jobHoursList;
        }
        else
        {
          return null;
        }
      }
    }

    public List<JobItemData> JobDataMinutesList
    {
      get
      {
        return jobMinutestList;
      }
    }

    JobItemType currentJobTypeItem;
    bool isMassRippingActive;
    public JobItemType CurrentJobTypeItem
    {
      get
      {
        return currentJobTypeItem;
      }
      set
      {
        // A new type swaps the list behind JobDataDisplayList, so bindings to the current pick,
        // the list and the second picker are told to refresh; the minute bindings only when the
        // new type is end time.
        if (value != currentJobTypeItem)
        {
          currentJobTypeItem = value;
          base.Notify("CurrentJobDataItem");
          base.Notify("JobDataDisplayList");
          if (currentJobTypeItem.JobType == JobLimit.eJobType.jt_EndTime)
          {
            base.Notify("CurrentJobDataMinuteItem");
            base.Notify("JobDataMinutesList");
          }
          base.Notify("IsSecondItemValueVisible");
        }
      }
    }

    public JobItemData CurrentJobDataItem
    {
      get
      {
        // Returns the first flagged item in the active list, or null when there is no list or no
        // flag.
        var list = JobDataDisplayList;
        if (list != null)
        {
          foreach (JobItemData item in list)
          {
            if (item.IsCurrent)
            {
              return item;
            }
          }
        }
        return null;
      }
      set
      {
        // Clears every flag in the active list before flagging the new item, keeping at most one
        // pick; a null value leaves none selected.
        var list = JobDataDisplayList;
        if (list != null)
        {
          foreach (JobItemData item in list)
          {
            item.IsCurrent = false;
          }

          if (value != null)
          {
            value.IsCurrent = true;
          }
        }
      }
    }

    public JobItemData CurrentJobDataMinuteItem
    {
      get
      {
        // Works on the minute list no matter which job type is selected.
        foreach (JobItemData item in jobMinutestList)
        {
          if (item.IsCurrent)
          {
            return item;
          }
        }
        return null;
      }
      set
      {
        foreach (JobItemData item in jobMinutestList)
        {
          item.IsCurrent = false;
        }

        if (value != null)
        {
          value.IsCurrent = true;
        }
      }
    }

    public bool IsSecondItemValueVisible
    {
      get
      {
        // True only for end-time jobs, which pair the hour list with the minute list.
        if (this.CurrentJobTypeItem.JobType == JobLimit.eJobType.jt_EndTime)
        {
          return true;
        }
        else
        {
          return false;
        }
      }
    }

    public int Start_Abort_Btn_State
    {
      get
      {
        // 1 while a job runs, 0 otherwise.
        if (IsJobRunning)
        {
          return 1;
        }
        else
        {
          return 0;
        }
      }
    }


    void SetPorgressContiousState()
    {
      // Continuous only while mass ripping runs with no job active; any active job, or no mass
      // ripping, gives false.
      if (isMassRippingActive && !jobCurrentState.IsJobActive)
      {
        jobCurrentState.IsProgressContinous = true;
      }
      else
      {
        jobCurrentState.IsProgressContinous = false;
      }
    }

    public bool IsMassRippingActive
    {
      get
      {
        return isMassRippingActive;
      }
      set
      {
        if (value != isMassRippingActive)
        {
          isMassRippingActive = value;
          base.Notify("IsMassRippingActive");
          base.Notify("Create_ChangeJob_BtnState");
          // The progress mode depends on this flag, so it is recomputed on each change.
          SetPorgressContiousState();
        }
      }
    }

    /// <summary>
    /// Static string table shared by all instances; LoadResources and GetRemainData look up text
    /// keys in it, so it must be assigned before either runs.
    /// </summary>
    public static System.Windows.ResourceDictionary Resources
    { get; set; }

    /// <summary>
    /// Rebuilds lst from comma-separated numbers: empty entries are dropped and int.Parse accepts
    /// the spaces around each number. Data and time values get formatted text, end-time and track
    /// values their plain number. The item equal to iDefaultValue is flagged; if none matches, the
    /// first item is, so a non-empty list always has a pick. Example: timeTokens with default 45
    /// flags item 45, with default 7 flags item 1.
    /// </summary>
    void FillDataDisplayList(List<JobItemData> lst, string listTokens, JobLimit.eJobType iJobType, int iDefaultValue)
    {
      lst.Clear();
      var enumerator = listTokens.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).GetEnumerator();
      var found = false;
      while (enumerator.MoveNext())
      {
        int value = int.Parse(enumerator.Current as string);
        string text = null;
        switch (iJobType)
        {
          case JobLimit.eJobType.jt_Data:
            text = TranslatableStrings.Instance.getFormattedAmountLimit(value, false);
            break;

          case JobLimit.eJobType.jt_EndTime:
            text = value.ToString();
            break;

          case JobLimit.eJobType.jt_Time:
            text = TranslatableStrings.Instance.getFormattedTimeSpan(value);
            break;

          case JobLimit.eJobType.jt_TrackCount:
            text = value.ToString();
            break;
        }
        JobItemData item = new JobItemData(text, value);
        if (value == iDefaultValue)
        {
          item.IsCurrent = true;
          found = true;
        }
        lst.Add(item);
      }
      if (!found && lst.Count > 0)
      {
        lst[0].IsCurrent = true;
      }
    }

    /// <summary>
    /// Set by LoadResources; FormatmemorySize needs it.
    /// </summary>
    AutoRip.IManagedRadioBussinessLogic managedBs;

    private string FormatmemorySize(long value)
    {
      // Scales by 1024 before passing the value on as bytes, e.g. 2048 becomes 2097152.
      long inBytes = value * (long)1024;
      return managedBs.FormatFileSizeLowPrecision(inBytes);
    }

    /// <summary>
    /// Builds the status line for the running job type. Under jt_None the text stays empty unless
    /// mass ripping is active. Data jobs show the remaining amount, range minus progress.
    /// </summary>
    private string GetRemainData(long jobProgress, long progressRange)
    {
      string text = string.Empty;

      if (GetRunningJobType() == JobLimit.eJobType.jt_None)
      {
        if (IsMassRippingActive)
        {
          text = String.Format(Resources["IDS_JOB_UNLIMITED"] as string, jobProgress);
        }
      }
      else if (GetRunningJobType() == JobLimit.eJobType.jt_Data)
      {
        text = String.Format(Resources["IDS_JOB_AMOUNTDATA"] as string, FormatmemorySize(progressRange - jobProgress));

      }
      else if (GetRunningJobType() == JobLimit.eJobType.jt_EndTime ||
                GetRunningJobType() == JobLimit.eJobType.jt_Time)
      {
        // The remaining seconds become a TimeSpan; days fold into hours, so 90000 seconds reads
        // 25:00:00, and below an hour only minutes and seconds show, e.g. 125 seconds gives 2:05.
        TimeSpan jobRemainDate = new TimeSpan(0, 0, 0, (int)(progressRange - jobProgress));
        var days = jobRemainDate.Days;
        var hours = jobRemainDate.Hours + days * 24;
        var minutes = jobRemainDate.Minutes;
        var seconds = jobRemainDate.Seconds;
        String sTime;
        if (hours > 0)
        {
          sTime = string.Format("{0}:{1:D2}:{2:D2}", hours, minutes, seconds);
        }

        else
        {
          sTime = string.Format("{0}:{1:D2}", minutes, seconds);
        }
        text = String.Format(Resources["IDS_JOB_ENDTIME"] as string, sTime);
      }
      else if (GetRunningJobType() == JobLimit.eJobType.jt_TrackCount)
      {
        // Track jobs show both numbers, done and total.
        text = String.Format(Resources["IDS_JOB_TRACK"] as string, jobProgress, progressRange);
      }
      return text;
    }

    /// <summary>
    /// Choice values per list, parsed by FillDataDisplayList; their order becomes the list order.
    /// </summary>
    static string trackTokens = "5, 10, 20, 30, 50, 100, 200, 250, 300, 400, 500, 1000, 2000";
    static string dataTokens = "1,2,3,5,20, 30, 50, 75, 100, 150, 200, 300, 500, 750, 1000, 1500, 2000, 3000, 5000, 7500, 10000, 15000, 20000, 30000";
    static string timeTokens = "1,2,3,10, 15, 20, 30, 45, 60, 90, 120, 180, 300, 480, 720, 960, 1440";
    static string hourTokens = "0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23";
    static string minuteTokens = "0, 5, 10, 15, 20, 25, 30, 35, 40, 45, 50, 55";

    public void SaveToCfg()
    {
      // Needs LoadResources and a chosen type first. Each list's flagged item goes to its setting;
      // a list with no flagged item leaves its setting as it was. The countdown list is stored as
      // JobEndTime, the setting LoadResources reads it from.
      ManagedConfig.JobLimitConfig.Instance.JobType = (int)CurrentJobTypeItem.JobType;

      foreach (JobItemData jobItem in jobTrackCountDisplayList)
      {
        if (jobItem.IsCurrent)
        {
          ManagedConfig.JobLimitConfig.Instance.JobTrackCount = jobItem.ItemValue;
          break;
        }
      }

      foreach (JobItemData jobItem in jobDataAmountDisplayList)
      {
        if (jobItem.IsCurrent)
        {
          ManagedConfig.JobLimitConfig.Instance.JobData = jobItem.ItemValue;
          break;
        }
      }

      foreach (JobItemData jobItem in jobTimeDisplayList)
      {
        if (jobItem.IsCurrent)
        {
          ManagedConfig.JobLimitConfig.Instance.JobEndTime = jobItem.ItemValue;
          break;
        }
      }

      foreach (JobItemData jobItem in jobHoursList)
      {
        if (jobItem.IsCurrent)
        {
          ManagedConfig.JobLimitConfig.Instance.JobTimeHour = jobItem.ItemValue;
          break;
        }
      }

      foreach (JobItemData jobItem in jobMinutestList)
      {
        if (jobItem.IsCurrent)
        {
          ManagedConfig.JobLimitConfig.Instance.JobTimeMinutes = jobItem.ItemValue;
          break;
        }
      }
    }

    public void LoadResources(AutoRip.IManagedRadioBussinessLogic managedBs)
    {
      // Must run before the lists, SaveToCfg or size formatting are used.
      this.managedBs = managedBs;
      jobTypesDisplayList = new List<JobItemType>();
      jobTypesDisplayList.Add(new JobItemType(Resources["IDS_JOB_DATA_LIMIT"] as string, JobLimit.eJobType.jt_Data));
      jobTypesDisplayList.Add(new JobItemType(Resources["IDS_JOB_COUNTDOWN"] as string, JobLimit.eJobType.jt_Time));
      jobTypesDisplayList.Add(new JobItemType(Resources["IDS_JOB_END_TIME"] as string, JobLimit.eJobType.jt_EndTime));
      jobTypesDisplayList.Add(new JobItemType(Resources["IDS_JOB_TRACK_COUNT"] as string, JobLimit.eJobType.jt_TrackCount));

      jobTrackCountDisplayList = new List<JobItemData>();
      FillDataDisplayList(jobTrackCountDisplayList, trackTokens, JobLimit.eJobType.jt_TrackCount, ManagedConfig.JobLimitConfig.Instance.JobTrackCount);

      jobDataAmountDisplayList = new List<JobItemData>();
      FillDataDisplayList(jobDataAmountDisplayList, dataTokens, JobLimit.eJobType.jt_Data, ManagedConfig.JobLimitConfig.Instance.JobData);

      jobTimeDisplayList = new List<JobItemData>();
      FillDataDisplayList(jobTimeDisplayList, timeTokens, JobLimit.eJobType.jt_Time, ManagedConfig.JobLimitConfig.Instance.JobEndTime);

      jobHoursList = new List<JobItemData>();
      FillDataDisplayList(jobHoursList, hourTokens, JobLimit.eJobType.jt_EndTime, ManagedConfig.JobLimitConfig.Instance.JobTimeHour);

      jobMinutestList = new List<JobItemData>();
      FillDataDisplayList(jobMinutestList, minuteTokens, JobLimit.eJobType.jt_EndTime, ManagedConfig.JobLimitConfig.Instance.JobTimeMinutes);


      // Selects the saved type through the property so bindings refresh; if no type matches the
      // saved number, CurrentJobTypeItem keeps its previous value.
      var jobType = ManagedConfig.JobLimitConfig.Instance.JobType;
      foreach (JobItemType typeItem in jobTypesDisplayList)
      {
        if (jobType == (int)typeItem.JobType)
        {
          CurrentJobTypeItem = typeItem;
          break;
        }
      }
    }

    public bool IsJobRunning
    {
      get
      {
        // Derived from RunningJob, not from IsJobActive.
        if (GetRunningJobType() != JobLimit.eJobType.jt_None)
        {
          return true;
        }
        return false;
      }
    }

    public JobLimit.eJobType GetRunningJobType()
    {
      // Falls back to jt_None when no job type is set.
      if (runningJob != null)
      {
        if (runningJob.JobType != null)
        {
          return runningJob.JobType.JobType;
        }
      }
      return JobLimit.eJobType.jt_None;
    }

    /// <summary>
    /// Encodes job running and mass ripping together; UpdateJobSectionStatus sets it.
    /// </summary>
    JobLimitDataModel.eJobButtonState create_ChangeJob_BtnState;
    
    public enum eJobButtonState
    {
      noJobNoMassRiping,
      noJobButMassRipping,
      jobButNoMassRipping,
      jobAndMassRipping
    }

    public JobLimitDataModel.eJobButtonState Create_ChangeJob_BtnState
    {
      get
      {
        return this.create_ChangeJob_BtnState;
      }

      set
      {
        if (value != create_ChangeJob_BtnState)
        {
          create_ChangeJob_BtnState = value;
          base.Notify("Create_ChangeJob_BtnState");
        }
      }
    }

    bool isRadioFooterVisible;
    public bool IsRadioFooterVisible
    {
      get
      {
        return isRadioFooterVisible;
      }
      set
      {
        if (value != isRadioFooterVisible)
        {
          isRadioFooterVisible = value;
          base.Notify("IsRadioFooterVisible");
        }
      }
    }

    public void Notify_IsJobBtnVisible()
    {
      this.Notify("IsJobBtnVisible");
    }
    
    public bool IsJobBtnVisible
    {
      get
      {
        // Hidden only when the single-station view shows and no job runs; being computed, it needs
        // Notify_IsJobBtnVisible to refresh bindings.
        if (!radioDataModel.RipDataContext.IsSingleStationViewVisible)
          return true;
        if (radioDataModel.RipDataContext.IsSingleStationViewVisible && this.IsJobRunning)
          return true;
        return false;
      }
    }

    public void UpdateJobSectionStatus()
    {
      // Recomputes footer visibility, the job button, the set-recording-job option and the button
      // state from IsJobRunning and IsMassRippingActive; e.g. a running job with mass ripping off
      // gives jobButNoMassRipping.
      this.IsRadioFooterVisible = this.IsJobRunning || this.IsMassRippingActive;
      Notify_IsJobBtnVisible();
      radioDataModel.RipDataContext.IsSetRecordingJobVisible = !this.IsJobRunning;
      if (IsJobRunning)
      {
        if (IsMassRippingActive)
        {
          Create_ChangeJob_BtnState = JobLimitDataModel.eJobButtonState.jobAndMassRipping;
          return;
        }
        Create_ChangeJob_BtnState = JobLimitDataModel.eJobButtonState.jobButNoMassRipping;
        return;
      }
      if (IsMassRippingActive)
      {
        Create_ChangeJob_BtnState = JobLimitDataModel.eJobButtonState.noJobButMassRipping;
        return;
      }
      Create_ChangeJob_BtnState = JobLimitDataModel.eJobButtonState.noJobNoMassRiping;
    }

  }
}
