/*
 * Two point translation modes, None or TranslateInternal; None is the default value.
 */
namespace MIConvexHull
{
    public enum PointTranslationType
    {
        None,
        TranslateInternal
    }
}
