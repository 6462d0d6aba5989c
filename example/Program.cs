// Plays the phone: sets its UI thread, starts the app, and prints the page on show after each step.
// Standard input: "tap N" selects item N (from 0) of the list on the page; "back" is the back key.
using System;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using Microsoft.Phone;

var ui = new UiThread();
SynchronizationContext.SetSynchronizationContext(ui);
var app = new wallstreet.App();
string command = "";
do
{
    var page = app.RootFrame.Content;
    if (command.StartsWith("tap "))
        page.Tree().OfType<ListBox>().First().SelectedIndex = int.Parse(command.Substring(4));
    else if (command == "back")
        app.RootFrame.GoBack();
    ui.RunUntilIdle();

    page = app.RootFrame.Content;
    Console.WriteLine("[" + page.GetType().Name + "]");
    foreach (var element in page.Tree())
    {
        if (element is TextBlock text)
            Console.WriteLine(text.Text + (text.Foreground == null ? "" : "  " + text.Foreground.Color));
        if (element is ListBox list && list.ItemsSource != null)
            foreach (var item in list.ItemsSource)
                Console.WriteLine("- " + item.GetType().GetProperty(list.DisplayMemberPath).GetValue(item));
    }
}
while ((command = Console.ReadLine()) != null);
