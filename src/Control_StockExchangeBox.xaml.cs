using System.Windows.Controls;

namespace wallstreet
{
    /// <summary>
    /// One index box: its header, last value and change, filled by Control_StockIndex.
    /// </summary>
    public partial class Control_StockExchangeBox : UserControl
    {
        public Control_StockExchangeBox()
        {
            InitializeComponent();
        }
    }
}
