/*
 * Adds a device, found by NetBIOS name, to each collection checked in a list box, by giving that
 * collection a direct membership rule and then asking it to refresh its membership. All WQL
 * queries and method calls go through the connection passed to the constructor. AddClient first
 * calls FindResourceID, then looks up each checked collection by name, and reports the outcome in
 * a message box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;

namespace SCCM_Client_Injector
{
    class AddClienttoCollections
    {
        WqlConnectionManager connection;

        public AddClienttoCollections (WqlConnectionManager WMIconnection)
              {
                  connection = WMIconnection;
              }

        /// <summary>
        /// Backslashes are doubled before quotes get a backslash, so the escape characters added
        /// for quotes are not doubled again; for example, O'Brien becomes O\'Brien. A null value is
        /// returned unchanged.
        /// </summary>
        private static string EscapeWql(string value)
        {
            if (value == null)
            {
                return value;
            }
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        public int FindResourceID(string Client)
        {
            // Stays 0 when no system matches, and callers read 0 as "not found". If several
            // systems share the name, the last row's ID is kept.
            int ResourceID = 0;
            string wqlQuery = "SELECT ResourceId FROM SMS_R_System WHERE NetbiosName ='" + EscapeWql(Client) + "'";
            IResultObject queryResults = connection.QueryProcessor.ExecuteQuery(wqlQuery);

            foreach (IResultObject resource in queryResults)
            {
                ResourceID = resource["ResourceID"].IntegerValue;
            }
            return ResourceID;
        }
        public void AddClient(CheckedListBox checkListBoxCollections, string Client)
        {
            int ResourceID = FindResourceID(Client);
            if (ResourceID != 0)
            {
                foreach (string s in checkListBoxCollections.CheckedItems)
                {
                    // A name that matches several collections adds the rule to each of them, and a
                    // name that matches none is skipped without any message.
                    string wqlQuery = "SELECT * FROM SMS_Collection Where Name ='" + EscapeWql(s) + "'";
                    IResultObject queryCollection = connection.QueryProcessor.ExecuteQuery(wqlQuery);

                    foreach (IResultObject Collection in queryCollection)
                    {
                        var collectionID = Collection["CollectionID"].StringValue;
                        // Gets the collection by its key path so that AddMembershipRule and
                        // RequestRefresh run on that instance.
                        IResultObject collection = connection.GetInstance("SMS_Collection.CollectionID='" + EscapeWql(collectionID) + "'");

                        // This code creates the rule.  
                        IResultObject inputCRDirect = connection.CreateInstance("SMS_CollectionRuleDirect");
                        inputCRDirect["ResourceClassName"].StringValue = "SMS_R_System";
                        inputCRDirect["ResourceID"].IntegerValue = ResourceID;
                        // The rule is named after the client name exactly as typed, not the
                        // escaped form.
                        inputCRDirect["RuleName"].StringValue = Client;

                        // Create method parameters to use in invoking the method. 
                        Dictionary<string, object> deviceRuleInParams = new Dictionary<string, object>();
                        deviceRuleInParams.Add("CollectionRule", inputCRDirect);

                        // Execute the method with the parameters
                        collection.ExecuteMethod("AddMembershipRule", deviceRuleInParams);

                        // Refresh Collection Membership
                        Dictionary<string, object> inParams = new Dictionary<string, object>();
                        // With false, only this collection is refreshed and not its
                        // subcollections.
                        inParams.Add("IncludeSubCollections", false);
                        collection.ExecuteMethod("RequestRefresh", inParams);
                    }
                }
            }
            else
            {
                MessageBox.Show("Client: " + Client + " does not exist in SCCM.");
            }
            // The success message appears whenever the resource was found, even if no collections
            // were checked or none matched by name.
            if (ResourceID != 0)
            {
                MessageBox.Show("Successfully added the Client: " + Client + " to the Collections");
                }
        }
    }
}
