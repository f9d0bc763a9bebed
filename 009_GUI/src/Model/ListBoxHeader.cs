/*
 * Declares an empty header marker class and a row type with two strings, filled in
 * constructor-argument order.
 */
namespace GUI.Model
{
    public class ListBoxHeader
    {
        public ListBoxHeader()
        {

        }
    }

    public class ListWindowItem
    {
        public string Item1
        {
            get;
            set;
        }
        public string Item2
        {
            get;
            set;
        }
        public ListWindowItem(string column1Value, string column2Value)
        {
            this.Item1 = column1Value;
            this.Item2 = column2Value;
        }
    }
}
