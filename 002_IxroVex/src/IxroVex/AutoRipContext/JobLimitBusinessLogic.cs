using System;
using System.Windows.Threading;

namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// Enforces the recording job chosen in JobLimitDataModel: after the chosen amount of data,
    /// number of tracks, countdown or at the end time every recording is stopped. Shows the job's
    /// progress (or, with mass recording and no job, the tracks recorded) once a second.
    /// </summary>
    public class JobLimitBusinessLogic
    {
        private readonly JobLimitDataModel _dataModel;
        private readonly RipperManager _ripperManager;
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        private long _bytes;
        private long _tracks;
        private DateTime _start;
        private DateTime _end;

        public JobLimitBusinessLogic(JobLimitDataModel dataModel, RipperManager ripperManager)
        {
            _dataModel = dataModel;
            _ripperManager = ripperManager;
            _timer.Tick += (sender, e) => Check();
        }

        /// <summary>
        /// Starts the job chosen in the data model (type and values); for an end time the second
        /// value holds the minutes.
        /// </summary>
        public void StartJob()
        {
            JobItemType type = _dataModel.CurrentJobTypeItem;
            StartJob(type, _dataModel.CurrentJobDataItem, type.JobType == JobLimit.eJobType.jt_EndTime ? _dataModel.CurrentJobDataMinuteItem : null);
        }

        public void StartJob(JobItemType type, JobItemData data1, JobItemData data2)
        {
            _bytes = 0;
            _tracks = 0;
            _start = DateTime.Now;
            if (type.JobType == JobLimit.eJobType.jt_Time)
            {
                _end = _start.AddMinutes(data1.ItemValue);
            }
            else if (type.JobType == JobLimit.eJobType.jt_EndTime)
            {
                _end = _start.Date.AddHours(data1.ItemValue).AddMinutes(data2.ItemValue);
                if (_end <= _start)
                {
                    _end = _end.AddDays(1);
                }
            }
            _dataModel.StartJob(type, data1, data2);
            _timer.Start();
        }

        public void StopJob()
        {
            _timer.Stop();
            _dataModel.StopJob();
        }

        public void OnDataReceived(long bytes)
        {
            _bytes += bytes;
        }

        public void OnTrackDone()
        {
            _tracks++;
            Check();
        }

        private void Check()
        {
            JobItemData data = _dataModel.RunningJob.JobData1;
            long progress, range;
            switch (_dataModel.GetRunningJobType())
            {
                case JobLimit.eJobType.jt_None:
                    if (_dataModel.IsMassRippingActive)
                    {
                        _dataModel.UpdateTrackCountForUnlimitedJob(_tracks);
                    }
                    return;
                case JobLimit.eJobType.jt_Data:
                    // kilobytes, as the data model shows them; the chosen value is in megabytes
                    progress = _bytes / 1024;
                    range = data.ItemValue * 1024L;
                    break;
                case JobLimit.eJobType.jt_TrackCount:
                    progress = _tracks;
                    range = data.ItemValue;
                    break;
                default:
                    progress = (long)(DateTime.Now - _start).TotalSeconds;
                    range = (long)(_end - _start).TotalSeconds;
                    break;
            }

            if (progress >= range)
            {
                _ripperManager.StopAll();
                StopJob();
                return;
            }
            _dataModel.UpdateStatus(progress, range, progress * 100 / range);
        }
    }
}
