/*
 * Removes a client from each collection checked in a list box and asks each of those collections
 * to refresh. FindResourceID maps the NetBIOS name to a ResourceID, with 0 meaning not found. Only
 * when the ID is non-zero does RemoveClient look up every collection whose name equals a checked
 * item. For each one it deletes the direct rule for that ResourceID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.ManagementProvider;

namespace SCCM_Client_Injector
{
    class DeleteClientfromCollections
    {
        private WqlConnectionManager connection;
        public DeleteClientfromCollections(WqlConnectionManager WMIconnection)
        {
            connection = WMIconnection;
        }

        /// <summary>
        /// Same lookup as in the other classes: the last matching row's ResourceID, or 0 when the
        /// name is unknown.
        /// </summary>
        public int FindResourceID(string Client)
        {
            //Find the resourceid by querying NetbiosName of Client
            int resourceid = 0;      
            String ResourceIDQuery = "SELECT ResourceId FROM SMS_R_System WHERE NetbiosName ='" + WqlText.Escape(Client) + "'" ;
            IResultObject resources = connection.QueryProcessor.ExecuteQuery(ResourceIDQuery);
            foreach (IResultObject resource in resources)
            {
                resourceid = resource["ResourceID"].IntegerValue;

            }
            return resourceid;

        }
        public void RemoveClient(CheckedListBox checkedListBoxCollectionsMembership, String Client)
        {
            //Check if Client exists in SCCM
             int resourceid = FindResourceID(Client);
       
             if (resourceid !=0)
             {


                 //Remove the Client
                 foreach (String checkedItem in checkedListBoxCollectionsMembership.CheckedItems)
                 {
                     // Several collections can share a name, and each one returned is processed. A
                     // checked entry that matches no name returns no rows and is passed over, such
                     // as one carrying the " - (Query based membership)" suffix from
                     // ListMemberships.
                     string wmicQueryfilter = "SELECT * FROM SMS_Collection Where Name ='" + WqlText.Escape(checkedItem) + "'";
                     IResultObject Collections = connection.QueryProcessor.ExecuteQuery(wmicQueryfilter);
                     foreach (IResultObject Collection in Collections)
                     {

                         string CollectionID = Collection["CollectionID"].StringValue;
                         IResultObject collection = connection.GetInstance("SMS_Collection.CollectionID='" + CollectionID + "'");
                         IResultObject collectionRule = connection.CreateEmbeddedObjectInstance("SMS_CollectionRuleDirect");
                         collectionRule["ResourceID"].IntegerValue = resourceid;
                         Dictionary<string, object> inParams = new Dictionary<string, object>();
                         inParams.Add("collectionRule", collectionRule);
                         collection.ExecuteMethod("DeleteMemberShipRule", inParams);
                         Dictionary<string, object> refreshParams = new Dictionary<string, object>();
                         refreshParams.Add("IncludeSubCollections", false);
                         // The refresh covers this collection only, not collections beneath it.
                         collection.ExecuteMethod("RequestRefresh", refreshParams);

                     }

                 }


                 // Shown once after the loop whatever matched, including when nothing was checked
                 // or no collection name matched.
                 MessageBox.Show("Successfully removed the Client: " + Client + " from the Collections");
             }
             else
             {
                 MessageBox.Show("Client: " + Client + " does not exist in SCCM.");


             }
        }
       
    }
}
