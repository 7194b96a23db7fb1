/*
 * Plain data classes with public fields that carry dialog-server messages. They hold button states
 * and texts for the buy-now and update buttons, action identifiers, dialog descriptions and
 * context-menu entries, all grouped under UpdateBlock. RestrictedFeatureData and GetActionData
 * have no access modifier, so they are internal, and each pairs its payload with the client
 * information.
 */
using ManagedInterfaces;
using System.Collections.Generic;

namespace Dialog_API
{
    //Answer - Server -> Client-----------------------------------------------------
    public class BuyNowButtonData
    {
        public EnumBuyNowButtonStateType state;
        public string caption;
        public string tooltip;
        public bool isEnabled;
        public BuyNowButtonData()
        {
            // Until a value is assigned, the buy-now button state reads as nothing found.
            state = EnumBuyNowButtonStateType.NothingFound;
        }
    }

    public class UpdateButtonData
    {
        public bool IsVisible;
        public string Caption;
        public string Tooltip;
        public UpdateButtonData()
        {
            // The update button starts hidden.
            IsVisible = false;
        }
    }

    public class ActionDescriptionObject
    {
        public int type;
        public ActionIDObject ActionID;
        public string targetUrl;
        public CDialogDescription DialogDescription;
    }

    class RestrictedFeatureData
    {
        public int feature;
        public string featurename;
        public CClientInfo ClientInfo;
    }

    class GetActionData
    {
        public ActionIDObject ActionID;
        public CClientInfo ClientInfo;
    }

    public class UpdateBlockUpdate
    {
        public int UpdateButtonState;
        public string UpdateButtonText = "";
        public string UpdateButtonTooltip = "";
        public CDialogDescription DialogDescription;
    }

    public class UpdateBlockBuynow
    {
        /// <summary>
        /// The state starts at -1 rather than 0, and the texts start as empty strings rather than
        /// null. A block that leaves them out is therefore not read as state 0 or as null text.
        /// </summary>
        public int BuynowButtonState=-1;
        public string BuynowButtonText = "";
        public string BuynowButtonTooltip = "";
        public int BuynowAtStartup;
        public int BuynowAtEnd;
        public CDialogDescription DialogDescription;
    }

    public class UpdateBlockAdditional
    {
        public int AdditionalDlg;
        public CDialogDescription DialogDescription; 
    }

    public class ActionIDObject
    {
        public string source;
        public string uid;
    }

    public class UpdateBlockContextMenu
    {
        public string MenuText1;
        public bool IsBold;
        public ActionIDObject ActionID;
    }

    public class UpdateBlock
    {
        public UpdateBlockUpdate Update;
        public UpdateBlockBuynow Buynow;
        public UpdateBlockAdditional AdditionalDlg;
        /// <summary>
        /// Holds one entry per context-menu item, each with its text, a bold flag and the action it
        /// triggers.
        /// </summary>
        public List<UpdateBlockContextMenu> ContextMenu;
    }
    //Answer - Server -> Client-----------------------------------------------------
}
