/*
 * Holds a progress display's state for binding: visibility, position and maximum, an operation
 * text and a sub-operation text, and whether the cancel button is shown. Every setter notifies
 * through SetAndNotify.
 */
using System;
using ManagedInterfaces;

namespace MOP
{
public class MoProgressViewModel : BindableObject
	{
		protected Boolean isVisible;
    /// <summary>
    /// Pos and Max both start at 0.0. Nothing here clamps Pos to Max or keeps Max above zero.
    /// </summary>
    private double pos = 0.0;
    private double max = 0.0;
    private String opText = String.Empty;
    private String subOpText = String.Empty;
    private Boolean isCancelButtonVisible;

		public Boolean IsVisible
		{
			get { return isVisible; }
			set { SetAndNotify(ref isVisible, value, "IsVisible"); }
    }

    public double Pos
    {
      get { return pos; }
      set { SetAndNotify(ref pos, value, "Pos"); }
    }

    public double Max
    {
      get { return max; }
      set { SetAndNotify(ref max, value, "Max"); }
    }

    public String OpText
    {
      get { return opText; }
      set { SetAndNotify(ref opText, value, "OpText"); }
    }

    public String SubOpText
    {
      get { return subOpText; }
      set { SetAndNotify(ref subOpText, value, "SubOpText"); }
    }

    public Boolean IsCancelButtonVisible
    {
      get { return isCancelButtonVisible; }
      set { SetAndNotify(ref isCancelButtonVisible, value, "IsCancelButtonVisible"); }
    }


  }
}
