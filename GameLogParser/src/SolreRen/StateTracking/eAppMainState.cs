namespace SolreRen.StateTracking
{
    /// <summary>
    /// the states the app follows
    /// </summary>
    public enum eAppMainState
    {
        /// <summary>
        /// filling in everyting
        /// </summary>
        Starting,
        /// <summary>
        /// starting 100%
        /// </summary>
        Started,
        /// <summary>
        /// task that was active while closing
        /// </summary>
        Closing,
        /// <summary>
        /// the run resulted in an error stop
        /// </summary>
        ClosingWithError
    }
}
