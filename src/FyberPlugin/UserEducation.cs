/*
 * Nine education levels, with other and none first, then high_school up to doctorate.
 */
namespace FyberPlugin
{
    public enum UserEducation
    {
        other,
        none,
        high_school,
        in_college,
        some_college,
        associates,
        bachelors,
        masters,
        doctorate,
    }
}
