namespace Adman
{
    /// <summary>
    /// Source of ad data.
    /// </summary>
    public interface IAdmanSource
    {
        event OnErrorDelegate OnFail;

        event OnSuccessDelegate OnSuccess;

        /// <summary>
        /// Returns nothing. Subscribe to OnSuccess and OnFail before calling to receive the result.
        /// </summary>
        void Request(AdmanId id, UserId userId, string preview);
    }
}
