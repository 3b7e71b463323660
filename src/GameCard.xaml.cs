/*
 * Shows one tombola card in a window. A typed or passed-in code is matched as a prefix against the
 * Cartella column of the tbCartelle table in PanelDesk.Tombola1, and the numbers from the matching
 * rows are laid out on a grid of labels with three rows (A, B, C) and nine columns. PulisciScheda
 * blanks the grid when the window opens and again before each successful search is drawn. A search
 * starts from the search button, from typing a three-character code, or from the constructor that
 * takes a code.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace TombolaWPF
{
    /// <summary>
    /// Logica di interazione per GameCard.xaml
    /// </summary>
    public partial class GameCard : Window
    {
        public GameCard()
        {
            // InitializeComponent must run first, because it creates the labels that PulisciScheda
            // writes to.
            InitializeComponent();

            // Starts with an empty grid, so labels that have design-time content show nothing
            // until a card is loaded.
            PulisciScheda();

        }

        /// <summary>
        /// Opens the window already showing the card whose code begins with cartella.
        /// </summary>
        public GameCard(string cartella)
        {
            InitializeComponent();

            PulisciScheda();

            // If nothing matches, a message box appears and the window stays open with a blank
            // grid.
            LoadCartella(cartella);

        }

        private void btCerca_Click(object sender, RoutedEventArgs e)
        {
            // Searches with whatever is in the box, so a code shorter than three characters can
            // also be looked up here.
            LoadCartella(tbCartella.Text);

           
        }

        private void btChiudi_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Searches automatically once the box holds exactly three characters. Typing a fourth
        /// character does not search again, and deleting back to three does.
        /// </summary>
        private void tbCartella_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (tbCartella.Text.Length == 3)
            {
                LoadCartella(tbCartella.Text); 
            }

        }

        /// <summary>
        /// Empties the card-number header and all 27 number labels, rows A, B and C by columns 1 to
        /// 9.
        /// </summary>
        void PulisciScheda()
        {
            lbCartella.Content = string.Empty;

            lbA1.Content = string.Empty;
            lbA2.Content = string.Empty;
            lbA3.Content = string.Empty;
            lbA4.Content = string.Empty;
            lbA5.Content = string.Empty;
            lbA6.Content = string.Empty;
            lbA7.Content = string.Empty;
            lbA8.Content = string.Empty;
            lbA9.Content = string.Empty;

            lbB1.Content = string.Empty;
            lbB2.Content = string.Empty;
            lbB3.Content = string.Empty;
            lbB4.Content = string.Empty;
            lbB5.Content = string.Empty;
            lbB6.Content = string.Empty;
            lbB7.Content = string.Empty;
            lbB8.Content = string.Empty;
            lbB9.Content = string.Empty;

            lbC1.Content = string.Empty;
            lbC2.Content = string.Empty;
            lbC3.Content = string.Empty;
            lbC4.Content = string.Empty;
            lbC5.Content = string.Empty;
            lbC6.Content = string.Empty;
            lbC7.Content = string.Empty;
            lbC8.Content = string.Empty;
            lbC9.Content = string.Empty;


        }

        /// <summary>
        /// Builds the text of a LIKE pattern for DataTable.Select. Each of *, %, [ and ] is wrapped
        /// in brackets so it matches itself instead of acting as a wildcard, and each single quote
        /// is doubled so it cannot end the quoted literal early. For example, 1%'2 becomes 1[%]''2.
        /// </summary>
        static string EscapeLike(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']')
                {
                    // For example, a '*' is appended as "[*]".
                    sb.Append('[').Append(c).Append(']');
                }
                else if (c == '\'')
                {
                    // Doubles the quote, because the result is placed inside '...' in the filter
                    // expression.
                    sb.Append("''");
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Fills the grid from the rows whose Cartella value starts with cartella. The first
        /// matching row gives the header, and the first three matching rows become card rows A, B
        /// and C. Columns 1 to 5 of each row give five numbers, and each number goes to the column
        /// for its tens band.
        /// </summary>
        void LoadCartella(string cartella)
        {
            // row stays 0 for the header lookup before the loop reuses it as the card-row index.
            int row = 0;
            int col = 1;
            int num = 0;




            // A null or empty code is rejected before querying, because an empty prefix would
            // match every row.
            if(string.IsNullOrEmpty(cartella))
            {
                MessageBox.Show("Verificare il codice inserito e riprovare", "Cerca Cartella", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            //Verifico se ci sono righe selezionate....
            System.Data.DataRow[] datarows = PanelDesk.Tombola1.Tables["tbCartelle"].Select("Cartella like '" + EscapeLike(cartella) + "%'");

            // On no match the method returns before PulisciScheda, so any card already shown stays
            // on screen behind the message.
            if (datarows.Length == 0)
            {
                MessageBox.Show("Cartella non trovata in elenco. Verificare il codice inserito e riprovare", "Cerca Cartella", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;


            }

            // Clears the grid only now, so numbers from the previous card cannot remain in cells
            // the new card leaves empty.
            PulisciScheda();

            // The header shows the first three characters of column 0 of the first matching row,
            // which can differ from the text typed when only a prefix was entered.
            lbCartella.Content = "Cartella: " + PanelDesk.Tombola1.Tables["tbCartelle"].Select("Cartella like '" + EscapeLike(cartella) + "%'")[row][0].ToString().Substring(0, 3);


            // Each pass handles one card row. row indexes the matched DataRows in the order Select
            // returns them, and also picks label row A, B or C.
            for (row = 0; row < 3; row++)
            {
                // Columns 1 to 5 hold the numbers; column 0 holds the card code.
                for (col = 1; col <= 5; col++)
                {
                    // Runs the same prefix query again and reads the value at [row][col] as an
                    // integer.
                    num = Convert.ToInt32(PanelDesk.Tombola1.Tables["tbCartelle"].Select("Cartella like '" + EscapeLike(cartella) + "%'")[row][col]);

                    // The if/else chain picks the grid column by tens band. 0–9 go to column 1,
                    // 10–19 to column 2, and so on up to 80–90 in column 9. For example, 47 on row
                    // 1 goes to lbB5. If two numbers of one row fall in the same band, the later
                    // one overwrites the label.
                    if (num < 10)
                    {
                        switch (row)
                        {
                            case 0:
                                lbA1.Content = num.ToString();
                                break;
                            case 1:
                                lbB1.Content = num.ToString();
                                break;
                            case 2:
                                lbC1.Content = num.ToString();
                                break;
                        }
                    }
                    else
                    {
                        // 10 to 19 go to grid column 2.
                        if (num < 20)
                        {
                            switch (row)
                            {
                                case 0:
                                    lbA2.Content = num.ToString();
                                    break;
                                case 1:
                                    lbB2.Content = num.ToString();
                                    break;
                                case 2:
                                    lbC2.Content = num.ToString();
                                    break;
                            }
                        }
                        else
                        {


                            // 20 to 29 go to grid column 3.
                            if (num < 30)
                            {
                                switch (row)
                                {
                                    case 0:
                                        lbA3.Content = num.ToString();
                                        break;
                                    case 1:
                                        lbB3.Content = num.ToString();
                                        break;
                                    case 2:
                                        lbC3.Content = num.ToString();
                                        break;
                                }
                            }
                            else
                            {


                                // 30 to 39 go to grid column 4.
                                if (num < 40)
                                {
                                    switch (row)
                                    {
                                        case 0:
                                            lbA4.Content = num.ToString();
                                            break;
                                        case 1:
                                            lbB4.Content = num.ToString();
                                            break;
                                        case 2:
                                            lbC4.Content = num.ToString();
                                            break;
                                    }
                                }
                                else
                                {


                                    // 40 to 49 go to grid column 5.
                                    if (num < 50)
                                    {
                                        switch (row)
                                        {
                                            case 0:
                                                lbA5.Content = num.ToString();
                                                break;
                                            case 1:
                                                lbB5.Content = num.ToString();
                                                break;
                                            case 2:
                                                lbC5.Content = num.ToString();
                                                break;
                                        }
                                    }
                                    else
                                    {


                                        // 50 to 59 go to grid column 6.
                                        if (num < 60)
                                        {
                                            switch (row)
                                            {
                                                case 0:
                                                    lbA6.Content = num.ToString();
                                                    break;
                                                case 1:
                                                    lbB6.Content = num.ToString();
                                                    break;
                                                case 2:
                                                    lbC6.Content = num.ToString();
                                                    break;
                                            }
                                        }
                                        else
                                        {


                                            // 60 to 69 go to grid column 7.
                                            if (num < 70)
                                            {
                                                switch (row)
                                                {
                                                    case 0:
                                                        lbA7.Content = num.ToString();
                                                        break;
                                                    case 1:
                                                        lbB7.Content = num.ToString();
                                                        break;
                                                    case 2:
                                                        lbC7.Content = num.ToString();
                                                        break;
                                                }
                                            }
                                            else
                                            {


                                                // 70 to 79 go to grid column 8.
                                                if (num < 80)
                                                {
                                                    switch (row)
                                                    {
                                                        case 0:
                                                            lbA8.Content = num.ToString();
                                                            break;
                                                        case 1:
                                                            lbB8.Content = num.ToString();
                                                            break;
                                                        case 2:
                                                            lbC8.Content = num.ToString();
                                                            break;
                                                    }
                                                }
                                                else
                                                {


                                                    // Column 9 takes 80 through 90 inclusive, so 90
                                                    // lands here. A number above 90 matches no branch
                                                    // and is not shown.
                                                    if (num <= 90)
                                                    {
                                                        switch (row)
                                                        {
                                                            case 0:
                                                                lbA9.Content = num.ToString();
                                                                break;
                                                            case 1:
                                                                lbB9.Content = num.ToString();
                                                                break;
                                                            case 2:
                                                                lbC9.Content = num.ToString();
                                                                break;
                                                        }
                                                    }

                                                    

                                                }

                                            }



                                        }



                                    }


                                }


                            }


                        }


                    }










                }

            }
 
        }
    }
}
