/*
 * Builds the options window in code on the first request and reuses it after that. One lazily
 * created instance holds one data model and at most one open window, so later calls only switch
 * the page and bring the window forward. The page list is bound two-way to CurrentPage, and its
 * selection changes redraw the header and rebuild the setting rows through showSettings. Closing
 * the window clears the reference, so the next call builds a new one. Of the kernel hooks, only
 * uninitializeComponent acts: it closes an open window.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using IxroVex;
using ManagedInterfaces;

namespace Options
{
    /// <summary>
    /// The options dialog: one window over OptionsDataModel listing the option pages, the chosen
    /// one highlighted with its name as header and its settings below, each saved when its box
    /// loses the focus (a value the store refuses marks the box). One dialog at a time.
    /// </summary>
    public class OptionsTormeraComponent : ITormeraComponent
    {
        private static OptionsTormeraComponent instance;
        private Window dialog;
        private readonly OptionsDataModel dataModel = new OptionsDataModel();

        public static OptionsTormeraComponent Instance()
        {
            // Created on the first call; later calls get the same component, so its data model and
            // window are shared.
            if (instance == null)
                instance = new OptionsTormeraComponent();
            return instance;
        }

        private OptionsTormeraComponent()
        {
            // Every EOptionsPages value is listed in declaration order. OptionsSetting.ForPage
            // looks each page's key pattern up directly, so a page without a pattern there throws
            // when it is chosen.
            dataModel.VisiblePages = System.Enum.GetValues(typeof(EOptionsPages)).Cast<EOptionsPages>().ToList();
        }

        /// <summary>
        /// Opens the dialog on the page (or turns an open one to it); modal waits until it closes.
        /// </summary>
        public void createAndShowNewDialog(EOptionsPages page, bool modal)
        {
            // Set before the open-window check so that a call for another page also turns an
            // already open dialog to that page.
            dataModel.CurrentPage = page;
            dataModel.CurrentPageHeader = page.ToString();
            if (dialog != null)
            {
                dialog.Activate();
                return;
            }

            StackPanel settings = new StackPanel() { Margin = new Thickness(12, 0, 12, 12) };
            ListBox pages = new ListBox() { ItemsSource = dataModel.VisiblePages, MinWidth = 160 };
            pages.SetBinding(ListBox.SelectedItemProperty, new Binding("CurrentPage") { Mode = BindingMode.TwoWay });
            pages.SelectionChanged += (s, e) =>
            {
                // Reads CurrentPage, which the two-way binding has already set to the newly
                // selected page.
                dataModel.CurrentPageHeader = dataModel.CurrentPage.ToString();
                showSettings(settings);
            };
            // Fills the rows for the starting page at once.
            showSettings(settings);
            TextBlock header = new TextBlock() { FontSize = 16, Margin = new Thickness(12) };
            header.SetBinding(TextBlock.TextProperty, "CurrentPageHeader");
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(pages, Dock.Left);
            DockPanel.SetDock(header, Dock.Top);
            panel.Children.Add(pages);
            panel.Children.Add(header);
            // The last child of a DockPanel fills the space the docked list and header leave, so
            // the settings take the rest of the window.
            panel.Children.Add(new ScrollViewer() { Content = settings });

            // The list and header inherit this DataContext for their bindings. The main window is
            // the owner only while an Application is running.
            dialog = new Window() { Title = "Options", Width = 760, Height = 480, Content = panel, DataContext = dataModel,
                                    Owner = Application.Current != null ? Application.Current.MainWindow : null };
            // A closed Window cannot be shown again, so the field is cleared and the next call
            // builds a new dialog.
            dialog.Closed += (s, e) => dialog = null;
            if (modal)
                dialog.ShowDialog();
            else
                dialog.Show();
        }

        /// <summary>
        /// One row per setting of the current page: its name and a box bound to its value.
        /// </summary>
        private void showSettings(StackPanel settings)
        {
            // Old rows and their bindings are dropped before the current page's rows are added.
            settings.Children.Clear();
            foreach (OptionsSetting setting in OptionsSetting.ForPage(dataModel.CurrentPage))
            {
                TextBox value = new TextBox() { Width = 260, DataContext = setting };
                // TextBox.Text writes back on lost focus. If the store throws for a value (e.g.
                // "abc" for a number key), the exception becomes a validation error and the stored
                // value stays.
                value.SetBinding(TextBox.TextProperty, new Binding("Value") { ValidatesOnExceptions = true, NotifyOnValidationError = true });
                // Shows the error message as the tooltip while the error stands and removes it
                // once the error clears.
                Validation.AddErrorHandler(value, (s, e) => value.ToolTip = e.Action == ValidationErrorEventAction.Added ? e.Error.ErrorContent : null);
                DockPanel row = new DockPanel() { Margin = new Thickness(0, 2, 0, 2) };
                DockPanel.SetDock(value, Dock.Right);
                row.Children.Add(value);
                row.Children.Add(new TextBlock() { Text = setting.Name, VerticalAlignment = VerticalAlignment.Center });
                settings.Children.Add(row);
            }
        }

        void ITormeraComponent.initializeComponent(ITormeraSettings tormeraSettings)
        {
        }

        void ITormeraComponent.getInterfaces(InterfacesCollector collector)
        {
        }

        bool ITormeraComponent.initializeBussinessLogic(ITormeraInterfaces tormeraInterfaces, bool appWasStartedByICE)
        {
            return true;
        }

        void ITormeraComponent.onNotificationFromKernel(ETormeraNotifications notification)
        {
        }

        void ITormeraComponent.uninitializeComponent()
        {
            // Closing here also runs the Closed handler, which clears the field.
            if (dialog != null)
                dialog.Close();
        }

        IComponentThreadSafeOperations ITormeraComponent.getComponentThreadSafeOperations()
        {
            return null;
        }
    }
}
