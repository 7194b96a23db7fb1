/*
 * Exposes mass-ripping options to the UI by reading live state from the RTDataModel's job model
 * and server-side genre filter and from the parallel-limit model, so most properties are computed
 * on each read rather than stored.
 */
namespace IxroVex.AutoRipContext
{
  public class MassRippingDataModel : ManagedInterfaces.BindableObject
  {
    public MassRippingDataModel(RTDataModel rtDataModel, RippingLimitationDataModel radioRipLimitDataModel)
    {
      radioDataModel = rtDataModel;
      this.radioRipLimitDataModel = radioRipLimitDataModel;
    }

    RTDataModel radioDataModel;
    RippingLimitationDataModel radioRipLimitDataModel;

    public string CheckBox_ServerSideText
    {
      get
      {
        // Empty text when the server offers no genre filter.
        ServerSide_Filter massripping_GenreTrackFilter = radioDataModel.GetMassRipping_GenreTrackFilter();
        if (massripping_GenreTrackFilter != null) {
          return massripping_GenreTrackFilter.Description;
        }
        return string.Empty;

      }
    }

    public string CheckBox_Tooltip_ServerSideText
    {
      get
      {
        ServerSide_Filter massripping_GenreTrackFilter = radioDataModel.GetMassRipping_GenreTrackFilter();
        if (massripping_GenreTrackFilter != null)
        {
          return massripping_GenreTrackFilter.Tooltip;
        }
        return string.Empty;
      }
    }

    /// <summary>
    /// During mass ripping the server filter's IsActive is reported, or false with no filter;
    /// otherwise this local flag, true by default. The setter only changes the local flag and
    /// raises no notification.
    /// </summary>
    bool _isGenreFilterActive = true;
    public bool IsGenreFilterActive
    {
      get
      {
        if (radioDataModel.JobLimitDataModel.IsMassRippingActive)
        {
          ServerSide_Filter massripping_GenreTrackFilter = radioDataModel.GetMassRipping_GenreTrackFilter();
          return (massripping_GenreTrackFilter != null)? massripping_GenreTrackFilter.IsActive : false;
        }
        else
        {
          return _isGenreFilterActive;
        }
      }
      set
      {
        if (value != _isGenreFilterActive)
        {
          _isGenreFilterActive = value;
        }
      }
    }
    /// <summary>
    /// normally true, but false if massripping is active
    /// </summary>
    public bool IsGenreFilterEnabled
    {
      get
      {
        return !radioDataModel.JobLimitDataModel.IsMassRippingActive;
      }
    }

    public bool IsGenreFilterVisible
    {
      get
      {
        return radioDataModel.GetMassRipping_GenreTrackFilter() != null;
      }
    }

    public bool IsStartTitle
    {
      get
      {
        // Both this and the button state follow IsMassRippingActive: the start title while it is
        // off, state 1 while it is on.
        return ! this.JobLimitDataModel.IsMassRippingActive;
      }
    }
    public int Start_AdatptLimit_Btn_State
    {
      get
      {
        if ( this.JobLimitDataModel.IsMassRippingActive)
        {
          return 1;
        }
        else
        {
          return 0;
        }
      }
    }

   

    public bool NoParallelLimit
    {
      get
      {
        return ParallelLimitDataModel.NoLimitSelected;
      }
      // The value lives in the parallel-limit model; this property forwards it and raises its own
      // notification.
      set
      {
        if (ParallelLimitDataModel.NoLimitSelected != value)
        {
          ParallelLimitDataModel.NoLimitSelected = value;
          base.Notify("NoParallelLimit");
        }
      }
    }

    bool _isJobLimit = true;
    /// <summary>
    /// Neccessary for convenient starting mass ripping
    /// </summary>
    public bool IsJobLimit
    {
      get
      {
        return _isJobLimit;
      }
      set
      {
        if (_isJobLimit != value)
        {
          _isJobLimit = value;
          this.Notify("IsJobLimit");
        }
      }
    }

    string currentRippingViewTitle;
    public string CurrentRippingViewTitle
    {
      get
      {
        return this.currentRippingViewTitle;
      }
      set
      {
        if (this.currentRippingViewTitle != value)
        {
          currentRippingViewTitle = value;
          this.Notify("CurrentRippingViewTitle");
        }
      }
    }



    public JobLimitDataModel JobLimitDataModel
    {
      // Read through radioDataModel on each access, so it follows whichever job model that object
      // holds.
      get
      {
        return radioDataModel.JobLimitDataModel;
      }
    }

    public RippingLimitationDataModel ParallelLimitDataModel
    {
      get
      {
        return radioRipLimitDataModel;
      }
    }


  }
}
