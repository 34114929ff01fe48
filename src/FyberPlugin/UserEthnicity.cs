/*
 * Nine ethnicity values in lowercase, with other as the last member.
 */
namespace FyberPlugin
{
    public enum UserEthnicity
    {
        asian,
        black,
        hispanic,
        indian,
        middle_eastern,
        native_american,
        pacific_islander,
        white,
        other
    }
}
