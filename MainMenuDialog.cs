/*
 * Draws the main menu buttons: Career loads the main scene and Highscores pushes the highscore
 * dialog onto MainMenu's stack; only these two act on clicks. While a level is loading, only a
 * loading label is shown.
 */
using UnityEngine;

public class MainMenuDialog : AbstractDialog 
{
	Rect LoadingRect = new Rect(10, 50, 200, 30);
	
	public MainMenuDialog(GUISkin skin) : base(skin)
	{
	}
	
	public override void OnGUI()
	{
		if (Application.isLoadingLevel)
		{
			GUI.Label(LoadingRect, "Loading...");
		}
		else
		{
            GUILayout.BeginVertical();
			if (GUILayout.Button("Career"))
	        {
	            SceneManager.LoadScene(Game.MainScene);
	        }
	        GUILayout.Button("Arcade");
	        GUILayout.Button("Online contests");
	        if (GUILayout.Button("Highscores")) MainMenu.Instance.PushDialog(MainMenu.Highscore);
	        GUILayout.Button("Options");
	        GUILayout.Button("About");
            GUILayout.EndVertical();
		}
	}
}
