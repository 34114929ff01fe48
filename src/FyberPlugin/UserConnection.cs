/*
 * Two connection types; wifi is first and so the default value.
 */
namespace FyberPlugin
{
    public enum UserConnection
    {
        wifi,
        three_g,
    }
}
