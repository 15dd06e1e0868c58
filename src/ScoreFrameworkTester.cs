/*
 * Draws an immediate-mode test panel for the inherited score framework, centred on the screen and
 * redrawn every frame. Buttons cycle the game mode and switch between all-time and daily scope,
 * and each change fetches the high-score list again. A form edits the player name, the stored
 * local score and the loadout fields, and Send posts a Score built from them. The local score
 * lives in PlayerPrefs under the current mode's key, so the score slider writes straight to it.
 * Every server call runs as a base-class coroutine, and in debug mode a side column adds table
 * admin actions.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class ScoreFrameworkTester : ScoreFramework
{
	/// <summary>
	/// Each offset is subtracted from the screen centre, so x and y move the area left and up; on a
	/// 1920x1080 screen the send panel starts at (960-450, 540-150) = (510, 390).
	/// </summary>
	public Rect sendScoresOffsetRect = new Rect(450, 150, 250, 240);
	public Rect scoresListOffsetRect = new Rect(150, 150, 380, 350);
	Rect baseRect = new Rect(Screen.width * 0.5f, Screen.height * 0.5f, 100, 100);

	void OnGUI()
	{
		// Recomputed every frame so both panels follow window resizes; the field initialiser alone
		// keeps the centre from construction time.
		baseRect = new Rect(Screen.width * 0.5f, Screen.height * 0.5f, 100, 100);
		// Read before drawing so the score shown and packed into the Score below matches the
		// stored value for the current mode.
		localScore = PlayerPrefs.GetInt(gameModes[modeIndex].playerPrefsName);

		GUILayout.BeginArea(new Rect(baseRect.x - sendScoresOffsetRect.x, baseRect.y - sendScoresOffsetRect.y, sendScoresOffsetRect.width, sendScoresOffsetRect.height));

		GUILayout.BeginHorizontal();

		if(displayOptions.showDifficultySwitch)
		{
			if(GUILayout.Button(""+gameModes[modeIndex].displayName))
			{
				// Wraps around: with three modes the index goes 0, 1, 2, 0.
				if(modeIndex < gameModes.Length-1)
				{
					modeIndex++;
				}
				else
				{
					modeIndex = 0;
				}
				// The index is advanced first, so the fetch uses the newly selected mode's
				// database name.
				StartCoroutine(GetHighScores(currentScope, maxHighScores, string.Empty, gameModes[modeIndex].databaseName));
				localScore = PlayerPrefs.GetInt(gameModes[modeIndex].playerPrefsName);
			}
		}

		if(displayOptions.showScopeSwitch)
		{
			if(GUILayout.Button(""+scoreScopeText))
			{
				// Toggles by comparing the button label with the all-time name, so any other label
				// text switches to all-time.
				if(scoreScopeText.Equals(scoreScope.allTimeName))
				{
					scoreScopeText = scoreScope.dailyName;
					currentScope = "Daily";
				}
				else
				{
					scoreScopeText = scoreScope.allTimeName;
					currentScope = "AllTime";
				}
				StartCoroutine(GetHighScores(currentScope, maxHighScores, string.Empty, gameModes[modeIndex].databaseName));
			}
		}

		GUILayout.EndHorizontal();

		if(displayOptions.showSendScore)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label("Name");

			// After a name is registered under progress tracking, the stored name replaces the
			// editable field and is shown read-only.
			if(trackingType == TrackingType.TrackProgress && PlayerPrefs.GetInt("nameRegistered") == 1)
			{
				serverHighScoreName = PlayerPrefs.GetString("registeredName");
				GUILayout.Box(serverHighScoreName, GUILayout.Width(150), GUILayout.Height(30));
			}
			else
			{
				serverHighScoreName = GUILayout.TextField(serverHighScoreName, GUILayout.Width(150));
			}
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
				GUILayout.Box("Score: "+PlayerPrefs.GetInt(gameModes[modeIndex].playerPrefsName), GUILayout.Width(100));

				// The slider value is rounded up and written back to PlayerPrefs on every frame,
				// so dragging changes the stored score at once, within 1 to maxResetScore.
				PlayerPrefs.SetInt(gameModes[modeIndex].playerPrefsName, Mathf.CeilToInt(GUILayout.HorizontalSlider((float)PlayerPrefs.GetInt(gameModes[modeIndex].playerPrefsName),
				                                        1,
				                                        (float)maxResetScore,
				                                        GUILayout.Width(100))));
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
			GUILayout.Label("Character");
			characterName = GUILayout.TextField(characterName, GUILayout.Width(150));
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			GUILayout.Label("perk");
			perk = GUILayout.TextField(perk, GUILayout.Width(150));
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			GUILayout.Label("weapon1");
			weapon1 = GUILayout.TextField(weapon1, GUILayout.Width(150));
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			GUILayout.Label("weapon2");
			weapon2 = GUILayout.TextField(weapon2, GUILayout.Width(150));
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			GUILayout.Label("combo1");
			combo1 = GUILayout.TextField(combo1, GUILayout.Width(150));
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			GUILayout.Label("combo2");
			combo2 = GUILayout.TextField(combo2, GUILayout.Width(150));
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			GUILayout.Label("combo3");
			combo3 = GUILayout.TextField(combo3, GUILayout.Width(150));
			GUILayout.EndHorizontal();


			GUILayout.BeginHorizontal();
			GUILayout.Label("Character Level");

			// The cast truncates, so the level stays a whole number from 1 to 99.
			characterLevel = (int)GUILayout.HorizontalSlider((float)characterLevel,
			                                                 1,
			                                                 99,
			                                                 GUILayout.Width(100));
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
				// Built on every frame from the current fields but sent only when the button is
				// pressed; it uses localScore as read at the top of this frame, so a slider move
				// is picked up on the next frame.
				Score score = new Score(serverHighScoreName, localScore, characterName, characterLevel, perk, weapon1, weapon2, weapon3, combo1, combo2, combo3, consumable1, consumable2, consumable3, uber, rank);
				if(GUILayout.Button("Send"))
				{
					StartCoroutine(SendHighScores(gameModes[modeIndex], score, gameModes));
				}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();

			if(displayOptions.showUserScore)
			{
				GUILayout.Box("Local "+gameModes[modeIndex].displayName+" Score : "+localScore+" "+scoreType);

				if(trackingType == TrackingType.TrackProgress)
				{
					if(PlayerPrefs.GetInt("nameRegistered") == 1)
					{
						// Any nonzero runningTrack shows a waiting message in place of the server
						// score and rank.
						if(runningTrack == 0)
						{
							GUILayout.Box("Global "+gameModes[modeIndex].displayName+" Score : "+serverScore+" "+scoreType+"\nGlobal Rank: "+serverRank);
						}
						else
						{
							GUILayout.Box("Seeking Stats");
						}
					}
					else
					{		
						GUILayout.Box("Send Score To Register");
					}
				}
			}

			GUILayout.EndHorizontal();
		}

		if(displayOptions.showStatus)
		{
			GUILayout.Box(status);
		}
		GUILayout.EndArea();


		if(displayOptions.showScores)
		{
			GUILayout.BeginArea(new Rect(baseRect.x - scoresListOffsetRect.x, baseRect.y - scoresListOffsetRect.y, scoresListOffsetRect.width, scoresListOffsetRect.height));
			scrollView = GUILayout.BeginScrollView(scrollView);

			// The admin actions set scores to null, so the list stays empty until a fetch fills it
			// again; null entries are skipped but keep their index, so the numbering, which starts
			// at 0, can show gaps.
			if(scores != null)
			{
				for(int i = 0; i < scores.Length; ++i)
				{
					if(scores[i] != null)
					{
						GUILayout.BeginHorizontal();
						GUILayout.Label(i.ToString()+". "+scores[i].ToString());
						GUILayout.EndHorizontal();
					}
				}
			}

			GUILayout.EndScrollView();
			GUILayout.EndArea();
		}

		// DISPLAY ADMIN TOOLS IN GAME VIEW!
		if(developmentMode == DeveloperType.debug)
		{
			EditorTools();
		}
	}

	/// <summary>
	/// Draws the debug column at the right edge, where an empty label Screen.width-230 wide pushes
	/// the vertical block across. Each action clears scores before starting its coroutine so old
	/// rows are not shown. Create Tables passes all game modes, while the reset and delete actions
	/// target only the current mode.
	/// </summary>
	void EditorTools()
	{
		GUILayout.BeginHorizontal();

			GUILayout.Label("", GUILayout.Width(Screen.width-230));
			GUILayout.FlexibleSpace();

			GUILayout.BeginVertical();
				GUILayout.Space(100);

				GUILayout.Box("CREATE", GUILayout.Width(200));

				if(GUILayout.Button("Create Tables", GUILayout.Width(200)))
				{
					scores = null;
					StartCoroutine(DatabaseTools((int)DatabaseCommandType.create, gameModes));
				}

				GUILayout.Box("MANAGE", GUILayout.Width(200));

				if(GUILayout.Button("Reset All "+gameModes[modeIndex].displayName, GUILayout.Width(200)))
				{
					scores = null;
					StartCoroutine(ResetHighScores(gameModes[modeIndex].databaseName, "Reset"));
				}

				if(GUILayout.Button("Delete All "+gameModes[modeIndex].displayName, GUILayout.Width(200)))
				{
					scores = null;
					StartCoroutine(ResetHighScores(gameModes[modeIndex].databaseName, "Delete"));
				}
			
				if(GUILayout.Button("Delete Below Score: "+gameModes[modeIndex].displayName, GUILayout.Width(200)))
				{
					scores = null;
					StartCoroutine(DatabaseTools((int)DatabaseCommandType.deleteBelowScore, gameModes[modeIndex].databaseName));
				}

				GUILayout.BeginHorizontal();
					GUILayout.Box(""+deleteScore, GUILayout.Width(50));

					// Rounding up keeps the threshold shown beside the button a whole number from
					// 1 to maxResetScore.
					deleteScore = Mathf.CeilToInt(GUILayout.HorizontalSlider((float)deleteScore,
					                                        1,
					                                        (float)maxResetScore,
					                                        GUILayout.Width(150)));

				GUILayout.EndHorizontal();

				if(GUILayout.Button("Delete Below Date: "+gameModes[modeIndex].displayName, GUILayout.Width(200)))
				{
					scores = null;
					StartCoroutine(DatabaseTools((int)DatabaseCommandType.deleteBelowDate, gameModes[modeIndex].databaseName));
				}

				GUILayout.BeginHorizontal();
					GUILayout.Label(""+year, GUILayout.Width(30));

					// Each date part is rounded up to a whole number; month runs 1 to 12 and day 1
					// to 31.
					year = Mathf.CeilToInt(GUILayout.HorizontalSlider((float)year,
						2012,
						2013,
						GUILayout.Width(30)));
					GUILayout.Label(""+month, GUILayout.Width(20));

					month = Mathf.CeilToInt(GUILayout.HorizontalSlider((float)month,
						1,
						12,
						GUILayout.Width(40)));
					GUILayout.Label(""+day, GUILayout.Width(20));

					day = Mathf.CeilToInt(GUILayout.HorizontalSlider((float)day,
						1,
						31,
						GUILayout.Width(40)));

				GUILayout.EndHorizontal();

				GUILayout.Box("TEST DATA", GUILayout.Width(200));
				// Clears both registration keys, so the name field becomes editable again and the
				// progress box asks for a score to be sent.
				if(GUILayout.Button("Null Registration", GUILayout.Width(200)))
				{
					PlayerPrefs.SetInt("nameRegistered", 0);
					PlayerPrefs.SetString("registeredName", string.Empty);
				}

			GUILayout.EndVertical();

		GUILayout.EndHorizontal();
	}	
}
