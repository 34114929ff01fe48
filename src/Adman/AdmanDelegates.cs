/*
 * Delegate signatures for Adman callbacks: no arguments, a string, playback position and length,
 * an error message, AdmanData on success, and a new state.
 */
namespace Adman
{
    public delegate void BannerEmptyDelegate();

    public delegate void BannerStringDelegate(string val);

    public delegate void ChangeProgressDelegate(float position, float length);

    public delegate void OnErrorDelegate(string msg);

    public delegate void OnSuccessDelegate(AdmanData data);

    public delegate void StateChangedDelegate(AdmanState state);
}
