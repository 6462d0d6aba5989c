/*
 * Drives the app as the phone would and checks what the index boxes, the headline list and the
 * story page show. The app runs against FinanceServer on a loopback port that is set as the
 * default web proxy. Each test calls Start once to write its data, start a server and create the
 * app, then pumps the UiThread with RunUntilIdle after any step that downloads. Dispose stops that
 * server and deletes the temporary data folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Phone;
using wallstreet;
using Xunit;

// The tests share the process's proxy setting and settings store, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AppTests : IDisposable
{
    readonly string data = Directory.CreateTempSubdirectory().FullName;
    readonly UiThread ui = new UiThread();
    HttpListener server;
    App app;

    // Writes the server's data (null: no such file), starts it as the app's proxy, and starts the app
    // as the phone does.
    MainPage Start(string quotes, string news)
    {
        if (quotes != null)
            File.WriteAllText(Path.Combine(data, "quotes.tsv"), quotes);
        if (news != null)
            File.WriteAllText(Path.Combine(data, "news.tsv"), news);
        // Listening on port 0 makes the system choose a free port, and the probe is stopped so the
        // server can bind that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = FinanceServer.Server.Start(port, data);
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
        // The context must be set before the App is created, since the main page's Loaded handler
        // starts the downloads on this thread; RunUntilIdle then returns once they have completed.
        SynchronizationContext.SetSynchronizationContext(ui);
        app = new App();
        ui.RunUntilIdle();
        return (MainPage)app.RootFrame.Content;
    }

    public void Dispose()
    {
        server.Stop();
        Directory.Delete(data, true);
    }

    [Fact]
    public void StockIndexBoxesShowGainsAndLossesByTheirSymbols()
    {
        // Changes come from last value and previous close: (17000 − 16000) / 16000 × 100 = +6.25
        // and (1980 − 2000) / 2000 × 100 = −1.00, while equal values give +0.00; the Nasdaq box
        // has no record, so its value stays empty.
        var boxes = Start("^DJI\tDow Jones\t17000.00\t16000.00\n^GSPC\tS&P 500 INDEX,RTH\t1980.00\t2000.00\n000001.SS\tSSE\t3000.00\t3000.00\n", "").stockIndex;

        Assert.Equal(new[] { "dow jones", "17000.00", "▲ +6.25%", "#FF00BA46" },
            new[] { boxes.markedDowJones.lblHeader.Text, boxes.markedDowJones.lblValue.Text, boxes.markedDowJones.lblChange.Text, boxes.markedDowJones.lblChange.Foreground.Color.ToString() });
        Assert.Equal(new[] { "s&p", "1980.00", "▼ -1.00%", "#FFBE1111" },
            new[] { boxes.markedSandP.lblHeader.Text, boxes.markedSandP.lblValue.Text, boxes.markedSandP.lblChange.Text, boxes.markedSandP.lblChange.Foreground.Color.ToString() });
        Assert.Equal("▲ +0.00%", boxes.markedShanghai.lblChange.Text);
        Assert.Equal("", boxes.markedNasdaq.lblValue.Text);

        // A failed download leaves the boxes cleared.
        server.Stop();
        boxes.loadInfo();
        ui.RunUntilIdle();
        Assert.Equal("", boxes.markedDowJones.lblValue.Text);
    }

    [Fact]
    public void HeadlinesListTitlesAndATapOpensTheStory()
    {
        var news = Start("", "international\tMon, 07 Dec 2026\tFirst\thttp://a/1\tplain\ninternational\tTue, 08 Dec 2026\tSecond\thttp://a/2\t<p>Rates <b>held</b></p>\nbusiness\tWed\tOther\thttp://a/3\tx\n").news;
        Assert.Equal("Title", news.lboNews.DisplayMemberPath);
        Assert.Equal(new[] { "First", "Second", "" }, news.lboNews.ItemsSource.Cast<NewsFeed>().Select(story => story.Title));

        // The third item has an empty title, and selecting it is expected to leave the main page
        // shown.
        news.lboNews.SelectedIndex = 2;
        Assert.IsType<MainPage>(app.RootFrame.Content);

        news.lboNews.SelectedIndex = 1;
        var view = (NewsView)app.RootFrame.Content;
        Assert.Equal(new[] { "Second", "Tue, 08 Dec 2026", "Rates held", "http://a/2" },
            new[] { view.lblTitle.Text, view.lblPublished.Text, view.lblDescription.Text, view.lblLink.Text });
        Assert.Equal(-1, news.lboNews.SelectedIndex);

        // Back shows the main page again, which reloads its parts.
        app.RootFrame.GoBack();
        // GoBack raises Loaded again, which clears the list until RunUntilIdle lets the new
        // download finish.
        Assert.Null(news.lboNews.ItemsSource);
        ui.RunUntilIdle();
        Assert.Equal(3, news.lboNews.ItemsSource.Cast<NewsFeed>().Count());
    }

    [Fact]
    public void NewsThatIsNotRssLeavesTheListEmpty()
    {
        // With no news data the server answers the feed with an empty body.
        Assert.Null(Start("", null).news.lboNews.ItemsSource);
    }
}
