/*
 * Runs the desk of a tombola game. A board of 90 number buttons records each number as drawn or
 * undrawn by its background colour: white for undrawn, misty rose for drawn. The drawn numbers
 * drive per-row hit counters kept in the static Tombola1 data set. Construction and each reset
 * rebuild that data set from a comma-separated cards file and a smorfia file beside the
 * executable. Clicking a number, or the random button, goes through ControllaEstrazione, which
 * either draws it and calls CercaVincite or, after confirmation, undoes it through
 * AnnullaEstrazione. Winning rows flow into unpaid, paid, latest and tombola list boxes, whose
 * counts are mirrored in labels that GeneraReport reads back on reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Data;
using System.Configuration;
using System.IO;
using System.Diagnostics;
namespace TombolaWPF
{
    /// <summary>
    /// Interaction logic for PanelDesk.xaml
    /// </summary>
    /// 
    
    public partial class PanelDesk : Window
    {
       
        public string kiav;
        public double[] tabella = new double[91];
        public double[] cartelle = new double[601];
        public short conta = 0;
        public bool ConfirmAll = false;
        /// <summary>
        /// Backing store for Tombola1. Because it is static, the whole process shares one data set,
        /// and SetUpDataset swaps in a fresh one rather than clearing it.
        /// </summary>
        static DataSet _tombola1 = new DataSet();
        public int pagate;
        public int nopagate;
        public DateTime OraInizio = new DateTime();
        /// <summary>
        /// Public and static, so code outside this window reads the same tables. Any reference
        /// taken before a reset keeps pointing at the previous game's data set.
        /// </summary>
        public static DataSet Tombola1
        {
            get { return _tombola1; }
            set { _tombola1 = value; }
        }
        /// <summary>
        /// Count of numbers currently marked as drawn. It rises on each draw, falls on each
        /// confirmed undo, is zeroed by SetUpButtons and is printed by GeneraReport.
        /// </summary>
        public int NumeriEstratti = 0;
        /// <summary>
        /// Secondary window showing the last drawn number. It is created with the desk, so its
        /// label is updated even while it is hidden, and checkBox1 shows or hides it.
        /// </summary>
        public PanelLastNumber panelWindow = new PanelLastNumber();
        /// <summary>
        /// Static, so every PanelDesk shares this one command, and the constructor adds the Ctrl+C
        /// gesture to its gesture collection.
        /// </summary>
        public static RoutedCommand MyCommand = new RoutedCommand();
        /// <summary>
        /// Order matters here. SetUpButtons needs the controls created by InitializeComponent, and
        /// CaricaTessere then rebuilds Tombola1 so the game starts with every counter at zero.
        /// </summary>
        public PanelDesk()
        {
            InitializeComponent();
            // Setup dei pulsanti e delle liste
            SetUpButtons();
            // Inizializzo le tavole
            CaricaTessere();
            // Setup del tasto di scelta rapida ctrl + c
            MyCommand.InputGestures.Add(new KeyGesture(Key.C, ModifierKeys.Control));
        }
        // SetUp pulsanti con sfondo originale
        void SetUpButtons()
        {
            // White is the marker for an undrawn number. ControllaEstrazione and btRandom_Click
            // compare the background against Brushes.White by reference, so every board button
            // must start with exactly this brush.
            button1.Background = Brushes.White;
            button2.Background = Brushes.White;
            button3.Background = Brushes.White;
            button4.Background = Brushes.White;
            button5.Background = Brushes.White;
            button6.Background = Brushes.White;
            button7.Background = Brushes.White;
            button8.Background = Brushes.White;
            button9.Background = Brushes.White;
            button10.Background = Brushes.White;
            button11.Background = Brushes.White;
            button12.Background = Brushes.White;
            button13.Background = Brushes.White;
            button14.Background = Brushes.White;
            button15.Background = Brushes.White;
            button16.Background = Brushes.White;
            button17.Background = Brushes.White;
            button18.Background = Brushes.White;
            button19.Background = Brushes.White;
            button20.Background = Brushes.White;
            button21.Background = Brushes.White;
            button22.Background = Brushes.White;
            button23.Background = Brushes.White;
            button24.Background = Brushes.White;
            button25.Background = Brushes.White;
            button26.Background = Brushes.White;
            button27.Background = Brushes.White;
            button28.Background = Brushes.White;
            button29.Background = Brushes.White;
            button30.Background = Brushes.White;
            button31.Background = Brushes.White;
            button32.Background = Brushes.White;
            button33.Background = Brushes.White;
            button34.Background = Brushes.White;
            button35.Background = Brushes.White;
            button36.Background = Brushes.White;
            button37.Background = Brushes.White;
            button38.Background = Brushes.White;
            button39.Background = Brushes.White;
            button40.Background = Brushes.White;
            button41.Background = Brushes.White;
            button42.Background = Brushes.White;
            button43.Background = Brushes.White;
            button44.Background = Brushes.White;
            button45.Background = Brushes.White;
            button46.Background = Brushes.White;
            button47.Background = Brushes.White;
            button48.Background = Brushes.White;
            button49.Background = Brushes.White;
            button50.Background = Brushes.White;
            button51.Background = Brushes.White;
            button52.Background = Brushes.White;
            button53.Background = Brushes.White;
            button54.Background = Brushes.White;
            button55.Background = Brushes.White;
            button56.Background = Brushes.White;
            button57.Background = Brushes.White;
            button58.Background = Brushes.White;
            button59.Background = Brushes.White;
            button60.Background = Brushes.White;
            button61.Background = Brushes.White;
            button62.Background = Brushes.White;
            button63.Background = Brushes.White;
            button64.Background = Brushes.White;
            button65.Background = Brushes.White;
            button66.Background = Brushes.White;
            button67.Background = Brushes.White;
            button68.Background = Brushes.White;
            button69.Background = Brushes.White;
            button70.Background = Brushes.White;
            button71.Background = Brushes.White;
            button72.Background = Brushes.White;
            button73.Background = Brushes.White;
            button74.Background = Brushes.White;
            button75.Background = Brushes.White;
            button76.Background = Brushes.White;
            button77.Background = Brushes.White;
            button78.Background = Brushes.White;
            button79.Background = Brushes.White;
            button80.Background = Brushes.White;
            button81.Background = Brushes.White;
            button82.Background = Brushes.White;
            button83.Background = Brushes.White;
            button84.Background = Brushes.White;
            button85.Background = Brushes.White;
            button86.Background = Brushes.White;
            button87.Background = Brushes.White;
            button88.Background = Brushes.White;
            button89.Background = Brushes.White;
            button90.Background = Brushes.White;
            // Clearing the four lists and zeroing their labels empties the prize state shown on
            // screen. The counters in Tombola1 are reset separately, by CaricaTessere.
            listUltime.Items.Clear();
            listPagate.Items.Clear();
            listNonPagate.Items.Clear();
            listTombole.Items.Clear();
            lbNonPagate.Content = "0";
            lbPagate.Content = "0";
            lbUltimeVincite.Content = "0";
            lbTombole.Content = "0";
            lbLastNumber.Content = "0";
            panelWindow.lbLastNumber.Content = "0";
            NumeriEstratti = 0;
            // Start time of the game, used in the report header. The log text is replaced here,
            // not prepended to, so the previous game's entries are dropped.
            OraInizio = DateTime.Now;
            tbLog.Text = "Inizio alle " + OraInizio.ToString();
        }
        /// <summary>
        /// Creates the three empty tables. Columns are added by name only, so each has the default
        /// string type; numbers and counts are stored as text, and every reader converts them with
        /// Convert.ToInt32.
        /// </summary>
        void SetUpDataset()
        {
            DataTable dtCartelle = new DataTable("tbCartelle");
            dtCartelle.Columns.Add("Cartella");
            dtCartelle.Columns.Add("Num1");
            dtCartelle.Columns.Add("Num2");
            dtCartelle.Columns.Add("Num3");
            dtCartelle.Columns.Add("Num4");
            dtCartelle.Columns.Add("Num5");
            // One counter row per cards-file line. Conta holds how many drawn numbers fall in that
            // line. Giocata stays DBNull until CercaVincite first announces the row, then holds
            // the prize value in force at that time.
            DataTable dtContatori = new DataTable("tbConta");
            dtContatori.Columns.Add("Cartella");
            dtContatori.Columns.Add("Conta");
            dtContatori.Columns.Add("Giocata");
            dtContatori.Columns.Add("Pagata");
            // Meaning table for the numbers; ControllaEstrazione looks up row n-1 for number n.
            DataTable dtSmorfia = new DataTable("tbSmorfia");
            dtSmorfia.Columns.Add("Num");
            dtSmorfia.Columns.Add("Desc1");
            dtSmorfia.Columns.Add("Desc2");
            // A new DataSet replaces the old one, so a reset starts from empty tables instead of
            // appending to the previous game.
            Tombola1 = new DataSet();
            Tombola1.Tables.Add(dtCartelle);
            Tombola1.Tables.Add(dtContatori);
            Tombola1.Tables.Add(dtSmorfia);

        }
        /// <summary>
        /// Reads the cards file named by the sourceCardsFile app setting, resolved against the
        /// executable's folder rather than the working directory. If that key is absent, the
        /// indexer returns null and the ToString call throws.
        /// </summary>
        void CaricaTessere()
        {
            //Controlla l'esistenza del file di configurazioine delle tessere
            //se esiste lo carica, altrimenti mostra un messaggio in cui chiede di caricarlo  
            string localPath = System.Configuration.ConfigurationSettings.AppSettings["sourceCardsFile"].ToString();
            string currentDir = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            String path = "";
            Char paramDelimiter = ',';
            //Inizializzazione delle tabelle
            // The tables are set up before the check, so a missing cards file leaves them empty
            // rather than absent or holding the previous game's counts.
            SetUpDataset();
            // When the file is missing, the method returns with all three tables empty, including
            // the smorfia table, which is loaded only after this check. The board can still be
            // clicked, but no row is ever found to win.
            if (!File.Exists(currentDir + "\\" + localPath))
            {
                MessageBox.Show("Il file " + currentDir + "\\" + localPath + " non esiste. Verificare il percorso e riprovare!", "File non trovato", MessageBoxButton.OK);
                return;
            }
            // Il file di configurazione esiste, carica le tessere nel dataset
            path = currentDir + "\\" + localPath;
            // Carico la smorfia napoletana di cui ho bisogno visualizzare traccia della giocata
            CaricaSmorfia();
            // Carico dal file le righe delle cartelle
            StreamReader srWatch = new StreamReader(path);
            // Peek returns -1 only at the end of the stream, so the loop reads every remaining
            // line of the file.
            while (srWatch.Peek() != -1)
            {

                String line = srWatch.ReadLine();
                // Fields are matched to columns by position: the first is the row identifier and
                // the next five are its numbers. A line with more than six fields throws on
                // newRow[i], and a line with fewer leaves the remaining columns unset.
                string[] valori = line.Split(paramDelimiter);
                DataRow newRow = Tombola1.Tables["tbCartelle"].NewRow();
                DataRow drConta = Tombola1.Tables["tbConta"].NewRow();
                for (int i = 0; i < valori.Length; i++)
                {

                    newRow[i] = valori[i];

                }
                // Each card row gets a counter row with Conta 0, added in the same pass, so row i
                // of tbConta describes row i of tbCartelle; the search loops depend on this.
                drConta[0] = valori[0];
                drConta[1] = 0;
                Tombola1.Tables["tbCartelle"].Rows.Add(newRow);
                Tombola1.Tables["tbConta"].Rows.Add(drConta);
            }
            srWatch.Close();

        }
        /// <summary>
        /// Fills tbSmorfia from smorfia.csv next to the executable, one row per line.
        /// ControllaEstrazione reads row numero-1, so line n of the file must describe number n.
        /// </summary>
        void CaricaSmorfia()
        {
            //Controlla l'esistenza del file di smorfia.csv e carica la smorfia napoletana in memoria
            //se esiste lo carica, altrimenti mostra un messaggio di avviso  
            String localPath = "smorfia.csv";
            string currentDir = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            String path = "";
            Char paramDelimiter = ',';
            // A missing file only shows a warning. Draws then carry no meaning text, because that
            // lookup sits inside a catch.
            if (!File.Exists(currentDir + "\\" + localPath))
            {
                MessageBox.Show("Il file " + currentDir + "\\" + localPath + " non esiste. Verificare il percorso e riprovare!", "File non trovato", MessageBoxButton.OK);
                return;
            }
            // Il file della smorfia esiste, carica i significati nel dataset
            path = currentDir + "\\" + localPath;
            // Carico dal file i significati dei numeri
            StreamReader srWatch = new StreamReader(path);
            while (srWatch.Peek() != -1)
            {

                String line = srWatch.ReadLine();
                string[] valori = line.Split(paramDelimiter);
                DataRow newRow = Tombola1.Tables["tbSmorfia"].NewRow();
                // A line with fewer than three comma-separated fields throws here, and nothing in
                // this method catches it. Fields beyond the third are ignored, so a meaning that
                // contains a comma is cut at the comma.
                newRow[0] = valori[0];
                newRow[1] = valori[1];
                newRow[2] = valori[2];
                Tombola1.Tables["tbSmorfia"].Rows.Add(newRow);
            }
            srWatch.Close();

        }
        //---------------------------------------------------------------
        //---------------C A L L B A C K S ------------------------------
        //---------------------------------------------------------------
        // Callback dei pulsanti del riquadro tabellone
        private void btGeneric_Click(object sender, RoutedEventArgs e)
        {
            // Every board button shares this handler, and its CommandParameter carries its number
            // as text, e.g. "37" for button37. A click therefore toggles that number between drawn
            // and undrawn.
            Button btnTemp = (Button)sender;
            int numero = Convert.ToInt32(btnTemp.CommandParameter.ToString());
            ControllaEstrazione(numero);
            
        }
        //---------------------------------------------------------------
        // Callback dei pulsanti del riquadro di controllo
        //---------------------------------------------------------------
        private void checkBox1_Checked(object sender, RoutedEventArgs e)
        {
            // The window is only shown or hidden, never closed here, so its last-number label
            // keeps being updated while it is unchecked.
            panelWindow.Show();
        }
        private void checkBox1_Unchecked(object sender, RoutedEventArgs e)
        {
            panelWindow.Hide();
        }
        private void btAzzera_Click(object sender, RoutedEventArgs e)
        {
            // GeneraReport must run first, because it reads the label counts and OraInizio, which
            // SetUpButtons then zeroes. CaricaTessere afterwards replaces Tombola1, dropping every
            // counter and Giocata mark. Answering No leaves the game untouched.
            if (MessageBox.Show("Sei sicuro di voler azzerare il tabellone?", "Azzera tabellone?", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // Report di fine partita
                GeneraReport();
                // SetUp pulsanti con sfondo originale
                SetUpButtons();
                // Inizializzo le tavole
                CaricaTessere();
            }
        }
        private void btChiudi_Click(object sender, RoutedEventArgs e)
        {
            // Close goes through Window_Closing, which cancels it and only hides the desk, whereas
            // the last-number window is closed for real.
            this.Close();
            panelWindow.Close();
        }
        //---------------------------------------------------------------
        // Callback di chiusura finestra 
        //---------------------------------------------------------------
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The board is hidden, not closed, so Tabellone shows it again with its game.
            e.Cancel = true;
            Hide();
            // The last-number window is hidden together with the desk so it does not stay on
            // screen alone.
            panelWindow.Hide();
           
        }
        //---------------------------------------------------------------
        // Callback del pulsante del contatore
        //---------------------------------------------------------------
        private void btContatore_Click(object sender, RoutedEventArgs e)
        {
            // Each click opens a new, independent counter window; no window is tracked or reused.
            tbContatore newWindow = new tbContatore();
            newWindow.Show();
        }
        //---------------------------------------------------------------
        // Callback del pulsante di estrazione random
        //---------------------------------------------------------------
        private void btRandom_Click(object sender, RoutedEventArgs e)
        {
            Random rnd = new Random();
            // Next(1, 91) excludes its upper bound, giving 1 to 90 inclusive, which matches
            // button1 through button90.
            int numero = rnd.Next(1, 91);
            // Ricerco il pulsante del numero
            Button btnTemp = Utility.FindChild<Button>(this, "button" + numero);
            // An already drawn number is ignored rather than redrawn, so that click does nothing.
            // This also means the random button can never trigger an undo.
            if (btnTemp.Background == Brushes.White)
            {
                ControllaEstrazione(numero);
            }
        }
        //---------------------------------------------------------------
        // Callback della selezione della giocata
        //---------------------------------------------------------------
        private void rbGiocata_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // New entries go before the old text, so the log reads newest first. Any exception
                // here is swallowed, so a log failure never blocks selecting a prize.
                tbLog.Text = "Selezione giocata: " + ((RadioButton)sender).Content + "\r" + tbLog.Text;
            }
            catch { }
        }
        
        private void btCercaTessera_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (MessageBox.Show("Vuoi visualizzare la tessera ?", "Visualizza tessera", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // Opens the card viewer with no card preselected; the list handlers below pass
                    // a card identifier instead.
                    GameCard newWindow = new GameCard();
                    newWindow.Show();
                }
            }
            catch (Exception ex)
            {
                tbLog.Text = "ERRORE: " + ex.Message + "\r" + tbLog.Text;
            }
        }
        private void listUltime_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            string tempText = string.Empty;
            try
            {
                // The first three characters of an entry are the card identifier, e.g. an entry
                // "0072" gives "007". With no selection, SelectedItem is null, and the resulting
                // exception is only written to the log.
                tempText = ((ListBox)sender).SelectedItem.ToString().Substring(0, 3);
                GameCard newWindow = new GameCard(tempText);
                newWindow.Show();
            }
            catch (Exception ex)
            {
                tbLog.Text = "ERRORE: " + ex.Message + "\r" + tbLog.Text;
            }
        }

        private void listNonPagate_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            string tempText = string.Empty;
            try
            {
                // Same card lookup as in listUltime_MouseRightButtonUp, here for entries in the
                // unpaid list.
                tempText = ((ListBox)sender).SelectedItem.ToString().Substring(0, 3);
                GameCard newWindow = new GameCard(tempText);
                newWindow.Show();
            }
            catch (Exception ex)
            {
                tbLog.Text = "ERRORE: " + ex.Message + "\r" + tbLog.Text;
            }
        }

        private void listPagate_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            string tempText = string.Empty;
            try
            {
                // Same card lookup as in listUltime_MouseRightButtonUp, here for entries in the
                // paid list.
                tempText = ((ListBox)sender).SelectedItem.ToString().Substring(0, 3);
                GameCard newWindow = new GameCard(tempText);
                newWindow.Show();
            }
            catch (Exception ex)
            {
                tbLog.Text = "ERRORE: " + ex.Message + "\r" + tbLog.Text;
            }
        }

        private void listTombole_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            string tempText = string.Empty;
            try
            {
                // Same card lookup as in listUltime_MouseRightButtonUp, here for entries in the
                // tombola list.
                tempText = ((ListBox)sender).SelectedItem.ToString().Substring(0, 3);
                GameCard newWindow = new GameCard(tempText);
                newWindow.Show();
            }
            catch (Exception ex)
            {
                tbLog.Text = "ERRORE: " + ex.Message + "\r" + tbLog.Text;
            }
        }

        private void listUltime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
            // Mirrors each selected latest winner into the unpaid list's selection, so
            // btAddPagata_Click can pay this draw's winners in one step. Selections are only added
            // to listNonPagate here, never removed from it.
            foreach (string line in listUltime.SelectedItems)
            {
                listNonPagate.SelectedItems.Add(line);
               
            }
           
        }

        private void btAddPagata_Click(object sender, RoutedEventArgs e)
        {
            List<string> tempSelected = new List<string>();
            // The selection is copied first because moving items between lists changes
            // SelectedItems, and enumerating it while it changes would throw.
            foreach (string line in listNonPagate.SelectedItems)
            {
                tempSelected.Add(line);
            }
            foreach (string cartella in tempSelected)
            {
                listPagate.Items.Add(cartella);
                // IndexOf finds the first equal string. CercaVincite never adds the same row twice
                // or to both lists, so that match is the selected item.
                listNonPagate.Items.RemoveAt(listNonPagate.Items.IndexOf(cartella));
            }
            // Clearing the selection and refreshing both labels keeps the counts that GeneraReport
            // reads in step with the lists.
            listNonPagate.SelectedIndex = -1;
            lbPagate.Content = listPagate.Items.Count;
            lbNonPagate.Content = listNonPagate.Items.Count;
        }

        private void btRemPagata_Click(object sender, RoutedEventArgs e)
        {
            // Reverse of btAddPagata_Click: moves the selected paid rows back to the unpaid list,
            // copying the selection first for the same reason.
            List<string> tempSelected = new List<string>();
            foreach (string line in listPagate.SelectedItems)
            {
                tempSelected.Add(line);
            }
            foreach (string cartella in tempSelected)
            {
                listNonPagate.Items.Add(cartella);
                listPagate.Items.RemoveAt(listPagate.Items.IndexOf(cartella));
            }
            listPagate.SelectedIndex = -1;
            lbPagate.Content = listPagate.Items.Count;
            lbNonPagate.Content = listNonPagate.Items.Count;
        }
        //---------------------------------------------------------------
        //---------------------------------------------------------------
        //---------------F U N C T I O N S ----------------
        //---------------------------------------------------------------
        private void ControllaEstrazione(int numero)
        {
            // Ricerco il pulsante del numero
            Button btnTemp = Utility.FindChild<Button>(this, "button" + numero);
            // Cerca se ricorrono terni, quaterne o cinquine
            int giocata = 3;
            // The prize value comes from the first checked radio button's CommandParameter, or
            // from radioButton5's if none is checked, so the initial 3 is always overwritten. A
            // value below 90 is the number of hits a row needs; 90 or more selects the full-card
            // search in CercaVincite.
            if (radioButton1.IsChecked == true)
                giocata = Convert.ToInt32(radioButton1.CommandParameter.ToString());
            else if (radioButton2.IsChecked == true)
                giocata = Convert.ToInt32(radioButton2.CommandParameter.ToString());
            else if (radioButton3.IsChecked == true)
                giocata = Convert.ToInt32(radioButton3.CommandParameter.ToString());
            else if (radioButton4.IsChecked == true)
                giocata = Convert.ToInt32(radioButton4.CommandParameter.ToString());
            else
                giocata = Convert.ToInt32(radioButton5.CommandParameter.ToString());

           

            string extra;
            // A white background means the number is undrawn, so this click draws it. Any other
            // brush means it is already drawn, and the click becomes a request to undo it.
            if (btnTemp.Background == Brushes.White)
            {
                NumeriEstratti += 1;
                // ricerco il significato del numero
                extra = string.Empty;
                try
                {
                    // The meaning is column Desc2 of row numero-1 in tbSmorfia, uppercased. A
                    // missing SmorfiaEnable key or a short smorfia table throws, and the exception
                    // is swallowed, leaving the log entry without meaning text.
                    if (ConfigurationSettings.AppSettings["SmorfiaEnable"].ToString() == "1")
                        extra = String.Format(" ({0})", Tombola1.Tables["tbSmorfia"].Rows[numero - 1][2].ToString().ToUpper());
                }
                catch { }
                tbLog.Text = "Estrazione numero " + numero + extra + "\r" + tbLog.Text;
                // Cambio colore al pulsnante
                btnTemp.Background = Brushes.MistyRose;
                // Aggiorno l'ultimo numero estratto anche nella finestra del numero
                lbLastNumber.Content = numero.ToString();
                // The last-number window is updated even while hidden, so it is current whenever
                // it is shown again.
                panelWindow.lbLastNumber.Content = numero.ToString();
                // Cerca le vincite
                CercaVincite(giocata, numero);
            }
            else
            {
                // Logged before the confirmation question, so the entry stays even if the user
                // answers No.
                tbLog.Text = "Annullamento numero " + numero + "\r" + tbLog.Text;
                if (MessageBox.Show("Sei sicuro di voler annullare l'estrazione del numero ?", "Annulla estrazione?", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // The undo uses the prize selected now, not the one in force when the number
                    // was drawn. That prize decides which rows AnnullaEstrazione removes from the
                    // prize lists.
                    NumeriEstratti -= 1;
                    //Ripristino il colore originale
                    btnTemp.Background = Brushes.White;
                    // Annullo l'estrazione
                    AnnullaEstrazione(giocata, numero);
                }
            }
        }
        /// <summary>
        /// Adds the drawn number to each matching row's counter, then scans the counters for new
        /// winners under the chosen prize. It fills the lists and announces new winners in a
        /// message box and the log. It relies on tbCartelle and tbConta sharing row indexes, with
        /// each card taking three consecutive rows starting at index 0.
        /// </summary>
        void CercaVincite(int giocata, int numero)
        {
            string extra = string.Empty;
            //Smisto le varie vincite
            listUltime.Items.Clear();
            // listUltime was just emptied, so it will hold only the rows first announced on this
            // draw. Clearing the unpaid selection lets those new winners be selected afresh.
            listNonPagate.UnselectAll();
            listNonPagate.SelectionMode = SelectionMode.Extended;
            listPagate.SelectionMode = SelectionMode.Extended;
            listUltime.SelectionMode = SelectionMode.Extended;
            // trovo il numero nelle cartelle 
            for (int i = 0; i < Tombola1.Tables["tbCartelle"].Rows.Count; i++)
            {
                for (int j = 1; j <= 5; j++)
                {
                    // Columns 1 to 5 are Num1 to Num5; column 0, the row identifier, is skipped.
                    int num_tavola = Convert.ToInt32(Tombola1.Tables["tbCartelle"].Rows[i][j]);
                    if (num_tavola == numero)
                    {
                        Tombola1.Tables["tbConta"].Rows[i]["Conta"] = Convert.ToInt32(Tombola1.Tables["tbConta"].Rows[i]["Conta"]) + 1;
                        // Setting j to 6 ends the inner loop. The jump moves i to the card's last
                        // row, so the loop's i++ lands on the next card's first row: i = 4 gives 4
                        // + 3 - 1 - 1 = 5, then 6. A number is therefore counted in at most one
                        // row per card.
                        j = 6;
                        // Salto alla cartella successiva (3 righe per cartella)
                        i = i + 3 - (i % 3) - 1;
                    }
                }
            }
            // per ogni cartella controlliamo il valore di estrazione prefissato
            // cerchiamo innanzitutto i numeri
            int j2 = 0;
            // Controllo se la giocata è diversa dalla tombola
            if (giocata < 90)
            {
                // Prize below 90: every row whose counter has reached the threshold is a winner,
                // e.g. with prize 3, rows at Conta 3 and Conta 4 both qualify.
                for (; j2 < Tombola1.Tables["tbCartelle"].Rows.Count; j2++)
                {
                    int numero_contato = Convert.ToInt32(Tombola1.Tables["tbConta"].Rows[j2]["Conta"]);
                    if (numero_contato >= giocata)
                    {
                        // Il numero corrente é vincente aggiungiamolo alla lista
                        string cartellaVincente = Tombola1.Tables["tbConta"].Rows[j2]["Cartella"].ToString();
                        // C'é la possibilità che la cartella, se tirata più volte, 
                        // venga aggiunta in più a non pagata, questo controllo evita il problema
                        if (!listNonPagate.Items.Contains(cartellaVincente) &&
                            !listPagate.Items.Contains(cartellaVincente))
                            listNonPagate.Items.Add(cartellaVincente);

                        // Only a row with no Giocata yet is announced. Once the value is set, the
                        // row is not listed in listUltime again, even if the prize selection later
                        // changes, until AnnullaEstrazione clears it.
                        if (Tombola1.Tables["tbConta"].Rows[j2]["Giocata"] == System.DBNull.Value)
                        {
                            listUltime.Items.Add(cartellaVincente);
                            listUltime.SelectedItems.Add(cartellaVincente);
                            // Scrivo la giocata che ha determinato la vincita, al fine di poterla cancellare su eventuali
                            // annullamenti della giocata a monte
                            Tombola1.Tables["tbConta"].Rows[j2]["Giocata"] = giocata;
                            // Builds one line per winner from its identifier: the first three
                            // characters name the card and the fourth the row, e.g. "0072" becomes
                            // "007 riga 2".
                            extra = extra + "\r\t" + cartellaVincente.Substring(0, 3) + " riga " + cartellaVincente.Substring(3, 1);
                        }
                    }
                }
            }
            // Non è opportuno settare la giocata sulle vincite, quindi
            // controllo di conseguenza
            else
            {
                //  Numero di numeri consecutivi per le quine -> reset a 0 ogni riga vinta
                int numConsecutivi = 0;
                // Tombola: numConsecutivi counts full rows (Conta 5) within the current card and
                // reaches 3 only when all three rows of a card are full. A row that is not full
                // resets the count and jumps j2 to the card's last row, e.g. j2 = 7 becomes 8 and
                // then 9.
                for (; j2 < Tombola1.Tables["tbConta"].Rows.Count; j2++)
                {
                    int numero_contato = Convert.ToInt32(Tombola1.Tables["tbConta"].Rows[j2]["Conta"]);
                    if (numero_contato == 5)
                    {
                        // The giocata parameter is reused from here on to hold the row's stored
                        // prize, with DBNull read as 0.
                        numConsecutivi++;
                        // Pagate dalla tombola in poi
                        if (Tombola1.Tables["tbConta"].Rows[j2]["Giocata"] == System.DBNull.Value)
                            giocata = 0;
                        else
                            giocata = Convert.ToInt32(Tombola1.Tables["tbConta"].Rows[j2]["Giocata"]);

                        // The card's third row stands for the whole card: its identifier is listed
                        // and its Giocata checked. Values below 90, including one left by an
                        // earlier smaller prize, still let the tombola be announced once.
                        if (numConsecutivi == 3)
                        {
                            if (giocata < 90)
                            {
                                // Tombola winners go to listUltime and listTombole but are not
                                // added to the unpaid list.
                                listUltime.Items.Add(Tombola1.Tables["tbConta"].Rows[j2]["Cartella"].ToString());
                                listTombole.Items.Add(Tombola1.Tables["tbConta"].Rows[j2]["Cartella"].ToString());
                                // The prize, 90, marks the card as announced, so later draws
                                // do not announce it again.
                                Tombola1.Tables["tbConta"].Rows[j2]["Giocata"] = 90;
                                extra = extra + "\r\t" + Tombola1.Tables["tbConta"].Rows[j2]["Cartella"].ToString().Substring(0, 3) + " riga " + Tombola1.Tables["tbConta"].Rows[j2]["Cartella"].ToString().Substring(3, 1);
                            }
                            numConsecutivi = 0;
                        }
                    }
                    else
                    {
                        numConsecutivi = 0;
                        j2 = j2 + 3 - (j2 % 3) - 1;
                    }

                }
            }
            // extra is non-empty only when at least one row was newly announced, so a draw with no
            // new winners shows no message box.
            if (!string.IsNullOrEmpty(extra))
            {
                extra = "Cartelle Vincenti: " + extra;
                MessageBox.Show(extra);
                tbLog.Text = extra + "\r" + tbLog.Text;
            }

            // Counts are written as ints, and GeneraReport later parses them back from these
            // labels.
            lbUltimeVincite.Content = listUltime.Items.Count;
            lbPagate.Content = listPagate.Items.Count;
            lbNonPagate.Content = listNonPagate.Items.Count;
            lbTombole.Content = listTombole.Items.Count;   
            

        }
        /// <summary>
        /// Reverses CercaVincite's counting for an undone number. Each row containing it has its
        /// counter lowered by one and its Giocata cleared. A row whose count before the undo
        /// equalled the prize is also removed from the unpaid and paid lists. The jump to the next
        /// card works as in CercaVincite.
        /// </summary>
        void AnnullaEstrazione(int giocata, int numero)
        {
            string extra = string.Empty;
            // trovo il numero nelle cartelle 
            for (int i = 0; i < Tombola1.Tables["tbCartelle"].Rows.Count; i++)
            {
                for (int j = 1; j <= 5; j++)
                {
                    int num_tavola = Convert.ToInt32(Tombola1.Tables["tbCartelle"].Rows[i][j]);
                    // The count is read before the decrement. With prize 3, a row at 3 drops out
                    // of the lists, while a row at 4 stays in them with Giocata cleared, so the
                    // next draw lists it in listUltime again. With a prize of 90, no count can
                    // match, so no row is removed.
                    int num_contato = Convert.ToInt32(Tombola1.Tables["tbConta"].Rows[i]["Conta"]);
                    if (num_tavola == numero)
                    {
                        // elimino dalla lista di cartelle vincenti se era
                        // proprio la giocata che mi aveva fatto vincere la cartella
                        if (num_contato == giocata)
                        {
                            // listTombole and its label are not touched here, so a tombola stays
                            // listed after an undo.
                            listNonPagate.Items.Remove(Tombola1.Tables["tbConta"].Rows[i]["Cartella"]);
                            listPagate.Items.Remove(Tombola1.Tables["tbConta"].Rows[i]["Cartella"]);
                            extra = extra + Tombola1.Tables["tbConta"].Rows[i]["Cartella"] + ", ";
                        }
                        // Resetto il campo giocata
                        Tombola1.Tables["tbConta"].Rows[i]["Giocata"] = System.DBNull.Value;
                        // Riduco il valore di estrazione
                        Tombola1.Tables["tbConta"].Rows[i]["Conta"] = Convert.ToInt32(Tombola1.Tables["tbConta"].Rows[i]["Conta"]) - 1;
                        j = 6;
                        // Salto alla cartella successiva (3 righe per cartella)
                        i = i + 3 - (i % 3) - 1;
                    }
                }
            }
            // Drops the trailing ", " after the last identifier; when no card was removed, extra
            // stays empty.
            if (extra.Length > 1)
                extra = extra.Substring(0, extra.Length - 2);
            tbLog.Text = "Numero Annullato" + "\r\tCartelle annullate: " + extra + "\r" + tbLog.Text;
            lbPagate.Content = listPagate.Items.Count;
            lbNonPagate.Content = listNonPagate.Items.Count;
        }
        /// <summary>
        /// Builds the end-of-game summary from the board labels and OraInizio and shows it in a
        /// Report window, so it must run before SetUpButtons resets them. Labels are parsed with
        /// Convert.ToInt32. In this window they are set only to "0" or an item count, and an empty
        /// label is reported as n.p. and counted as 0.
        /// </summary>
        private void GeneraReport()
        {
            string report;
            string numEstratti = NumeriEstratti.ToString();
            string nonPagate = "n.p.";
            string pagate = "n.p.";
            string tombole = "n.p.";
            int totCartelle;
            int valNP = 0;
            int valP = 0;
            if(!string.IsNullOrEmpty(lbNonPagate.Content.ToString()))
            {
                nonPagate = lbNonPagate.Content.ToString();
                valNP = Convert.ToInt32(nonPagate);
            }
            if(!string.IsNullOrEmpty(lbPagate.Content.ToString()))
            {
                pagate = lbPagate.Content.ToString();
                valP = Convert.ToInt32(pagate);
            }
            if(!string.IsNullOrEmpty(lbTombole.Content.ToString()))
            {
                tombole = lbTombole.Content.ToString();
            }
            
            // Drawn cards are paid plus unpaid rows; tombola winners are listed separately and not
            // added in, e.g. 4 paid and 3 unpaid give 7.
            totCartelle = valP + valNP;

            report = "RIEPILOGO STATISTICHE DELLA PARTITA:\r";
            report += "--------------------------------------------------------------\r";
            report += "Data: \t" +  OraInizio.ToShortDateString() + "\r";
            report += "Ora inizio:" + OraInizio.ToShortTimeString() + "\r";
            report += "Ora fine: \t" + DateTime.Now.ToShortTimeString() + "\r";
            report += "--------------------------------------------------------------\r";
            report += "Totale Numeri estratti: \t\t" + numEstratti + "\r";
            report += "Totale Cartelle Estratte: \t\t" + totCartelle.ToString() +"\r";
            report += "Totale Cartelle non pagate: \t" + nonPagate + "\r";
            report += "Totale Cartelle pagate: \t\t" + pagate + "\r";
            report += "Totale Tombole: \t\t" + tombole + "\r";
            Report newWindow = new Report(report);
            newWindow.Show();
        }
    }
}
