using System;
using System.Windows;

namespace wallstreet
{
    public partial class MainPage : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        public MainPage()
        {
            InitializeComponent();
        }

        // Loaded comes at start and again each time the page is shown again, so both parts refresh.
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            stockIndex.loadInfo();
            news.loadInfo();
        }

        private void news_goToNewsView(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/NewsView.xaml", UriKind.Relative));
        }
    }
}
