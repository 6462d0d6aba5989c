/*
 * Fills eight market index tiles from one CSV quote download. loadInfo sets each tile's header,
 * blanks its value and change labels and requests quotes for all eight symbols in one request. The
 * completion handler reads the reply line by line and splits each row into four columns. It writes
 * the value and an arrowed, colored change into the tile whose symbol matches. Rows with other
 * symbols are ignored, and a tile whose row never arrives keeps its blank labels.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Net;

namespace wallstreet
{
    public partial class Control_StockIndex : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        public Control_StockIndex()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
         {
         }


        public void loadInfo()
        {

            // Blanking before the request means each tile shows only its header until fresh
            // numbers arrive, rather than the values from an earlier load.
            markedDowJones.lblHeader.Text = "dow jones";
            markedDowJones.lblValue.Text = "";
            markedDowJones.lblChange.Text = "";
            markedSandP.lblHeader.Text = "s&p";
            markedSandP.lblValue.Text = "";
            markedSandP.lblChange.Text = "";
            markedNasdaq.lblHeader.Text = "nasdaq ";
            markedNasdaq.lblValue.Text = "";
            markedNasdaq.lblChange.Text = "";
            markedDax.lblHeader.Text = "dax";
            markedDax.lblValue.Text = "";
            markedDax.lblChange.Text = "";
            markedFtse100.lblHeader.Text = "ftse 100";
            markedFtse100.lblValue.Text = "";
            markedFtse100.lblChange.Text = "";
            markedHangSeng.lblHeader.Text = "hang seng";
            markedHangSeng.lblValue.Text = "";
            markedHangSeng.lblChange.Text = "";
            markedNikkei225.lblHeader.Text = "nikkei 225";
            markedNikkei225.lblValue.Text = "";
            markedNikkei225.lblChange.Text = "";
            markedShanghai.lblHeader.Text = "shanghai";
            markedShanghai.lblValue.Text = "";
            markedShanghai.lblChange.Text = "";
           
            // The handler expects four columns per row: symbol, a name it ignores, the value shown
            // and the change shown. The symbols listed here are the same eight the switch matches.
            string url = "http://download.finance.yahoo.com/d/quotes.csv?s=^DJI+^GSPC+^IXIC+^GDAXI+^FTSE+^HSI+^N225+000001.SS&f=snl1p2";
            WebClient client = new WebClient();
            client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(client_DownloadStringCompleted);
            client.DownloadStringAsync(new Uri(url));

        }

        void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {

            // A failed download has no text to read, so the boxes stay cleared as loadInfo left them.
            if (e.Error != null)
                return;

            // ReadLine returns each row without its line break and null once the text runs out, so
            // the loop handles one row per pass.
            using (StringReader reader = new StringReader(e.Result))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    
                    // This row's name holds an extra comma; replacing it keeps the row at four
                    // columns, so index 2 and 3 still land on the value and change.
                    if (line.Contains("S&P 500 INDEX,RTH"))
                    {
                        line = line.Replace("S&P 500 INDEX,RTH", "S&P 500 INDEX - RTH");
                    }
                    
                    string[] splitLine = line.Split(',');

                    // Text columns arrive wrapped in double quotes; stripping them lets the symbol
                    // match the switch cases, so "\"^DJI\"" becomes "^DJI".
                    splitLine[0] = splitLine[0].Replace("\"", "");
                    splitLine[1] = splitLine[1].Replace("\"", "");
                    splitLine[2] = splitLine[2].Replace("\"", "");
                    splitLine[3] = splitLine[3].Replace("\"", "");

                    // Both branches below replace this black brush, so it is never what a label
                    // ends up showing.
                    SolidColorBrush colorBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                    string pointer = "";

                    // Only a leading minus counts as a fall. "-0.52%" gets "▼ " and red, while
                    // "+0.31%" or "0.00%" gets "▲ " and green.
                    if (splitLine[3].Substring(0, 1).Equals("-"))
                    {
                        pointer = "▼ ";
                        colorBrush = new SolidColorBrush(Color.FromArgb(255, 190, 17, 17));

                    }
                    else
                    {
                        pointer = "▲ ";
                        colorBrush = new SolidColorBrush(Color.FromArgb(255, 0, 186, 70));
                    }


                    // The cleaned symbol picks the tile; a row whose symbol is not among these
                    // cases changes nothing.
                    switch (splitLine[0])
                    {
                        case "^DJI":
                            markedDowJones.lblValue.Text = splitLine[2];
                            markedDowJones.lblChange.Text = pointer + splitLine[3];
                            markedDowJones.lblChange.Foreground = colorBrush;
                            break;

                        case "^GSPC":
                            markedSandP.lblValue.Text = splitLine[2];
                            markedSandP.lblChange.Text = pointer + splitLine[3];
                            markedSandP.lblChange.Foreground = colorBrush;
                            break;

                        case "^IXIC":
                            markedNasdaq.lblValue.Text = splitLine[2];
                            markedNasdaq.lblChange.Text = pointer + splitLine[3];
                            markedNasdaq.lblChange.Foreground = colorBrush;
                            break;

                        case "^GDAXI":
                            markedDax.lblValue.Text = splitLine[2];
                            markedDax.lblChange.Text = pointer + splitLine[3];
                            markedDax.lblChange.Foreground = colorBrush;
                            break;

                        case "^FTSE":
                            markedFtse100.lblValue.Text = splitLine[2];
                            markedFtse100.lblChange.Text = pointer + splitLine[3];
                            markedFtse100.lblChange.Foreground = colorBrush;
                            break;

                        case "^HSI":
                            markedHangSeng.lblValue.Text = splitLine[2];
                            markedHangSeng.lblChange.Text = pointer + splitLine[3];
                            markedHangSeng.lblChange.Foreground = colorBrush;
                            break;

                        case "^N225":
                            markedNikkei225.lblValue.Text = splitLine[2];
                            markedNikkei225.lblChange.Text = pointer + splitLine[3];
                            markedNikkei225.lblChange.Foreground = colorBrush;
                            break;

                        case "000001.SS":
                            markedShanghai.lblValue.Text = splitLine[2];
                            markedShanghai.lblChange.Text = pointer + splitLine[3];
                            markedShanghai.lblChange.Foreground = colorBrush;
                            break;                       
                    }
                }
            }
        }
    }
}
