/*
 * Eighteen player states, covering fetching, quartile progress, readiness, missing ad, playback
 * actions and results, impression, and Error as the last member.
 */
namespace Adman
{
    /// <summary>
    /// AdmanPlayer detailed state
    /// </summary>
    public enum AdmanState
    {
        Initial,
        FetchingInfo,
        FirstQuartile,
        Midpoint,
        SecondQuartile,
        ThirdQuartile,
        ReadyForPlayback,
        MissingAd,
        PlaybackAction,
        Playing,
        Rewind,
        Paused,
        Impression,
        PlaybackStarted,
        PlaybackResumed,
        PlaybackStopped,
        PlaybackCompleted,
        Error
    }
}
