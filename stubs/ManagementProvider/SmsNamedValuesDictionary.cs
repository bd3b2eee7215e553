// Stand-in for the Configuration Manager site server and its provider library: see README.md.
using System.Collections.Generic;

namespace Microsoft.ConfigurationManagement.ManagementProvider
{
    /// <summary>
    /// Connection options handed to a connection manager; the stand-in reads none.
    /// </summary>
    public class SmsNamedValuesDictionary : Dictionary<string, object>
    {
    }
}
