using MOP;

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
