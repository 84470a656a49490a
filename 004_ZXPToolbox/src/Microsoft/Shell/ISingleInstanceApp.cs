using System.Collections.Generic;

namespace Microsoft.Shell
{
    /// <summary>
    /// Implemented by an application that accepts the command line of a later launch.
    /// </summary>
    public interface ISingleInstanceApp
    {
        /// <summary>
        /// Receives the command line of a later launch, delivered to the instance already running.
        /// </summary>
        bool SignalExternalCommandLineArgs(IList<string> args);
    }
}
