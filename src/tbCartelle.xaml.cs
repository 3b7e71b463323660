using System.Windows;

namespace TombolaWPF
{
    /// <summary>
    /// Logica di interazione per tbCartelle.xaml
    /// </summary>
    public partial class tbCartelle : Window
    {
        public tbCartelle()
        {
            InitializeComponent();
            dgCartelle.ItemsSource = PanelDesk.Tombola1.Tables["tbCartelle"].DefaultView;
        }
    }
}
