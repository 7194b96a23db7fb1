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
    /// one highlighted with its name as header. One dialog at a time.
    /// </summary>
    public class OptionsTormeraComponent : ITormeraComponent
    {
        private static OptionsTormeraComponent instance;
        private Window dialog;
        private readonly OptionsDataModel dataModel = new OptionsDataModel();

        public static OptionsTormeraComponent Instance()
        {
            if (instance == null)
                instance = new OptionsTormeraComponent();
            return instance;
        }

        private OptionsTormeraComponent()
        {
            dataModel.VisiblePages = System.Enum.GetValues(typeof(EOptionsPages)).Cast<EOptionsPages>().ToList();
        }

        /// <summary>
        /// Opens the dialog on the page (or turns an open one to it); modal waits until it closes.
        /// </summary>
        public void createAndShowNewDialog(EOptionsPages page, bool modal)
        {
            dataModel.CurrentPage = page;
            dataModel.CurrentPageHeader = page.ToString();
            if (dialog != null)
            {
                dialog.Activate();
                return;
            }

            ListBox pages = new ListBox() { ItemsSource = dataModel.VisiblePages, MinWidth = 160 };
            pages.SetBinding(ListBox.SelectedItemProperty, new Binding("CurrentPage") { Mode = BindingMode.TwoWay });
            pages.SelectionChanged += (s, e) => dataModel.CurrentPageHeader = dataModel.CurrentPage.ToString();
            TextBlock header = new TextBlock() { FontSize = 16, Margin = new Thickness(12) };
            header.SetBinding(TextBlock.TextProperty, "CurrentPageHeader");
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(pages, Dock.Left);
            panel.Children.Add(pages);
            panel.Children.Add(header);

            dialog = new Window() { Title = "Options", Width = 560, Height = 400, Content = panel, DataContext = dataModel,
                                    Owner = Application.Current != null ? Application.Current.MainWindow : null };
            dialog.Closed += (s, e) => dialog = null;
            if (modal)
                dialog.ShowDialog();
            else
                dialog.Show();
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
            if (dialog != null)
                dialog.Close();
        }

        IComponentThreadSafeOperations ITormeraComponent.getComponentThreadSafeOperations()
        {
            return null;
        }
    }
}
