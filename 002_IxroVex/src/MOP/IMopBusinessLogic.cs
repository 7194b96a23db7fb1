/*
 * Calls shared by the mini-player and media-library logic interfaces, which both extend it: device
 * configuration and selection, progress and import/export control, and movie autotagging.
 */
namespace MOP
{
    public interface IMopBusinessLogic
    {
        bool updateDeviceConfigData(DeviceConfigDataModel model);
        void onDeviceSelected(bool isFirstDevice, DeviceConfigItem device);
        void onCancelProgressOp();
        void cancelImportExport();
        void showImportExportDetails();
        void autotagMovie(UVItemViewModel itemVM);
    }
}
