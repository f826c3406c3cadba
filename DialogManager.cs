/*
 * Keeps dialogs in a list used as a stack, where the last element is the visible dialog. Unity's
 * Update and OnGUI calls go only to that top dialog, and each push or removal runs the dialog's
 * OnVisible or OnHidden hook.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialogManager : MonoBehaviour
{
    public GUISkin Skin;

    List<AbstractDialog> dialogStack = new List<AbstractDialog>();

    public AbstractDialog CurrentDialog
    {
        get
        {
            if (dialogStack.Count == 0)
            {
                return null;
            }

            return dialogStack[dialogStack.Count - 1];
        }
    }

    /// <param name="dialog"></param>
    public void PushDialog(AbstractDialog dialog)
    {
        // OnVisible runs before the add, so during the hook CurrentDialog still returns the
        // previous top.
        dialog.OnVisible();
        dialogStack.Add(dialog);
    }

    public void PopDialog()
    {
        if (CurrentDialog != null)
        {
            CurrentDialog.OnHidden();
            dialogStack.Remove(CurrentDialog);
        }
    }

    /// <param name="dialog"></param>
    public void RemoveDialog(AbstractDialog dialog)
    {
        dialog.OnHidden();
        dialogStack.Remove(dialog);
    }

    public virtual void Update()
    {
        if (CurrentDialog != null)
        {
            CurrentDialog.Update();
        }
    }

    public virtual void OnGUI()
    {
        // CurrentDialog is read again before each phase, so if a dialog is popped in BeginGUI or
        // OnGUI, the new top dialog receives the remaining calls.
        if (CurrentDialog != null)
        {
            CurrentDialog.BeginGUI();
        }

        if (CurrentDialog != null)
        {
            CurrentDialog.OnGUI();
        }

        if (CurrentDialog != null)
        {
            CurrentDialog.EndGUI();
        }
    }
}
