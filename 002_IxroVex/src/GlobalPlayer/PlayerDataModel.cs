/*
 * Holds the bindable state of one player: playing state, pause and stop permissions, seek and
 * buffer positions, and the elapsed/total time text. setPlayingState is the central transition. It
 * derives the state flags, resets positions when playback ends, toggles sleep prevention for this
 * player id and raises change notices for the computed properties. Several getters also consult
 * GlobalPlayerControlsDataModel's current playing item, so TV items hide the time and cannot
 * pause.
 */
namespace GlobalPlayer
{
	using ManagedInterfaces;
	using BelsaTra.Utils;
	using System;
	using System.Linq;

	public class PlayerDataModel: BindableObject
	{
		string playerId;

		public PlayerDataModel(string id)
		{
			playerId = id;
		}

		PlayingStateType playingState;
		public PlayingStateType PlayingState
		{
			get { return playingState; }
		}

		public void setPlayingState( PlayingStateType state )
		{
			if( playingState != state )
			{
				// The message is logged before the assignment, so it shows both the old and the
				// new state.
				Logger.Instance().WriteLog( LogLevels.ERROR, "GLOBAL PLAYER player " + playerId + " state changed from " + playingState.ToString() + " to " + state.ToString() );
				playingState = state;

				// Idle or error clears the seek position, the buffered position and the elapsed
				// time, so the next item starts from zero.
				if( PlayingStateType.Idle == state || PlayingStateType.PlayingError == state )
				{
					SeekPosition = 0;
					BufferedPosition = 0;
					setCurrentTime( 0 );
				}

				IsPlaying_Buffering = state == PlayingStateType.Buffering ;
				IsPlaying_Error = state == PlayingStateType.PlayingError ;
				IsPlaying_PlayingOrPaused = state == PlayingStateType.Playing || state == PlayingStateType.Paused;

				IsStopAllowed = playingState != PlayingStateType.Idle;
				IsPauseAllowed = playingState == PlayingStateType.Playing || playingState == PlayingStateType.Paused;

				// Sleep is blocked while Playing or Buffering and released for every other state,
				// and the player id keys the request to this player.
				bool keepSystemFromSleeping = playingState == PlayingStateType.Playing || playingState == PlayingStateType.Buffering;
				IxroVex.PowerManagement.Instance.preventSleep( keepSystemFromSleeping, playerId );

				// These properties have no setter of their own but depend on playingState, so
				// their change is announced here.
				Notify( "CanChangePosition" );
				Notify( "DisplayTime" );
				Notify( "IsPositionSliderVisible" );
				Notify( "PlayingState" );
			}
		}

		bool isStopAllowed;
		public bool IsStopAllowed
      {
			get { return isStopAllowed; }
			set { SetAndNotify( ref isStopAllowed, value, "IsStopAllowed" ); }
		}

		bool isPauseAllowed;
		public bool IsPauseAllowed
		{
			get
			{
				// Television and TV program items never allow pause, whatever the stored flag
				// says.
				if ((GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem is MusicTelevision.TelevisionGenericItem) ||
					(GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem is TVPrograms.TVProgramItem))
				{
					return (false);
				}

				return isPauseAllowed;
			}
			set { SetAndNotify( ref isPauseAllowed, value, "IsPauseAllowed" ); }
		}

		bool isPositionSliderVisible = true;
		public bool IsPositionSliderVisible
		{
			// The slider is hidden while idle, in error or buffering; otherwise the value set
			// through the setter applies. IsPlaying_Buffering's setter also announces this
			// property.
			get
			{
				//If nothing is playing, the position slider should not be visible
				if( PlayingStateType.Idle == playingState || PlayingStateType.PlayingError == playingState )
				{
					return false;
				}

				if( IsPlaying_Buffering )
				{
					return false;
				}

				return isPositionSliderVisible;
			}
			set
			{
				if( isPositionSliderVisible != value )
				{
					isPositionSliderVisible = value;
					Notify( "IsPositionSliderVisible" );
				}
			}
		}

		bool isCurrentPlayingItemSeekable;
		public void setCurrentItemIsSeekable( bool isEnabled )
		{
			isCurrentPlayingItemSeekable = isEnabled;
			Notify( "CanChangePosition" );
		}

		public bool CanChangePosition
		{ 
			get
			{
				// Seeking needs a seekable item and a Playing, Paused or PlayingError state; Idle
				// and Buffering always refuse.
				if( isCurrentPlayingItemSeekable )
				{
					switch( playingState )
					{
					case PlayingStateType.Playing:
					case PlayingStateType.Paused:
					case PlayingStateType.PlayingError:
						return true;
					}
				}

				return false;
			}
		}

		double seekPosition;
		public double SeekPosition
		{
			get
			{
				return seekPosition;
			}
			set
			{
				if( seekPosition != value )
				{
					seekPosition = value;
					Notify( "SeekPosition" );
				}
			}
		}
		
		bool isPlaying_PlayingOrPaused;
		public bool IsPlaying_PlayingOrPaused
		{
			get
			{
				return isPlaying_PlayingOrPaused ;
			}
			private set
			{
				if (isPlaying_PlayingOrPaused != value)
				{
					isPlaying_PlayingOrPaused = value;
					Notify("IsPlaying_PlayingOrPaused");
				}
			}
		}
		
		bool isPlaying_Buffering;
		public bool IsPlaying_Buffering
		{ 
			get
			{
				return isPlaying_Buffering;
			}
			private set
			{
				if (isPlaying_Buffering != value)
				{
					isPlaying_Buffering = value;
					Notify("IsPlaying_Buffering");
					Notify("IsPositionSliderVisible");
				}
			}
		}
		
		bool isPlaying_Error;
		public bool IsPlaying_Error
		{ 
			get
			{
				return isPlaying_Error;
			}
			private set
			{
				if( isPlaying_Error != value )
				{
					// When this becomes true it also flags the current playing item, and nothing
					// here clears that flag when the error state ends.
					isPlaying_Error = value;
					Notify( "IsPlaying_Error" );
        
					//Set the "playback error" state (permanent) on the item
					if( value )
					{
						GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem.PlaybackErrorOccured = true;
					}
				}
			}
		}
		
		bool hasBufferedPosition = true;
		public bool HasBufferedPosition
		{
			get
			{
				return hasBufferedPosition;
			}
			set
			{
				if (hasBufferedPosition != value)
				{
					hasBufferedPosition = value;
					Notify("HasBufferedPosition");
				}
			}
		}

		double bufferedPosition = 66.3;
		public double BufferedPosition
		{ 
			get
			{ 
				return bufferedPosition;
			}
			set
			{
				if (bufferedPosition != value)
				{
					bufferedPosition = value;
					// Values above 100 mark the buffered position as absent: for example, 120
					// gives HasBufferedPosition false, while 66.3 gives true.
					HasBufferedPosition = (value <= 100);
					Notify("BufferedPosition");

				}
			}
		}
		
		int currentTime = 0;
		public void setCurrentTime( int seconds )
		{
			// Negative times are clamped to 0.
			if( seconds < 0 )
			{
				seconds = 0;
			}

			if( seconds != currentTime )
			{
				currentTime = seconds;
				Notify( "DisplayTime" );
			}
		}

		int totalTime = 0;
		public void setTotalTime( int seconds )
		{
			if( seconds < 0 )
			{
				seconds = 0;
			}

			if( seconds != totalTime )
			{
				totalTime = seconds;
				Notify( "DisplayTime" );
			}
		}

		public int getTotalTime()
		{
			return totalTime;
		}

		public string DisplayTime
		{
			get
			{
				if ((GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem is MusicTelevision.TelevisionGenericItem) ||
					(GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem is TVPrograms.TVProgramItem))
				{
					return (String.Empty);
				}

				if (PlayingStateType.Playing == playingState || PlayingStateType.Paused == playingState)
				{
					// For example, currentTime 75 and totalTime 200 show "1:15 / 3:20". When
					// totalTime is 0 or not above currentTime, only "1:15" is shown, and a
					// currentTime of zero then gives an empty string.
					if (totalTime > 0 && totalTime > currentTime)
					{
						return String.Format("{0}:{1:d2} / {2}:{3:d2}", currentTime / 60, currentTime % 60, totalTime / 60, totalTime % 60);
					}
					else if (currentTime > 0)
					{
						return String.Format("{0}:{1:d2}", currentTime / 60, currentTime % 60);
					}
				}

				return (String.Empty);
			}
		}
	}
}
