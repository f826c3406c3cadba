/*
 * A DialogManager for the main menu. Awake creates the menu and highscore dialogs and pushes the
 * menu, and OnGUI draws a full-screen backdrop before the base class draws the dialogs. Only one
 * instance is kept.
 */
using UnityEngine;

public class MainMenu : DialogManager
{
	public static MainMenuDialog Menu;
	public static HighscoreDialog Highscore;
    public static MainMenu Instance;
    
    public Texture2D MainMenuBackground;
    private Rect backdropRect;
    private GUIStyle backgroundStyle;
    
    private void Start()
    {
        backdropRect = new Rect(0, 0, Screen.width * 2, Screen.height * 2);
    }
    
    public override void OnGUI()
    {
        if (Skin != null)
        {
            GUI.skin = Skin;
            // Rebuilt every pass at the current screen size, replacing the Start value, and drawn
            // first so the dialogs appear over it.
            backdropRect = new Rect(0, 0, Screen.width, Screen.height);
            GUI.Label(backdropRect, string.Empty, "Backdrop");
        }
        
        base.OnGUI();
    }

    private void Awake()
    {
        if (Instance != null)
        {
            Debug.Log("An instance of type MainMenu already exists");
            Destroy(this.gameObject);
            return;
        }
        Instance = this;
        
        // Stored statically so that MainMenuDialog can push Highscore through MainMenu.
        Menu = new MainMenuDialog(Skin);
        Highscore = new HighscoreDialog(Skin, this);
        
        PushDialog(Menu);
    }
}
