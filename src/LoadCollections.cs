/*
 * Fills a checked list box with the names of all SCCM collections except the one named "Root
 * Collection". ListCollections adds them all. ListCollectionsWithFilter runs the same query and
 * keeps only names matching CollectionNames under the chosen FilterType. Both clear the box first,
 * so each call replaces its contents.
 */
using System;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.ManagementProvider;

namespace SCCM_Client_Injector
{
    class LoadCollections
    {
        private WqlConnectionManager connection;
        public LoadCollections(WqlConnectionManager WMIconnection)
        {
            connection = WMIconnection;
        }
        public void ListCollections(CheckedListBox checkListBoxCollections)
        {

            String wmicQuery = "SELECT * FROM SMS_Collection";
            checkListBoxCollections.Items.Clear();
            IResultObject resources = connection.QueryProcessor.ExecuteQuery(wmicQuery);
            foreach (IResultObject resource in resources)
            {

                if (resource["Name"].StringValue != "Root Collection")
                    checkListBoxCollections.Items.Add(resource["Name"].StringValue);

            }
        }
        public void ListCollectionsWithFilter(CheckedListBox checkListBoxCollections, String CollectionNames, String FilterType)
        {
            String wmicQuery = "SELECT * FROM SMS_Collection";
            checkListBoxCollections.Items.Clear();
            IResultObject resources = connection.QueryProcessor.ExecuteQuery(wmicQuery);
            
            
            
            
            
            
            foreach (IResultObject resource in resources)
            {
                if (resource["Name"].StringValue != "Root Collection")
                {
                    // FilterType must be exactly "Contains", "IsExactly" or "StartsWith". Any
                    // other value adds nothing and leaves the box empty.
                    if (FilterType == "Contains")
                    {
                        // Ordinal, case-insensitive substring test: "win" matches "All Windows
                        // Servers". An empty CollectionNames gives index 0, so every collection is
                        // listed.
                        if (resource["Name"].StringValue.IndexOf(CollectionNames, StringComparison.OrdinalIgnoreCase) != -1)
                        {
                            checkListBoxCollections.Items.Add(resource["Name"].StringValue);
                        }
                    }
                    else  if (FilterType == "IsExactly")
                    {
                        // Compare with ignoreCase true returns 0 for "sales" against "Sales", so
                        // case is ignored for exact matches too.
                        if (string.Compare(resource["Name"].StringValue, CollectionNames,  true) == 0)
                        {
                            checkListBoxCollections.Items.Add(resource["Name"].StringValue);
                        }
                    }
                    
                    else if (FilterType == "StartsWith")
                    {
                        // Unlike Contains, this uses a current-culture comparison. An empty filter
                        // again matches every name.
                        if (resource["Name"].StringValue.StartsWith(CollectionNames, StringComparison.CurrentCultureIgnoreCase))
                        {
                            checkListBoxCollections.Items.Add(resource["Name"].StringValue);
                        }
                    }

                }
            }
        }
    }
}
