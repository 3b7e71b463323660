/*
 * Shows a block of report text in a window and lets the user close it or save it as a text file.
 * The file goes in a folder named by the ReportPath app setting, placed beside the running
 * executable and created if it is absent.
 */
using System;
using System.IO;
using System.Configuration;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace TombolaWPF
{
    /// <summary>
    /// Logica di interazione per Report.xaml
    /// </summary>
    public partial class Report : Window
    {
        public Report()
        {
            InitializeComponent();
        }

        public Report(string testo)
        {
            InitializeComponent();
            // InitializeComponent must run first, because tbTesto only exists once the XAML has
            // been loaded.
            tbTesto.Text = testo;
        }

        private void btChiudi_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btSalva_Click(object sender, RoutedEventArgs e)
        {
            // The folder is resolved from the executable's own directory, not the current working
            // directory.
            string pathReports = System.IO.Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName) + "\\" + ConfigurationSettings.AppSettings["ReportPath"].ToString();
            if (!Directory.Exists(pathReports))
            {
                Directory.CreateDirectory(pathReports);
            }
            string nomeFile;
            string estensione;
            // Names have minute resolution, so two saves within the same minute produce the same
            // base name.
            nomeFile = DateTime.Now.ToString("yyyyMMdd_HHmm");
            estensione = ".txt";
            if (File.Exists(System.IO.Path.Combine(pathReports, nomeFile + estensione)))
            {
                // On a clash, the current second is appended to the name; for example, second 7
                // adds the suffix "7".
                nomeFile = nomeFile + DateTime.Now.Second;
            }

            StreamWriter sw = new StreamWriter(System.IO.Path.Combine(pathReports, nomeFile + estensione));
            sw.Write(tbTesto.Text);
            // The separator is written after the text, so it marks the end of the report inside
            // the file.
            sw.WriteLine("--------------------------------------------------------------");
            sw.Close();
            MessageBox.Show("Report salvato sul file " + nomeFile + estensione);
        }
    }
}
