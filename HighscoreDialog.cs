/*
 * Dialog showing highscores for two modes chosen with a toolbar. When the tab changes, or every
 * UpdateInterval seconds because Update resets previousSelectedTool, OnGUI starts a fetch
 * coroutine on the HighscoreService singleton. While that service is loading, a loading box is
 * shown; otherwise the player's own score, a global list and a friends list are drawn. The close
 * button or Escape removes the dialog from its manager.
 */
using UnityEngine;

public class HighscoreDialog : AbstractDialog {

    private DialogManager Manager;
    /// <summary>
    /// Seconds between automatic refetches.
    /// </summary>
    private float UpdateInterval = 10;
    private float LastGetTime;
    
    /// <summary>
    /// -1 matches no tab, so the next OnGUI pass fetches.
    /// </summary>
    int previousSelectedTool = -1;
    
    string[] ToolTexts = new string[] { "Survival", "Timetrial" };
    
    private int selectedTool;
    
    private Rect RectToolbar = new Rect(0, 0, 400, 20);
    private Rect RectLoading = new Rect(0, 0, 200, 35);
    Rect RectContent = new Rect();
    
    Vector2 Position;
    Rect RectMain;
	
	public HighscoreDialog(GUISkin skin, DialogManager manager) : base(skin)
    {
        Manager = manager;
        RectMain = new Rect(0, 0, Screen.width, Screen.height);
    }
	
	public override void Update ()
    {
        if (Time.time - LastGetTime > UpdateInterval)
        {
            LastGetTime = Time.time;
            previousSelectedTool = -1;
        }
    }

	public override void OnVisible ()
	{
		base.OnVisible ();
	}
	
	public override void OnGUI()
    {
        // A fixed 600x400 box centred horizontally 30 px from the top; this replaces the
        // full-screen rect set in the constructor.
        RectMain.x = Screen.width * 0.5f - 300;
        RectMain.y = 30;
        RectMain.width = 600;
        RectMain.height = 400;
        
        GUI.Box(RectMain, "Highscore");
        
        Position.x = RectMain.x + 5;
        Position.y = RectMain.y;
        
        Position.y += 35;
        RectToolbar.x = Position.x;
        RectToolbar.y = Position.y;
        RectToolbar.width = 400;
        selectedTool = GUI.Toolbar(RectToolbar, selectedTool, ToolTexts);
        Position.y += 30;

        string Text = string.Empty;
        
		if (previousSelectedTool != selectedTool)
		{
			if (selectedTool == 0)
	        {
				// The Survival tab requests the "Arcade" key; the coroutine runs on GameBase.
				GameBase.StartCoroutine(Singleton<HighscoreService>.Instance.GetHighscore("Arcade"));	    
	        }
			else if (selectedTool == 1)
	        {
				GameBase.StartCoroutine(Singleton<HighscoreService>.Instance.GetHighscore("Timetrial"));	    
	        }						
		}
		
		
        if (selectedTool == 0)
        {
            Text = "Survival";
        }
        else
        {
            Text = "Timetrial";
        }
        Debug.Log("SelectedTool: " + selectedTool);
		// Recorded after the fetch check so each tab change triggers only one fetch.
		previousSelectedTool = selectedTool;
		
        if (Singleton<HighscoreService>.Instance.IsLoading)
        {
			
            RectLoading.y = Position.y;                
            RectLoading.x = Position.x;
            
            GUI.Box(RectLoading, "Loading");
            
            RectLoading.x += 5;
            RectLoading.y += 10;    
            GUI.Label(RectLoading, Text + "...");
        }
        else
        {
            HighscoreViewItem ScoreViewItem = null;
            if (selectedTool == 0)
            {
                ScoreViewItem = Singleton<HighscoreService>.Instance.GetItemByKey("Arcade");
            }
            else if (selectedTool == 1)
            {
                ScoreViewItem = Singleton<HighscoreService>.Instance.GetItemByKey("Timetrial");
            }

            string Content = string.Empty;
            
            
            RectContent.x = RectMain.x + 5;
            RectContent.y = Position.y - 5;
            RectContent.width = RectMain.width - 10;
            // The content box reaches 5 px above the main box bottom, e.g. RectMain.y 30, height
            // 400 and RectContent.y 90 give 400+30-90-5 = 335.
            RectContent.height = RectMain.height + RectMain.y - RectContent.y - 5;
            
            Position.y += 25;
                
            GUI.Box(RectContent, Text);
            
            if (ScoreViewItem != null && ScoreViewItem.MyHighscore != null)
            {
                GUI.Label(new Rect(Position.x, Position.y, 200, 20), ScoreViewItem.MyHighscore.Username + ": " + ScoreViewItem.MyHighscore.Score);
                Position.y += 25;
                
            }
            if (ScoreViewItem != null && ScoreViewItem.Highscore != null)
            {
                int i=1;
                foreach (HighscoreItem item in ScoreViewItem.Highscore)
                {
                    // Entries are numbered from 1, e.g. "1. name 500".
                    Content += i + ". " + item.Username + " " + item.Score + "\n";
                    i++;
                }
                GUI.Label(new Rect(Position.x, Position.y, 200, 20), "Global", "Header");
                GUI.Label(new Rect(Position.x, Position.y + 25, 200, 200), Content);
            }
            
            if (ScoreViewItem != null && ScoreViewItem.FriendHighscore != null)
            {
                int i=1;
                Content = string.Empty;
                foreach (HighscoreItem item in ScoreViewItem.FriendHighscore)
                {
                    Content += i + ". " + item.Username + " " + item.Score + "\n";
                    i++;
                }
                
                // The friends column sits 220 px to the right of the global column.
                GUI.Label(new Rect(Position.x + 220, Position.y, 200, 20), "Friends", "Header");
                GUI.Label(new Rect(Position.x + 220, Position.y + 25, 200, 200), Content);
            }
            Position.y += 235;
        }
        
        // rectCloseButton comes from the base dialog.
        rectCloseButton.x = RectMain.x + RectMain.width - 30;
        rectCloseButton.y = RectMain.y + 10;
        
        if (GUI.Button(rectCloseButton, string.Empty, "Close") || Input.GetKeyDown(KeyCode.Escape))
        {
            Manager.RemoveDialog(this);
        }
    }
}
