/*
 * Four logging levels ordered None, CriticalOnly, Debug, All, numbered zero upward.
 */
namespace Analytics
{
    public enum LogLevel
    {
        None,
        CriticalOnly,
        Debug,
        All,
    }
}
