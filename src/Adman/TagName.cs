/*
 * Eight tag names, from CompanionAds to Extensions, as enum constants.
 */
namespace Adman
{
    public enum TagName
    {
        CompanionAds,
        Duration,
        Impression,
        Creative,
        TrackingEvents,
        StaticResource,
        MediaFiles,
        Extensions
    }
}
