/*
 * Five marital statuses; single is first and so the default value.
 */
namespace FyberPlugin
{
    public enum UserMaritalStatus
    {
        single,
        relationship,
        married,
        divorced,
        engaged
    }
}
