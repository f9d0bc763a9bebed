/*
 * Contract for a server location entry: an ascending sort string, an enabled flag and locale
 * refresh.
 */
namespace GUI.Model
{
    public interface IServerLocationWrapper
    {
        string AscSortValue { get; }
        bool IsEnabled { get; }

        void InvalidateLocale();
    }
}
