/*
 * Base for dialogs that DialogManager keeps on a stack. OnVisible and OnHidden run when a dialog
 * is pushed or removed. Each frame, only the topmost dialog gets Update, then BeginGUI, OnGUI and
 * EndGUI.
 */
using UnityEngine;

public abstract class AbstractDialog
{    
    public GUISkin Skin;

    public bool ShowCloseButton = true;

    protected Rect rectScrollPosition = new Rect(50f, 50f, 100f, 100f);
    protected Rect rectScrollContent = new Rect(50f, 50f, 100f, 300f);
    protected Rect rectHeader = new Rect(50f, 0f, 100f, 20f);

    protected Rect rectCloseButton = new Rect(80f, 0f, 20f, 20f);

    protected Vector2 scrollPosition = Vector2.zero;
    protected string Header = "";

    public AbstractDialog(GUISkin skin)
    {
        Skin = skin;
    }

    public virtual void Update()
    {

    }

    public virtual void OnVisible()
    {

    }

    public virtual void OnHidden()
    {
        
    }

    public virtual void BeginGUI()
    {
        // A null skin leaves whatever GUI.skin is already active in place.
        if (Skin != null)
        {
            GUI.skin = Skin;
        }
    }

    public virtual void OnGUI()
    {

    }

    public virtual void EndGUI()
    {
        
    }
}
