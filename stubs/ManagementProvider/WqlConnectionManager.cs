// Stand-in for the Configuration Manager site server and its provider library: see README.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine
{
    /// <summary>
    /// A connection to a site kept in the file &lt;server&gt;.xml of the folder that SCCM_SITES
    /// names. Every change is written back to the file at once; membership changes only when a
    /// collection is refreshed. Dispose lets go of the loaded site.
    /// </summary>
    public class WqlConnectionManager : IDisposable
    {
        private string siteFile;

        public WqlConnectionManager(SmsNamedValuesDictionary namedValues)
        {
            QueryProcessor = new QueryProcessor(this);
        }

        public QueryProcessor QueryProcessor { get; private set; }

        internal XDocument Site { get; private set; }

        /// <summary>
        /// Here Connect loads &lt;server&gt;.xml from the folder named by SCCM_SITES, while the
        /// real connection manager reaches the SMS Provider on that server over WMI.
        /// </summary>
        public void Connect(string server)
        {
            string sites = Environment.GetEnvironmentVariable("SCCM_SITES");
            siteFile = sites == null ? null : Path.Combine(sites, server + ".xml");
            if (siteFile == null || !File.Exists(siteFile))
                throw new SmsException("The site server " + server + " cannot be reached.");
            Site = XDocument.Load(siteFile);
        }

        public void Dispose()
        {
            Site = null;
        }

        public IResultObject GetInstance(string objectPath)
        {
            // A path such as SMS_Collection.CollectionID='SMS00001' is read as the query for its key.
            Match path = Regex.Match(objectPath, @"^(\w+)\.(\w+)=(.*)$");
            XElement instance = path.Success ? QueryProcessor.Select("SELECT * FROM " + path.Groups[1] + " WHERE " + path.Groups[2] + " = " + path.Groups[3]).FirstOrDefault() : null;
            if (instance == null)
                throw new SmsException("No instance " + objectPath);
            return new ResultObject(this, instance);
        }

        public IResultObject CreateInstance(string className)
        {
            return new ResultObject(this, new XElement(className));
        }

        public IResultObject CreateEmbeddedObjectInstance(string className)
        {
            return CreateInstance(className);
        }

        public void ExecuteMethod(string className, string methodName, Dictionary<string, object> methodParameters)
        {
            ExecuteMethod(new XElement(className), methodName, methodParameters);
        }

        internal void ExecuteMethod(XElement instance, string methodName, Dictionary<string, object> methodParameters)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>(methodParameters, StringComparer.OrdinalIgnoreCase);
            string method = instance.Name.LocalName + "." + methodName;
            switch (method.ToUpperInvariant())
            {
                case "SMS_COLLECTION.ADDMEMBERSHIPRULE":
                    instance.Add(((ResultObject)parameters["CollectionRule"]).Instance);
                    break;
                case "SMS_COLLECTION.DELETEMEMBERSHIPRULE":
                    string resourceID = ((ResultObject)parameters["CollectionRule"])["ResourceID"].StringValue;
                    instance.Elements().Where(rule => IsDirectRule(rule) && ResultObject.Value(rule, "ResourceID") == resourceID).Remove();
                    break;
                // The stub rebuilds membership at once, inside the call, while the real
                // RequestRefresh only asks the site to evaluate the collection again, which
                // happens later.
                case "SMS_COLLECTION.REQUESTREFRESH":
                    // Every collection lies beneath the root collection.
                    bool everyCollection = (bool)parameters["IncludeSubCollections"] && ResultObject.Value(instance, "CollectionID") == "COLLROOT";
                    foreach (XElement collection in everyCollection ? QueryProcessor.Select("SMS_Collection", null, null) : new List<XElement> { instance })
                        Refresh(collection);
                    break;
                case "SMS_SITE.IMPORTMACHINEENTRY":
                    ImportMachineEntry(parameters);
                    break;
                default:
                    throw new SmsException("No method " + method);
            }
            Site.Save(siteFile);
        }

        private static bool IsDirectRule(XElement rule)
        {
            return rule.Name.LocalName.Equals("SMS_CollectionRuleDirect", StringComparison.OrdinalIgnoreCase);
        }

        private void Refresh(XElement collection)
        {
            string collectionID = ResultObject.Value(collection, "CollectionID");
            SortedSet<string> members = new SortedSet<string>();
            foreach (XElement rule in collection.Elements())
            {
                IEnumerable<XElement> systems = IsDirectRule(rule) ? new List<XElement> { rule } : QueryProcessor.Select(ResultObject.Value(rule, "QueryExpression"));
                members.UnionWith(systems.Select(system => ResultObject.Value(system, "ResourceID")));
            }
            QueryProcessor.Select("SMS_CollectionMember_a", "CollectionID", collectionID).Remove();
            Site.Root.Add(members.Select(member => new XElement("SMS_CollectionMember_a", new XAttribute("CollectionID", collectionID), new XAttribute("ResourceID", member))));
        }

        private void ImportMachineEntry(Dictionary<string, object> parameters)
        {
            string name = (string)parameters["NetbiosName"];
            string macAddress = (string)parameters["MACAddress"];
            if (macAddress == null || !Regex.IsMatch(macAddress, "^[0-9A-F]{2}(:[0-9A-F]{2}){5}$", RegexOptions.IgnoreCase))
                throw new SmsException("Invalid MAC address " + macAddress);
            List<XElement> existing = QueryProcessor.Select("SMS_R_System", "NetbiosName", name);
            if (existing.Count > 0 && !(bool)parameters["OverwriteExistingRecord"])
                throw new SmsException("A computer named " + name + " exists");
            existing.Remove();
            int resourceID = QueryProcessor.Select("SMS_R_System", null, null).Select(system => int.Parse(ResultObject.Value(system, "ResourceID"))).DefaultIfEmpty(16777215).Max() + 1;
            Site.Root.Add(new XElement("SMS_R_System", new XAttribute("ResourceID", resourceID), new XAttribute("NetbiosName", name), new XAttribute("MACAddresses", macAddress)));
        }
    }
}
