// Stand-in for the Configuration Manager site server and its provider library: see README.md.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;

namespace Microsoft.ConfigurationManagement.ManagementProvider
{
    /// <summary>
    /// Runs WQL of the form SELECT * (or a list of properties) FROM Class, with an optional
    /// WHERE Prop = 'value' whose value is escaped with \\ and \'. Names and values match
    /// whatever their case.
    /// </summary>
    public class QueryProcessor
    {
        private static readonly Regex Wql = new Regex(@"^\s*SELECT\s+(?:\*|\w+(?:\s*,\s*\w+)*)\s+FROM\s+(\w+)(?:\s+WHERE\s+(\w+)\s*=\s*'((?:[^'\\]|\\.)*)')?\s*$", RegexOptions.IgnoreCase);
        private readonly WqlConnectionManager connection;

        internal QueryProcessor(WqlConnectionManager connection)
        {
            this.connection = connection;
        }

        public IResultObject ExecuteQuery(string query)
        {
            return new ResultObject(connection, null, null, Select(query));
        }

        internal List<XElement> Select(string query)
        {
            Match match = Wql.Match(query);
            if (!match.Success)
                throw new SmsException("Invalid query: " + query);
            string value = Regex.Replace(match.Groups[3].Value, @"\\(.)", "$1");
            return Select(match.Groups[1].Value, match.Groups[2].Success ? match.Groups[2].Value : null, value);
        }

        internal List<XElement> Select(string className, string propertyName, string value)
        {
            return connection.Site.Root.Elements()
                .Where(instance => instance.Name.LocalName.Equals(className, StringComparison.OrdinalIgnoreCase))
                .Where(instance => propertyName == null || string.Equals(ResultObject.Value(instance, propertyName), value, StringComparison.OrdinalIgnoreCase))
                .ToList();
        }
    }
}
