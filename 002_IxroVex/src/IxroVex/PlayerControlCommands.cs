
/*
 * Static entry points for player transport commands, each forwarded to the shared
 * ItemDisplayAndPlayerBusinessLogic instance. ExecutePlayerCommand maps the enum to the matching
 * method, and the CanExecute methods read the current display or player data models. All five
 * commands share one guard flag, so a command issued while any other is still running is dropped,
 * not queued.
 */
namespace IxroVex
{
  public class PlayerControlCommands
  {
    public enum PlayerControlCommand
    {
      PlayerControlCommand_Play,
      PlayerControlCommand_Stop,
      PlayerControlCommand_Pause,
      PlayerControlCommand_Next,
      PlayerControlCommand_Previous,
    }

    #region Public Statics

    /// <summary>
    /// The flag drops repeated commands while one is being handled, including re-entrant calls from
    /// the same thread. It is reset even if the call throws.
    /// </summary>
    public static void Play()
    {
      if (commandHandlingInProgress)
        return;

      commandHandlingInProgress = true;

      try
      {
        BusinessLogic.Play();
      }
      finally
      {
        commandHandlingInProgress = false;
      }
    }

    public static bool CanExecutePlay()
    {
      // Depends on the displayed item, not the playing one, so Play is offered for whatever is
      // shown.
      return BusinessLogic.DisplayItem_DataModel.CurrentDisplayItem.CanStartPlay;
    }

    public static void Stop()
    {
      if (commandHandlingInProgress)
        return;

      commandHandlingInProgress = true;

      try
      {
        BusinessLogic.Stop();
      }
      finally
      {
        commandHandlingInProgress = false;
      }
    }

    public static bool CanExecuteStop()
    {
      // Stop and pause availability come from the current player state instead.
      return BusinessLogic.PlayingItem_DataModel.CurrentPlayerDataModel.IsStopAllowed;
    }

    public static void Pause()
    {
      if (commandHandlingInProgress)
        return;

      commandHandlingInProgress = true;

      try
      {
        BusinessLogic.Pause();
      }
      finally
      {
        commandHandlingInProgress = false;
      }
    }

    public static bool CanExecutePause()
    {
      return BusinessLogic.PlayingItem_DataModel.CurrentPlayerDataModel.IsPauseAllowed;
    }

    public static void Next()
    {
      if (commandHandlingInProgress)
        return;

      commandHandlingInProgress = true;

      try
      {
        BusinessLogic.Next();
      }
      finally
      {
        commandHandlingInProgress = false;
      }
    }

    public static void Previous()
    {
      if (commandHandlingInProgress)
        return;

      commandHandlingInProgress = true;

      try
      {
        BusinessLogic.Previous();
      }
      finally
      {
        commandHandlingInProgress = false;
      }
    }

    public static void ExecutePlayerCommand(PlayerControlCommand playerCommand)
    {
      // Values outside the enum's five members fall through and do nothing.
      switch (playerCommand)
      {
        case PlayerControlCommand.PlayerControlCommand_Play:
          { Play(); } break;
        case PlayerControlCommand.PlayerControlCommand_Stop:
          { Stop(); } break;
        case PlayerControlCommand.PlayerControlCommand_Pause:
          { Pause(); } break;
        case PlayerControlCommand.PlayerControlCommand_Next:
          { Next(); } break;
        case PlayerControlCommand.PlayerControlCommand_Previous:
          { Previous(); } break;
      }
    }

    #endregion

    #region Private Statics

    /// <summary>
    /// Captured once when the class is first used; a later replacement of Instance is not seen
    /// here.
    /// </summary>
    static ItemDisplayAndPlayerBusinessLogic BusinessLogic = ItemDisplayAndPlayerBusinessLogic.Instance;
    /// <summary>
    /// A single flag shared by Play, Stop, Pause, Next and Previous.
    /// </summary>
    static bool commandHandlingInProgress = false;

    #endregion
  }
}
