/*
 * Holds one stock data point as a Type and a Value kept as text, a numeric Close and a Date, with
 * plain get and set properties.
 */
namespace wallstreet
{
    public class StockDetails
    {
        string type;
        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        string value;
        public string Value
        {
            get { return value; }
            // this.value names the field, since a bare value here is the setter's parameter.
            set { this.value = value; }
        }

        double close;
        public double Close
        {
            get { return close; }
            set { close = value;}
        }

        System.DateTime date;
        public System.DateTime Date
        {
            get { return date; }
            set { date = value; }
        }
    }
}
