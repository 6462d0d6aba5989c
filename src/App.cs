using System;
using System.Windows;
using Microsoft.Phone.Controls;

namespace wallstreet
{
    public class App : Application
    {
        /// <summary>
        /// The frame that shows the app's pages, starting with the main page.
        /// </summary>
        public PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            RootFrame = new PhoneApplicationFrame();
            RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }
    }
}
