namespace SurfaceLogging
{
    using Topshelf;

    /// <summary>
    /// The Service for SurfaceLogging application.
    /// </summary>
    public class SurfaceLoggingService : ServiceControl
    {
        /// <summary>
        /// Initialize object for class.
        /// </summary>
        private static SurfaceLoggingComponent _component = null;

        /// <summary>
        /// Start the SurfaceLogging component.
        /// </summary>
        /// <param name="hostControl">TopShelf host control.</param>
        /// <returns>True if operation are successful.</returns>
        public bool Start(HostControl hostControl)
        {
            try
            {
                // Constructing the component is what starts logging; any exception turns into a
                // false return, which Topshelf reports as a failed start.
                _component = new SurfaceLoggingComponent();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Stop the SurfaceLogging component.
        /// </summary>
        /// <param name="hostControl">TopShelf host control.</param>
        /// <returns>True if operation are successful.</returns>
        public bool Stop(HostControl hostControl)
        {
            try
            {
                // This throws if Start never created the component, and the catch then reports a
                // failed stop instead of letting the exception escape.
                _component.StopSchedules();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
