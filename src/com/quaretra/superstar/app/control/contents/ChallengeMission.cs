/*
 * Keeps the current challenge mission in UserControl.Prefs so it survives restarts: its song code,
 * target score, remaining tries and a display value. BeforeCount and MaxCount are held only in
 * memory. GameControl.Update and GameControl.OpenStage fill these values when the server reports a
 * new challenge song. IsMision tells whether a song is the challenge song, and GiveUp spends tries
 * until the server is asked to end the challenge and the state is reset with Clear.
 */
using System;
using com.quaretra.superstar.client.model.type;
using client = com.quaretra.superstar.client;
using model = com.quaretra.superstar.client.model;
using com.quaretra.superstar.app.control.contents.model;

namespace com.quaretra.superstar.app.control.contents
{
	public static partial class GameControl
	{
		public static class ChallengeMission
		{
			/// <summary>
			/// The stored int is cast to short before the sign check, so any value that is negative
			/// after the cast reads back as -1, meaning no challenge.
			/// </summary>
			public static short MusicCode { 
				get { 
					short code = (short)UserControl.Prefs.GetInt("44dafsa3245rdf", -1);
					return (0 <= code) ? code : (short)-1;
				} set { 
					UserControl.Prefs.SetInt("44dafsa3245rdf", value); 
				} 
			}
			public static int TargetScore { 
				get { 
					return UserControl.Prefs.GetInt("f434r123656", -1);
				} set { 
					UserControl.Prefs.SetInt("f434r123656", value); 
				} 
			}

			/// <summary>
			/// The try count as it was just before the last decrement in GiveUp; it is set again to
			/// MaxCount when a new challenge arrives.
			/// </summary>
			public static int BeforeCount;

			public static int TryCount { 
				get { 
					return UserControl.Prefs.GetInt("dfgfdgdffdgfdg", 0);
				} set { 
					UserControl.Prefs.SetInt("dfgfdgdffdgfdg", value); 
				} 
			}
			
			public static int MaxCount = 3;
			/// <summary>
			/// An unlock mission at this difficulty takes precedence, so no challenge is reported
			/// while one exists. A TryCount of 0 still passes; only the -1 written by Clear
			/// rejects.
			/// </summary>
			public static bool IsMision(MusicControl.Data md, Difficult difficult){
				if (0 <= GameControl.UnlockMission.GetMusicCode(difficult)) return false;
				if (0 <= ShowChallenge){
					if (TryCount < 0) return false;
					return (md.Code == MusicCode);
				}
				return false;
			}

			public static int ShowChallenge { 
				get { 
					short code = (short)UserControl.Prefs.GetInt("c1212hlen566ow", -1);
					// When the short cast gives a negative value, the raw int is read and returned
					// unchanged, so a stored -1 returns -1.
					return (0 <= code) ? code : UserControl.Prefs.GetInt("c1212hlen566ow", -1);
				} set { 
					UserControl.Prefs.SetInt("c1212hlen566ow", value); 
				} 
			}

			/// <summary>
			/// Resetting TryCount to -1 is what makes IsMision reject every song afterwards.
			/// </summary>
			public static void Clear() {
				MusicCode = -1;
				TargetScore = -1;
				TryCount = -1;
				ShowChallenge = -1;
			}

			/// <summary>
			/// Example: with TryCount 3 it drops to 2, a fail event is tracked and the callback
			/// runs at once. With TryCount 1 it drops to 0, and the server give-up request follows.
			/// The callback then runs only if that request succeeds.
			/// </summary>
			public static void GiveUp(Action callback = null){
				if (0 < TryCount){
					BeforeCount = TryCount;
					TryCount -= 1;

					switch(GameControl.SelectedDifficult){
					case Difficult.EASY: SYSALIXTapjoyControl.TrackEvent("Play", "Fail Challenge", GameControl.SelectedMusic.Group.Name, GameControl.SelectedMusic.MusicName, "Difficult Easy", 1L, null, 0L, null, 0L); break;
					case Difficult.NORMAL: SYSALIXTapjoyControl.TrackEvent("Play", "Fail Challenge", GameControl.SelectedMusic.Group.Name, GameControl.SelectedMusic.MusicName, "Difficult Normal", 1L, null, 0L, null, 0L); break;
					case Difficult.HARD: SYSALIXTapjoyControl.TrackEvent("Play", "Fail Challenge", GameControl.SelectedMusic.Group.Name, GameControl.SelectedMusic.MusicName, "Difficult Hard", 1L, null, 0L, null, 0L); break;
					}
				}
				if (TryCount < 1){
					client.command.Game.giveUpChallenge((client.Client.NetworkHandler handle)=>{
						if (handle.isSucceed){
							Clear();
							ShowChallenge = -1;
							if (callback != null) callback();
						}
					});
				}else{
					if (callback != null) callback();
				}
			}
		}
	}
}
