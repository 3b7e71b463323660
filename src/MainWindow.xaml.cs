/*
 * Main menu window that opens the other windows of the program. One PanelDesk instance is created
 * with this window and reused every time the board button is pressed. The card list, settings and
 * about windows are created anew on each click. Closing this window closes the board and then
 * shuts down the whole application.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace TombolaWPF
{
    /// <summary>
    /// Logica di interazione per MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Public Fields

        public string kiav;
        public bool ConfirmAll = false;

        /// <summary>
        /// Created once along with the main window. Each board click shows this same instance, and
        /// Window_Closing closes it.
        /// </summary>
        public PanelDesk panelDesk = new PanelDesk();

        public int pagate = 0;
        public int nopagate = 0;
        public short conta = 0;

        #endregion Public Fields
        #region public Constructor
        public MainWindow()
        {
            InitializeComponent();   
        }
        #endregion

        #region Event Handler
        private void btTabellone_Click(object sender, RoutedEventArgs e)
        {

            panelDesk.Show();


        }

        #endregion

        /// <summary>
        /// Closing the board here only hides it: Window_Closed ends the program, which closes the
        /// hidden windows too.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            panelDesk.Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Shutdown ends the application even if card, settings or about windows are still
            // open.
            Application.Current.Shutdown();
        }

        private void btCartelle_Click(object sender, RoutedEventArgs e)
        {
            // A new instance on each click, so several card lists can be open at once.
            tbCartelle display = new tbCartelle();
            display.Show();
        }

        private void btSettings_Click(object sender, RoutedEventArgs e)
        {
            PanelSettings panelSettings = new PanelSettings();
            panelSettings.Show();
        }

        private void btAbout_Click(object sender, RoutedEventArgs e)
        {
            AboutBox about = new AboutBox();
            about.Show();
        }
    }
}
