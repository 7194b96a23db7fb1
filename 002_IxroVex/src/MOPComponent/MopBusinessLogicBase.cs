using System.Collections.Generic;
using System.IO;
using System.Linq;
using GlobalPlayer;
using MOP;
using SolneTor;

namespace MOPComponent
{
    /// <summary>
    /// What the organizer tab and the mini player share: the organizer they work on, the second
    /// device, the import/export progress and the movie tags.
    /// </summary>
    public abstract class MopBusinessLogicBase : IMopBusinessLogic
    {
        protected readonly MusicOrganizerManaged organizer;

        protected MopBusinessLogicBase(MusicOrganizerManaged organizer)
        {
            this.organizer = organizer;
        }

        protected MusicCollection Mo
        {
            get { return organizer.Collection; }
        }

        /// <summary>
        /// Plays the selected files (the item alone when it is not selected) through the global
        /// player from the item on: an ItemsPlayList over them moves on when a track ends and on
        /// Next and Previous. The player reads each file from its path. True when one plays.
        /// </summary>
        protected static bool playFiles(IEnumerable<UVItemViewModel> selection, UVItemViewModel item)
        {
            if (item == null)
                return false;
            List<UVItemViewModel> files = (selection.Contains(item) ? selection : new[] { item }).Where(f => f.UVType == UVItemType.File && File.Exists(f.UUID)).ToList();
            if (!files.Contains(item))
                return false;
            files.ForEach(f => f.SourceURL = f.UUID);
            ItemsPlayList playList = new ItemsPlayList(files.ToList<ItemDisplayData>(), null) { SelectedItem = item };
            playList.playObject(item, false);
            return files.Any(f => f.IsPlaying);
        }

        public bool updateDeviceConfigData(DeviceConfigDataModel model)
        {
            organizer.fillDevices(model);
            return true;
        }

        /// <summary>
        /// A device's name is its root folder.
        /// </summary>
        public void onDeviceSelected(bool isFirstDevice, DeviceConfigItem device)
        {
            if (!isFirstDevice && device != null && !string.IsNullOrEmpty(device.Name))
                organizer.setActiveDevice(device.Name);
        }

        public void onCancelProgressOp()
        {
        }

        public void cancelImportExport()
        {
            organizer.Copy.cancel();
        }

        public void showImportExportDetails()
        {
            organizer.Copy.showDetails();
        }

        public void autotagMovie(UVItemViewModel itemVM)
        {
            if (itemVM != null && itemVM.UVType == UVItemType.File)
                organizer.autotagMovie(itemVM.UUID, itemVM.Title);
        }
    }
}
