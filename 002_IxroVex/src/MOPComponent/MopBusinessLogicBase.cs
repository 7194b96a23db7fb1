using MOP;

namespace MOPComponent
{
    /// <summary>
    /// What the organizer tab and the mini player share: the organizer they work on and the
    /// device and import/export calls, which have no source here beyond choosing the second device.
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
            return false;
        }

        public void onDeviceSelected(bool isFirstDevice, DeviceConfigItem device)
        {
            if (!isFirstDevice && device != null && !string.IsNullOrEmpty(device.Name))
                organizer.setActiveDevice(device.Name[0]);
        }

        public void onCancelProgressOp()
        {
        }

        public void cancelImportExport()
        {
        }

        public void showImportExportDetails()
        {
        }

        public void autotagMovie(UVItemViewModel itemVM)
        {
        }
    }
}
