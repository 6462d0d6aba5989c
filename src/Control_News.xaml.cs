/*
 * Shows a list of news headlines taken from an RSS feed and passes the tapped one on to another
 * view. loadInfo clears the list and starts an asynchronous download. ReadNews parses the returned
 * XML into NewsFeed objects and binds them to the list. lboNews_SelectionChanged saves the chosen
 * item in application settings under "NewsFeed" and raises goToNewsView. The constructor and the
 * Loaded handler do no loading, so the list stays empty until loadInfo is called.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using System.Linq;
using System.Xml.Linq;
using System.IO.IsolatedStorage;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace wallstreet
{
    public partial class Control_News : Microsoft.Phone.Controls.PhoneApplicationPage
    {
        /// <summary>
        /// Raised with a null sender and empty arguments, so the selection travels only through the
        /// "NewsFeed" setting written just before it.
        /// </summary>
        public event EventHandler goToNewsView;

        public Control_News()
        {
            InitializeComponent();

            
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
           
        }

        public void loadInfo()
        {
            // Clearing first means a failed or cancelled download leaves an empty list rather than
            // the previous headlines.
            lboNews.ItemsSource = null;

            var client = new WebClient();
            // A new client and handler are made on each call, so ReadNews runs once per loadInfo
            // call.
            client.DownloadStringCompleted += ReadNews;
            client.DownloadStringAsync(new Uri("http://feeds.finance.yahoo.com/rss/2.0/category-international?region=US&lang=en-US"));
     
        }

        private void ReadNews(object Sender, DownloadStringCompletedEventArgs e)
        {

            List<NewsFeed> myNews = new List<NewsFeed>(); 

            try
            {

                // Only cancellation is checked here; reading e.Result after a failed download
                // throws, and the empty catch below then leaves the list cleared.
                if (!e.Cancelled)
                {

                    XElement RSSItems = XElement.Parse(e.Result);

                    // Items are read from the channel element under the parsed root, in feed
                    // order.
                    foreach (XElement item in RSSItems.Elements("channel").Elements("item"))
                    {
                        // A missing title, description, link, guid or pubDate child throws, so one
                        // bad item means no list is bound at all. The description is stripped of
                        // tags by a lazy match, so "<b>Up</b> 2%" becomes "Up 2%".
                        myNews.Add(new NewsFeed()
                        {
                            Title = item.Element("title").Value,
                            Description = Regex.Replace(item.Element("description").Value, "<(.|\\n)*?>", string.Empty),
                            Link = item.Element("link").Value,
                            Guid = item.Element("guid").Value,
                            Published = item.Element("pubDate").Value
                        });
                    }

                    //set an empty NewsFeed object as the last object to get an empty line on the bottom of the list
                    myNews.Add(new NewsFeed()
                    {
                        Title = ""
                    }); 
            
                    //fill the listbox with the extracted rss feeds
                    lboNews.ItemsSource = myNews;


                }

            }
            catch (Exception)
            {

            }
        }

        private void lboNews_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // The trailing blank item has no Link, so the check below makes tapping it do nothing.
            NewsFeed selectedNewsFeed = lboNews.SelectedItem as NewsFeed;
            
            if (selectedNewsFeed != null && !string.IsNullOrEmpty(selectedNewsFeed.Link))
            {
                // Overwriting an existing key and adding a missing one both leave exactly one
                // "NewsFeed" entry, holding the latest pick.
                if (IsolatedStorageSettings.ApplicationSettings.Contains("NewsFeed"))
                    IsolatedStorageSettings.ApplicationSettings["NewsFeed"] = selectedNewsFeed;
                else
                    IsolatedStorageSettings.ApplicationSettings.Add("NewsFeed", selectedNewsFeed);


                if (selectedNewsFeed != null)
                {
                    goToNewsView(null, new EventArgs());
                }
            }

            //unselect all items            
            lboNews.SelectedIndex = -1;
            
        }

    }

    /// <summary>
    /// One feed item, holding every value as the raw text from the XML, so Published is the pubDate
    /// string with no date parsing.
    /// </summary>
    public class NewsFeed
    {
        string title;
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        string description;
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        string link;
        public string Link
        {
            get { return link; }
            set { link = value; }
        }

        string guid;
        public string Guid
        {
            get { return guid; }
            set { guid = value; }
        }

        string pubDate;
        public string Published
        {
            get { return pubDate; }
            set { pubDate = value; }
        }
    }
}
