using System.IO;
using System.Linq;
using SolneTor;

namespace DVDRip
{
    /// <summary>
    /// Logic of the DVD tab: lists the discs in the optical drives. Reading the titles of a disc
    /// is the disc reader's job (an outside engine not linked here).
    /// </summary>
    public class DVDRipBusinessLogic
    {
        private readonly DVDRipDataModel dataModel;

        public DVDRipBusinessLogic(DVDRipDataModel dataModel)
        {
            this.dataModel = dataModel;
        }

        /// <summary>
        /// Drives without a disc are left out.
        /// </summary>
        public void refreshDiscs()
        {
            dataModel.Items.Clear();
            foreach (DriveInfo drive in DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.CDRom && d.IsReady))
            {
                dataModel.Items.Add(new DvdRipperDisplayItem() { DriveLetter = drive.Name.Substring(0, 1), VolumeName = drive.VolumeLabel });
            }
        }
    }
}
