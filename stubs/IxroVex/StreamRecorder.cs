// Stands in for the stream ripping engine behind IRippingWrapper (an outside engine no package
// registry serves): a plain recorder that reads a station's stream from its mirrors and writes it
// to one file; no track cutting by fingerprint and no sound output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using AutoRip;
using BelsaTra.Utils;
using IxroVex.TormeraServerAPI;

namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// A plain recorder standing in for the stream ripping engine: it reads the stream from the
    /// first of its mirrors that answers and, while recording, writes what arrives to one file in
    /// the recording folder. Tracks are not cut (no fingerprinting) and nothing is played out (in
    /// play mode the stream is read without a file); a file ends when recording is switched off or
    /// the stream stops.
    /// </summary>
    public class StreamRecorder : IRippingWrapper
    {
        private readonly RTStreamItem _streamItem;
        private readonly string _folder;
        private readonly BroadcastAPINotificationThread _notifications;
        private readonly FailedServerManager _failedServers;
        private readonly IRippingEvents _events;
        private readonly object _fileLock = new object();
        private WishTrackChange _wishTrack;
        private volatile bool _record;
        private bool _continuous;
        private volatile bool _stop;
        private int _stopCode;
        private int _requestNumber;
        private string _mirrorUrl;
        private volatile Stream _stream;
        private FileStream _file;
        private string _filePath;
        private DateTime _fileStart;

        public StreamRecorder(RTStreamItem streamItem, string folder, BroadcastAPINotificationThread notifications, FailedServerManager failedServers, IRippingEvents events)
        {
            _streamItem = streamItem;
            _folder = folder;
            _notifications = notifications;
            _failedServers = failedServers;
            _events = events;
        }

        public string StreamUID
        {
            get { return _streamItem.StreamUID; }
        }

        public void StartManual(bool continuous)
        {
            SetManual(continuous);
            Start();
        }

        public void StartAutomatic()
        {
            SetManual(false);
            Start();
        }

        public bool StartWishHunting(ManagedTrackChange trackChange)
        {
            _wishTrack = new WishTrackChange { artist = trackChange.Artist, title = trackChange.Title, tagschanged = trackChange.TagsChanged };
            StartAutomatic();
            return true;
        }

        public void Start_NEW_WishHunting(ExtendedStreamData streamData)
        {
            StartAutomatic();
        }

        public void StartRecordingTimer(string comment)
        {
            SetManual(true);
            Start();
        }

        public void StartPlayOnly()
        {
            SetPlay(true);
            Start();
        }

        /// <summary>
        /// Sound output is not part of this recorder: the stream is read as when recording, and the
        /// server is told whether the station plays now (and whether it is recorded too).
        /// </summary>
        public void SetPlay(bool play)
        {
            BroadcastAPI.updateItemDataState(StreamUID, play ? (_record ? BroadcastAPI.ItemDataState.play_and_record : BroadcastAPI.ItemDataState.play)
                : (_record ? BroadcastAPI.ItemDataState.record : BroadcastAPI.ItemDataState.stop));
        }

        public void SetManual(bool continuous)
        {
            _continuous = continuous;
            _record = true;
        }

        public void SetRecordingTimer()
        {
            SetManual(true);
        }

        public void SwitchPlayOnly()
        {
            _record = false;
            CloseFile();
        }

        public void Stop(int stopCode)
        {
            _stopCode = stopCode;
            _stop = true;
            Stream stream = _stream;
            if (stream != null)
            {
                stream.Close();
            }
        }

        public void ResetRequestNumber()
        {
            _requestNumber = 0;
        }

        private void Start()
        {
            new Thread(Run) { IsBackground = true, Name = "radio " + StreamUID }.Start();
        }

        private List<string> GetMirrors()
        {
            ExtendedStreamData data = _streamItem.extendedStreamData;
            if (data != null && data.mirrorUrlList.Count > 0)
            {
                return data.mirrorUrlList;
            }
            var mirrors = BroadcastStreamAPI.GetMirrors(StreamUID).Request() as jData.broadcaststream.radio.ExtendedStreambase;
            return mirrors != null && mirrors.mirrors != null ? mirrors.mirrors : new List<string>();
        }

        private void Run()
        {
            string reason = "stopped";
            try
            {
                foreach (string url in GetMirrors())
                {
                    _stream = Connect(url);
                    if (_stream != null)
                    {
                        break;
                    }
                }

                if (_stream == null)
                {
                    _failedServers.AddFailedServer(StreamUID);
                    _events.OnServerStatus(StreamUID, eServerStatus.failed);
                    return;
                }

                _events.OnServerStatus(StreamUID, eServerStatus.streaming);
                byte[] buffer = new byte[16384];
                while (!_stop)
                {
                    int read = _stream.Read(buffer, 0, buffer.Length);
                    if (read <= 0)
                    {
                        reason = "stream ended";
                        break;
                    }
                    Write(buffer, read);
                    _events.OnDataReceived(StreamUID, read);
                }
            }
            catch (Exception ex)
            {
                if (!_stop)
                {
                    reason = ex.Message;
                    Logger.qaRadioLog.InfoFormat("Recording of {0} ended: {1}", StreamUID, ex.Message);
                }
            }
            finally
            {
                if (_stream != null)
                {
                    _stream.Close();
                    _notifications.NotifyBroadcastStreamConnectionEnded(StreamUID, reason, _mirrorUrl, ++_requestNumber);
                }
                CloseFile();
                _events.OnRecorderStopped(StreamUID, _stopCode);
            }
        }

        private Stream Connect(string url)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                // A stream holds its connection while it records: each station's stream gets a
                // connection group of its own, so it takes none of the connections per host the
                // server's API calls need (a mirror may be on the API's host).
                request.ConnectionGroupName = StreamUID;
                var response = request.GetResponse();
                _mirrorUrl = url;
                _notifications.NotifyBroadcastStreamConnectionSucceeded(StreamUID, url, response.Headers.ToString(),
                    (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds, _wishTrack, ++_requestNumber);
                return response.GetResponseStream();
            }
            catch (WebException ex)
            {
                _notifications.NotifyBroadcastStreamConnectionFailed(StreamUID, url, ex.Message, ++_requestNumber);
                return null;
            }
        }

        private void Write(byte[] buffer, int count)
        {
            lock (_fileLock)
            {
                if (!_record)
                {
                    return;
                }
                if (_file == null)
                {
                    Directory.CreateDirectory(_folder);
                    _fileStart = DateTime.UtcNow;
                    _filePath = Path.Combine(_folder, string.Format("{0}_{1:yyyyMMdd_HHmmss}.mp3", StreamUID, _fileStart));
                    _file = new FileStream(_filePath, FileMode.Create, FileAccess.Write);
                }
                _file.Write(buffer, 0, count);
            }
        }

        private void CloseFile()
        {
            lock (_fileLock)
            {
                if (_file == null)
                {
                    return;
                }
                _file.Close();
                _file = null;
                DateTime epoch = new DateTime(1970, 1, 1);
                _events.OnFileDone(new ContinuousTrackEndInfo { streamuid = StreamUID, filePath = _filePath, name = _streamItem.StreamName,
                    category = _streamItem.StreamName, startTime = (long)(_fileStart - epoch).TotalSeconds, endTime = (long)(DateTime.UtcNow - epoch).TotalSeconds }, _continuous);
            }
        }
    }
}
