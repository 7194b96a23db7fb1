/*
 * Callbacks the logic invokes on a registered view to redraw, focus, refresh or scroll it.
 */
namespace MOP
{
    public interface IMoViewGui
    {
        void redraw();
        void setFocus();
        void itemsChanged();
        void scrollToTop();
    }
}
