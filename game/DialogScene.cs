/// <summary>
/// Singly linked list of Dialog steps in insertion order: AddDialog appends at the tail through
/// lastDialog, and First returns the head, or null while the list is empty.
/// </summary>
public class DialogScene
{
    private Dialog firstDialog;
    private Dialog lastDialog;

    public void AddDialog(Dialog d)
    {
        if (firstDialog == null)
        {
            firstDialog = d;
        }
        else
        {
            lastDialog.Next = d;
        }
        lastDialog = d;
    }

    public Dialog First
    {
        get { return firstDialog; }
    }
}
