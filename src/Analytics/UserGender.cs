/*
 * Three gender values; None is first, so it is the default value.
 */
namespace Analytics
{
    public enum UserGender
    {
        None,
        Male,
        Female,
    }
}
