namespace Analytics
{
    /// <summary>
    /// Failed is 0, so a default status reads as Failed. Only Recorded reports that the event was
    /// recorded.
    /// </summary>
    public enum EventRecordStatus
    {
        /// <summary>
        /// Event failed.
        /// </summary>
        Failed,

        /// <summary>
        /// Event recorded successfully.
        /// </summary>
        Recorded,
        
        /// <summary>
        /// Event unique count exceeded.
        /// </summary>
        UniqueCountExceeded,
        
        /// <summary>
        /// Event params count exceeded.
        /// </summary>
        ParamsCountExceeded,
        
        /// <summary>
        /// Event log count exceeded.
        /// </summary>
        LogCountExceeded,
        
        /// <summary>
        /// Event logging delayed.
        /// </summary>
        LoggingDelayed
    }
}
