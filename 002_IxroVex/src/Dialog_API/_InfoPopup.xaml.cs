using System.Windows.Controls.Primitives;

namespace Dialog_API
{
    /// <summary>
    /// Interaction logic for InfoPopup.xaml
    /// </summary>
    public partial class InfoPopup : Popup
    {
        /// <summary>
        /// Popup whose content is the single text block tbFurtherInfo declared in the markup.
        /// </summary>
        public InfoPopup()
        {
            InitializeComponent();
        }
    }
}
