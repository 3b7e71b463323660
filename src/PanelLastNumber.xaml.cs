using System.ComponentModel;
using System.Windows;

namespace TombolaWPF
{
    /// <summary>
    /// Logica di interazione per PanelLastNumber.xaml
    /// </summary>
    public partial class PanelLastNumber : Window
    {
        public PanelLastNumber()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The window is hidden, not closed: the board keeps it for the whole session.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
