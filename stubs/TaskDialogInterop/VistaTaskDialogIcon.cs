// Stands in for TaskDialogInterop.VistaTaskDialogIcon (see TaskDialog.cs): the icons the program shows.
namespace TaskDialogInterop
{
    public enum VistaTaskDialogIcon
    {
        None = 0,
        Error,
    }
}
