using System.Collections.Generic;
using AutoRip;

namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// A stream being recorded or listened to. Every station tile showing the stream is attached,
    /// so each shows the running state.
    /// </summary>
    public class RTRippingItem
    {
        private readonly List<RTListServerItem> _guiItems = new List<RTListServerItem>();

        public RTRippingItem(RTStreamItem streamItem)
        {
            StreamItem = streamItem;
            IsJustStarted = true;
        }

        public RTStreamItem StreamItem { get; private set; }
        public bool IsDownloading { get; set; }
        public bool IsListening { get; set; }
        public bool IsManual { get; set; }
        public bool IsContinous { get; set; }
        public bool IsAutomatic { get; set; }
        public bool IsWishHunting { get; set; }
        public bool IsRecordingTimer { get; set; }
        /// <summary>True until the recorder has steady data; such streams stay out of the bandwidth measure.</summary>
        public bool IsJustStarted { get; set; }
        /// <summary>True while the recorder is inside a track it can keep.</summary>
        public bool HasValidTrack { get; set; }

        public bool IsActive
        {
            get { return IsDownloading || IsListening; }
        }

        public bool IsFavorite
        {
            get { return StreamItem.IsFavorite; }
        }

        /// <summary>
        /// Bytes received since the bandwidth check last read them (it then sets this to 0).
        /// </summary>
        public long DownloadedBytes { get; set; }

        public long DownloadedLastRefresh
        {
            get { return DownloadedBytes; }
        }

        public void AddGUIItem(RTListServerItem item)
        {
            if (!_guiItems.Contains(item))
            {
                _guiItems.Add(item);
            }
            item.UpdateFlagsFromRippingItem(this);
        }

        /// <summary>
        /// The new tile takes the place of the one of the same resource.
        /// </summary>
        public void ReplaceGUIItem(RTListServerItem item)
        {
            RemoveAllGUIItemsByResourceName(item.ResourceName);
            AddGUIItem(item);
        }

        public void RemoveAllGUIItemsByResourceName(string resource)
        {
            _guiItems.RemoveAll(itm => itm.ResourceName == resource);
        }

        public void UpdateGUIFlags()
        {
            _guiItems.ForEach(itm => itm.UpdateFlagsFromRippingItem(this));
        }

        public void UpdateServerStatus(int status)
        {
            _guiItems.ForEach(itm => itm.ServerStatus = (eServerStatus)status);
        }

        public void SetStopped()
        {
            IsDownloading = IsListening = IsManual = IsContinous = IsAutomatic = IsWishHunting = IsRecordingTimer = HasValidTrack = false;
            UpdateGUIFlags();
            UpdateServerStatus((int)eServerStatus.neverStarted);
        }
    }
}
