/*
 * Three gender values; unlike the Analytics UserGender, this has no None member.
 */
namespace FyberPlugin
{
    public enum UserGender
    {
        male,
        female,
        other
    }
}
