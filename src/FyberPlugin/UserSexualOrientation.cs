/*
 * Four orientation values, with unknown as the last member, not the default.
 */
namespace FyberPlugin
{
    public enum UserSexualOrientation
    {
        straight,
        bisexual,
        gay,
        unknown
    }
}
