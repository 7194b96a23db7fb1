/*
 * Tracks how the radio station list is laid out, one or two columns, and which restriction filters
 * the left-hand navigation, along with the chosen restriction values and own-item values. The
 * constructor given a config reads layout and type from it; the change methods update the state
 * and write layout and type back through SaveToConfig, which does nothing when no config is held.
 * The value lists are not written to the config, and loading from it clears them.
 * LoadFromServerResponse replaces the state from a server response instead.
 */
using ManagedConfig;
using ManagedInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Markup;

namespace IxroVex.AutoRipContext
{
  /// <summary>
  /// To provide the information for showing certain list of radio stations
  /// in the radio station list view.
  /// </summary>
  public class LeftSideRestrictions
  {
    protected ManagedInterfaces.IRadioLeftSideRestrictionConfig _config;
    protected eColumnLayoutView _layoutView;
    protected eLeftSideNavigationType _leftSideRestrictionType;
    protected List<int> _leftSideRestrictionValues;

    /// <summary>
    /// defaults to:  1 column layout, on view, none as restriction type for list.
    /// </summary>
    public LeftSideRestrictions()
    {
      _layoutView = eColumnLayoutView.layout_1_column;
      LeftSideRestrictionType = eLeftSideNavigationType.none;
      LeftSideRestrictionValues = new List<int>();
      LeftSideOwnItemsValue = new List<string>();
    }

    public LeftSideRestrictions(ManagedInterfaces.IRadioLeftSideRestrictionConfig cfg)
    {      
      // The value list is created before LoadFromConfig because that method clears it.
      LeftSideRestrictionValues = new List<int>();
      LeftSideOwnItemsValue = new List<string>();
      _config = cfg;
      LoadFromConfig(cfg);
    }

    #region props

    /// <summary>
    ///  e.g. "-93,45,26,76"
    /// </summary>
    public List<string> LeftSideOwnItemsValue { get; set; }
    /// <summary>
    /// e.g. eLeftSideNavigationType.countries,
    /// </summary>
    public eLeftSideNavigationType LeftSideRestrictionType
    {
      get
      {
        return _leftSideRestrictionType;
      }
      set
      {
        if (value != _leftSideRestrictionType)
        {
          _leftSideRestrictionType = value;
        }
      }
    }
    /// <summary>
    /// e.g. -97 for subgenres
    /// e.g. -93,45,26,76 for countries
    /// </summary>
    public List<int> LeftSideRestrictionValues
    {
      get
      {
        return _leftSideRestrictionValues;
      }
      set
      {
        if (value != _leftSideRestrictionValues)
        {
          _leftSideRestrictionValues = value;
        }
      }
    }
    #endregion


    #region Save/Load
    protected void SaveToConfig(ManagedInterfaces.IRadioLeftSideRestrictionConfig cfg)
    {
      if (cfg == null)
      {
        return;
      }
      cfg.setColumnView((int)_layoutView);
      cfg.setRestrictionType(_leftSideRestrictionType.ToString());
    }

    protected void LoadFromConfig(ManagedInterfaces.IRadioLeftSideRestrictionConfig cfg)
    {
      _layoutView = (eColumnLayoutView)cfg.getColumnView();
      // Enum.Parse matches the stored type name ignoring case and throws for a name not in the
      // enum.
      _leftSideRestrictionType = (eLeftSideNavigationType)Enum.Parse(typeof(eLeftSideNavigationType), cfg.getRestrictionType(), true);
      _leftSideRestrictionValues.Clear();
    }
    #endregion

    #region public methods

    protected void Load(eLeftSideNavigationType restrictionType, object restrictionValues, object ownItemsRestrictionValue)
    {
      // A type of none forces one column, any other type two. A null argument keeps the current
      // list; a non-null one that is not the expected list type becomes null through the as cast.
      LayoutView = restrictionType == eLeftSideNavigationType.none ? eColumnLayoutView.layout_1_column : eColumnLayoutView.layout_2_column;
      LeftSideRestrictionType = restrictionType;
      if (restrictionValues != null)
      {
        LeftSideRestrictionValues = restrictionValues as List<int>;
      }
      if (ownItemsRestrictionValue != null)
      {
        LeftSideOwnItemsValue = ownItemsRestrictionValue as List<string>;
      }
    }

    protected static eLeftSideNavigationType RestrictionUrlToRestrictionType(string url)
    {
      // Matches by prefix, so any text starting with countries gives countries; null, empty or
      // unknown text gives none.
      if (string.IsNullOrEmpty(url) || url.StartsWith("none"))
      {
        return eLeftSideNavigationType.none;
      }
      else if (url.StartsWith("countries"))
      {
        return eLeftSideNavigationType.countries;
      }
      else if (url.StartsWith("subgenres"))
      {
        return eLeftSideNavigationType.subgenres;
      }
      else
      {
        return eLeftSideNavigationType.none;
      }
    }


    public bool ChangeRestrictionValues(string vls, string ownItemsValue)
    {
      // Both arguments are comma-separated; empty entries are dropped. Lists are compared as sets
      // with Except in both directions, so order and repeats don't count: current 45,26 against
      // "26,45,45," is no change. A change in own items only replaces that list; a change in
      // values also calls SaveToConfig. Returns true if either changed; int.Parse throws on an
      // entry that is not a number.
      bool retVal = false;
      
      //check and clean the list:
      var ownItemsValuesList = ownItemsValue.Split(',').ToList<string>();
      ownItemsValuesList = ownItemsValuesList.Where(i => !string.IsNullOrEmpty(i)).ToList();

      if (LeftSideOwnItemsValue.Except(ownItemsValuesList).Count() != 0 ||
          ownItemsValuesList.Except(LeftSideOwnItemsValue).Count() != 0)
      { 
        LeftSideOwnItemsValue = ownItemsValuesList;
        retVal = true;
      }
      
      //check and clean the list:
      var ValuesList = vls.Split(',').ToList<string>();
      ValuesList = ValuesList.Where(i => !string.IsNullOrEmpty(i)).ToList();

      //convert in integer
      var intLeftSideRestrictionListValues = ValuesList.Select(s => int.Parse(s)).ToList();

      if (LeftSideRestrictionValues.Except(intLeftSideRestrictionListValues).Count() != 0 ||
          intLeftSideRestrictionListValues.Except(LeftSideRestrictionValues).Count() != 0)
      {
        LeftSideRestrictionValues = intLeftSideRestrictionListValues;
        SaveToConfig(_config);
        retVal = true;

      }
      return retVal;
    }

    public void LoadFromServerResponse(RadioViewServerResponse serverResponse)
    {
      Load(RestrictionUrlToRestrictionType(serverResponse.RestrictionType), serverResponse.RestrictionValues, serverResponse.OwnItemsRestrictionValues);
    }
    public bool ChangeRestrictionType(eLeftSideNavigationType resttype)
    {
      if (LeftSideRestrictionType != resttype)
      {
        // Switching type clears the values and sets the layout from the new type before saving.
        LeftSideRestrictionType = resttype;
        LeftSideRestrictionValues.Clear();
        LayoutView = LeftSideRestrictionType == eLeftSideNavigationType.none ? eColumnLayoutView.layout_1_column : eColumnLayoutView.layout_2_column;
        SaveToConfig(_config);
        return true;
      }
      return false;
    }

    public bool ChangeLayoutView()
    {
      // Toggles the layout and always returns true. On switching to two columns the type is reread
      // from config when one is held, none is replaced by DefaultLeftSideRestrictionType, and both
      // lists are cleared. On a StashPC the getter reports one column, so that branch never runs
      // there.
      if (LayoutView == eColumnLayoutView.layout_1_column)
      {
        LayoutView = eColumnLayoutView.layout_2_column;
      }
      else if (LayoutView == eColumnLayoutView.layout_2_column)
      {
        LayoutView = eColumnLayoutView.layout_1_column;
      }
      if (LayoutView == eColumnLayoutView.layout_2_column)
      {
        _leftSideRestrictionType = _config == null ? _leftSideRestrictionType : (eLeftSideNavigationType)Enum.Parse(typeof(eLeftSideNavigationType), _config.getRestrictionType(), true);
        if (LayoutView == eColumnLayoutView.layout_2_column)
        {
          if (_leftSideRestrictionType == eLeftSideNavigationType.none)
          {
            _leftSideRestrictionType = DefaultLeftSideRestrictionType;
          }
          _leftSideRestrictionValues.Clear();
          LeftSideOwnItemsValue.Clear();
        }
      }
      SaveToConfig(_config);
      return true;
    }

    public bool IsLeftSideVisible()
    {
      // Needs both a restriction and two columns as LayoutView reports them.
      if (LeftSideRestrictionType != eLeftSideNavigationType.none && LayoutView != eColumnLayoutView.layout_1_column)
      {
        return true;
      }
      return false;
    }
    #endregion

    public eColumnLayoutView LayoutView
    {
      get
      {
        // user is not allowed to set columns even if user was in 2-column mode: This is for stashpc
        if (TormeraInfo.Instance.IsStashPC)
        {
          return eColumnLayoutView.layout_1_column;
        }
        return _layoutView;
      }
      set
      {
        // The stored value changes even on a StashPC, where the getter still reports one column.
        if (value != _layoutView)
        {
          _layoutView = value;
        }
      }
    }

    public bool IsNoRestriction()
    {
      return LeftSideRestrictionType == eLeftSideNavigationType.none;
    }

    /// <summary>
    /// Static and writable, so a change affects every instance.
    /// </summary>
    public static eLeftSideNavigationType DefaultLeftSideRestrictionType = eLeftSideNavigationType.subgenres;

  }

}
