// Stand-in for the two finance servers that the app's URLs name, reached as the app's HTTP proxy: the
// news feed, RSS 2.0 from news.tsv, and the quotes download, CSV from quotes.tsv, in its data folder.
// Arguments: port (8080), data folder (the data/ it ships).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace FinanceServer
{
    public static class Server
    {
        public static void Main(string[] args)
        {
            Start(args.Length > 0 ? int.Parse(args[0]) : 8080, args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data"));
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Answers until the listener is stopped, each request on a task of its own.</summary>
        public static HttpListener Start(int port, string data)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://+:" + port + "/");
            listener.Start();
            Task.Run(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    Task.Run(() => Answer(context, data));
                }
            });
            return listener;
        }

        static void Answer(HttpListenerContext context, string data)
        {
            using (var response = context.Response)
            {
                string path = context.Request.Url.AbsolutePath;
                string body = path.StartsWith("/rss/2.0/category-") ? Rss(path.Substring(18), data)
                    : path == "/d/quotes.csv" ? Quotes(context.Request.QueryString["s"].Split(' '), context.Request.QueryString["f"], data)
                    : null;
                if (body == null)
                    response.StatusCode = 404;
                else
                    response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
            }
        }

        static string[][] Records(string data, string file)
        {
            return File.ReadAllLines(Path.Combine(data, file)).Select(line => line.Split('\t')).ToArray();
        }

        // news.tsv: category, date, title, link, description.
        static string Rss(string category, string data)
        {
            return new XElement("rss", new XAttribute("version", "2.0"), new XElement("channel",
                Records(data, "news.tsv").Where(r => r[0] == category).Select(r => new XElement("item",
                    new XElement("title", r[2]), new XElement("link", r[3]), new XElement("description", r[4]),
                    new XElement("guid", r[3]), new XElement("pubDate", r[1]))))).ToString();
        }

        // quotes.tsv: symbol, name, last value, previous close. A line for each asked symbol found, its
        // fields in the order of the format's letters.
        static string Quotes(string[] symbols, string format, string data)
        {
            var fields = Regex.Matches(format, "[a-z][0-9]?").Select(m => m.Value).ToArray();
            return string.Concat(Records(data, "quotes.tsv").Where(r => symbols.Contains(r[0])).Select(r => string.Join(",", fields.Select(f =>
                f == "s" ? "\"" + r[0] + "\""
                : f == "n" ? "\"" + r[1] + "\""
                : f == "l1" ? r[2]
                : f == "p2" ? "\"" + Change(double.Parse(r[2], CultureInfo.InvariantCulture), double.Parse(r[3], CultureInfo.InvariantCulture)) + "%\""
                : "")) + "\r\n"));
        }

        static string Change(double last, double close)
        {
            return ((last - close) / close * 100).ToString("+0.00;-0.00;+0.00", CultureInfo.InvariantCulture);
        }
    }
}
