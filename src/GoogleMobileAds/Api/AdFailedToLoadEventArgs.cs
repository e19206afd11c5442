namespace GoogleMobileAds.Api
{
    using System;

    /// <summary>
    /// Event args passed when an ad fails to load.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the error message associated with the error code.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }
    }
}
