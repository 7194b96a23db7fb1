/*
 * Bundles the license manager, configuration, OS and display facts, installation hash, launcher
 * and delay handler that the dialog code reads when it builds client information.
 */
namespace Dialog_API
{
    using ManagedInterfaces;

    public class DialogAPIData
    {
        public ILicenseManager licenseManager;
        public ITormeraConfig rsConfig;
        public bool is64BitOS;
        public string screenResolution;
        public string tormeraHash; // everything of Tormera installation
        public UpdateBlock updateBlock;
        public IDialogLauncher dialogLauncher;
        public string tormeraKind;

		public bool traySeesClient;
		public DialogDelayHandling delayHandler;
    }//class
}//namespace
