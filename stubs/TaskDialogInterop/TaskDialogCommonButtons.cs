// Stands in for TaskDialogInterop.TaskDialogCommonButtons (see TaskDialog.cs): the buttons the program asks for.
namespace TaskDialogInterop
{
    public enum TaskDialogCommonButtons
    {
        Ok = 1,
    }
}
