/*
 * Settings window for the card source file, the report path and the Smorfia flag, all kept in
 * appSettings. The constructor copies the three values into the controls. Save writes them back
 * through AppSettings.Set and closes, while Undo closes without writing.
 */
using System.Windows;
using System.Windows.Controls;

namespace TombolaWPF
{
    /// <summary>
    /// Logica di interazione per PanelSettings.xaml
    /// </summary>
    public partial class PanelSettings : Window
    {
        public PanelSettings()
        {
            InitializeComponent();

            tbFileSourceCards.Text = System.Configuration.ConfigurationSettings.AppSettings["sourceCardsFile"].ToString();
            tbPathReports.Text = System.Configuration.ConfigurationSettings.AppSettings["ReportPath"].ToString();

            // Only the exact string "1" checks the box; any other value leaves it as the XAML sets
            // it.
            if (System.Configuration.ConfigurationSettings.AppSettings["SmorfiaEnable"] == "1")
            {

                cbSmorfia.IsChecked = true;
            }

        }

        private void btSalva_Click(object sender, RoutedEventArgs e)
        {
            //Salva le modifiche
            System.Configuration.ConfigurationSettings.AppSettings.Set("sourceCardsFile", tbFileSourceCards.Text);
            System.Configuration.ConfigurationSettings.AppSettings.Set("ReportPath", tbPathReports.Text);


            // IsChecked is a nullable bool, so comparing with true stores 0 for both unchecked and
            // indeterminate.
            int Smorfia = 0;
            if (cbSmorfia.IsChecked == true)
            {
                Smorfia = 1;
            }

            System.Configuration.ConfigurationSettings.AppSettings.Set("SmorfiaEnable", Smorfia.ToString());

            Close();
        }

        private void btUndo_Click(object sender, RoutedEventArgs e)
        {
            // Closes without calling Set, so the edited values are discarded.
            Close();
        }
    }
}
