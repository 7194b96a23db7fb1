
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
    /// the same thread. It is not reset if the call throws, which blocks all later commands.
    /// </summary>
    public static void Play()
    {
      if (commandHandlingInProgress)
        return;

      commandHandlingInProgress = true;

      BusinessLogic.Play();

      commandHandlingInProgress = false;
    }

    /// <summary>
    /// Next and Previous have no matching CanExecute check.
    /// </summary>
    public static bool CanExecutePlay()
    {
      return BusinessLogic.DisplayItem_DataModel.CurrentDisplayItem.CanStartPlay;
    }

    public static void Stop()
    {
      if (commandHandlingInProgress)
        return;

      commandHandlingInProgress = true;

      BusinessLogic.Stop();

      commandHandlingInProgress = false;
    }

    public static bool CanExecuteStop()
    {
      return BusinessLogic.PlayingItem_DataModel.CurrentPlayerDataModel.IsStopAllowed;
    }

    public static void Pause()
    {
      if (commandHandlingInProgress)
        return;

      commandHandlingInProgress = true;

      BusinessLogic.Pause();

      commandHandlingInProgress = false;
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

      BusinessLogic.Next();

      commandHandlingInProgress = false;
    }

    public static void Previous()
    {
      if (commandHandlingInProgress)
        return;

      commandHandlingInProgress = true;

      BusinessLogic.Previous();

      commandHandlingInProgress = false;
    }

    /// <summary>
    /// Values outside the enum are ignored.
    /// </summary>
    public static void ExecutePlayerCommand(PlayerControlCommand playerCommand)
    {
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

    static ItemDisplayAndPlayerBusinessLogic BusinessLogic = ItemDisplayAndPlayerBusinessLogic.Instance;
    static bool commandHandlingInProgress = false;

    #endregion
  }
}
