/*
 * Displays one stored story: when the page loads, it reads the NewsFeed kept under the "NewsFeed"
 * settings key and copies its four fields into the page's labels.
 */
using System.Windows;
using System.IO.IsolatedStorage;

namespace wallstreet
{
    public partial class NewsView : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        public NewsView()
        {
            InitializeComponent();
        }

        // Shows the story that Control_News stored when it was selected.
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The key must already hold a NewsFeed, or the lookup or the cast throws.
            NewsFeed newsFeed = (NewsFeed)IsolatedStorageSettings.ApplicationSettings["NewsFeed"];
            lblTitle.Text = newsFeed.Title;
            lblPublished.Text = newsFeed.Published;
            lblDescription.Text = newsFeed.Description;
            lblLink.Text = newsFeed.Link;
        }
    }
}
