using System.Windows;

namespace TombolaWPF
{
    /// <summary>
    /// Logica di interazione per tbContatore.xaml
    /// </summary>
    public partial class tbContatore : Window
    {
        public tbContatore()
        {
            InitializeComponent();
            dgContatore.ItemsSource = PanelDesk.Tombola1.Tables["tbConta"].DefaultView;
        }
    }
}
