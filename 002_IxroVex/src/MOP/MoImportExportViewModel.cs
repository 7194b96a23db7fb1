/*
 * Holds import and export state for binding. It covers two EImportExport enable values, one
 * general and one for drag and drop, plus a main text, small text and tooltip for each of the
 * import and export actions. Every setter goes through SetAndNotify with the property's name as a
 * string, so renaming a property means changing that string too. All texts start empty, not null.
 */
using System;
using ManagedInterfaces;

namespace MOP
{
  public class MoImportExportViewModel : BindableObject
	{
		protected EImportExport importExportEnabled;
    /// <summary>
    /// Kept apart from importExportEnabled, so drag and drop can be enabled differently from the
    /// general import and export.
    /// </summary>
    protected EImportExport importExportEnabledDragDrop;

    protected String importText = String.Empty;
    protected String importSmallText = String.Empty;
    protected String importTooltip = String.Empty;
    protected String exportText = String.Empty;
    protected String exportSmallText = String.Empty;
    protected String exportTooltip = String.Empty;

		public EImportExport ImportExportEnabled
		{
      get { return importExportEnabled; }
			set { SetAndNotify(ref importExportEnabled, value, "ImportExportEnabled"); }
    }
    
    public EImportExport ImportExportEnabledDragDrop
    {
      get { return importExportEnabledDragDrop; }
      set { SetAndNotify(ref importExportEnabledDragDrop, value, "ImportExportEnabledDragDrop"); }
    }

    public String ImportText
    {
      get { return importText; }
      set { SetAndNotify(ref importText, value, "ImportText"); }
    }

    public String ImportSmallText
    {
      get { return importSmallText; }
      set { SetAndNotify(ref importSmallText, value, "ImportSmallText"); }
    }

    public String ImportTooltip
    {
      get { return importTooltip; }
      set { SetAndNotify(ref importTooltip, value, "ImportTooltip"); }
    }

    public String ExportText
    {
      get { return exportText; }
      set { SetAndNotify(ref exportText, value, "ExportText"); }
    }

    public String ExportSmallText
    {
      get { return exportSmallText; }
      set { SetAndNotify(ref exportSmallText, value, "ExportSmallText"); }
    }

    public String ExportTooltip
    {
      get { return exportTooltip; }
      set { SetAndNotify(ref exportTooltip, value, "ExportTooltip"); }
    }

	}

}
