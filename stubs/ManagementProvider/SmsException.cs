// Stand-in for the Configuration Manager site server and its provider library: see README.md.
using System;

namespace Microsoft.ConfigurationManagement.ManagementProvider
{
    /// <summary>
    /// Thrown for every failure of the site: no site to connect to, a query or key it cannot
    /// read, a method or an import it refuses.
    /// </summary>
    public class SmsException : Exception
    {
        public SmsException(string message) : base(message)
        {
        }
    }
}
