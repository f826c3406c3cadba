/*
 * Dialog manager with a single live instance. It also creates the static highscore dialog, using
 * this manager's skin; later copies destroy themselves in Awake.
 */
using UnityEngine;

public class GameMenu : DialogManager
{
    public static GameMenu Instance;

    public static HighscoreDialog Highscore;

    void Awake()
    {
        if (Instance != null)
        {
            Debug.Log("An instance of type MainMenu already exists");
            Destroy(gameObject);
            return;
        }

        Instance = this;

        // Created in Awake, after the instance check, so only the surviving menu builds it.
        Highscore = new HighscoreDialog(Skin, this);
    }

    public override void Update()
    {
        base.Update();
    }
}
