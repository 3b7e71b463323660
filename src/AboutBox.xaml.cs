using System.Reflection;
using System.Windows;

namespace TombolaWPF
{
    /// <summary>
    /// Logica di interazione per AboutBox.xaml
    /// </summary>
    public partial class AboutBox : Window
    {
        public AboutBox()
        {
            InitializeComponent();

            // Titolo, versione e copyright come li dichiara AssemblyInfo.cs
            Assembly assembly = Assembly.GetExecutingAssembly();
            lbTitolo.Content = assembly.GetCustomAttribute<AssemblyTitleAttribute>().Title;
            lbVersione.Content = "Versione " + assembly.GetName().Version.ToString();
            lbCopyright.Content = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>().Copyright;
        }

        private void btChiudi_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
