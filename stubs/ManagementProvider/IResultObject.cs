// Stand-in for the Configuration Manager site server and its provider library: see README.md.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.ConfigurationManagement.ManagementProvider
{
    /// <summary>
    /// One instance of the site, one property of an instance, or the rows of a query, which are
    /// enumerated as instances.
    /// </summary>
    public interface IResultObject : IEnumerable
    {
        IResultObject this[string propertyName] { get; }

        string StringValue { get; set; }

        int IntegerValue { get; set; }

        IList<IResultObject> GetArrayItems(string propertyName);

        void ExecuteMethod(string methodName, Dictionary<string, object> methodParameters);
    }
}
