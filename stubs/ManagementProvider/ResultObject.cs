// Stand-in for the Configuration Manager site server and its provider library: see README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;

namespace Microsoft.ConfigurationManagement.ManagementProvider
{
    /// <summary>
    /// An instance is an element of the site file, its properties are the element's attributes,
    /// matched whatever their case, and its array items are the element's children.
    /// </summary>
    internal class ResultObject : IResultObject
    {
        private readonly WqlConnectionManager connection;
        private readonly string propertyName;
        private readonly List<XElement> rows;

        internal ResultObject(WqlConnectionManager connection, XElement instance, string propertyName = null, List<XElement> rows = null)
        {
            this.connection = connection;
            Instance = instance;
            this.propertyName = propertyName;
            this.rows = rows;
        }

        internal XElement Instance { get; private set; }

        public IResultObject this[string name]
        {
            get { return new ResultObject(connection, Instance, name); }
        }

        public string StringValue
        {
            get { return Value(Instance, propertyName); }
            set
            {
                XAttribute property = Property(Instance, propertyName);
                Instance.SetAttributeValue(property == null ? propertyName : property.Name.LocalName, value);
            }
        }

        public int IntegerValue
        {
            get { return int.Parse(StringValue); }
            set { StringValue = value.ToString(); }
        }

        public IList<IResultObject> GetArrayItems(string name)
        {
            // CollectionRules is the only array property of the site file, so every child is an item.
            return Instance.Elements().Select(item => (IResultObject)new ResultObject(connection, item)).ToList();
        }

        public void ExecuteMethod(string methodName, Dictionary<string, object> methodParameters)
        {
            connection.ExecuteMethod(Instance, methodName, methodParameters);
        }

        public IEnumerator GetEnumerator()
        {
            return rows.Select(row => new ResultObject(connection, row)).GetEnumerator();
        }

        internal static string Value(XElement instance, string name)
        {
            XAttribute property = Property(instance, name);
            return property == null ? null : property.Value;
        }

        private static XAttribute Property(XElement instance, string name)
        {
            return instance.Attributes().FirstOrDefault(a => a.Name.LocalName.Equals(name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
