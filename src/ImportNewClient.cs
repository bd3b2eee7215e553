/*
 * Adds a computer record to SCCM from a NetBIOS name and MAC address, then requests a collection
 * refresh. FindResourceID checks the name first. ImportClient imports only when that returns 0,
 * and otherwise reports that the client already exists. Depending on the RefreshAllCollections
 * flag, the refresh covers either collection SMS00001 alone or everything under COLLROOT.
 */
using System;
using System.Collections.Generic;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.ManagementProvider;

namespace SCCM_Client_Injector
{
    internal class ImportNewClient
    {
        private WqlConnectionManager connection;

        public ImportNewClient(WqlConnectionManager WMIconnection)
        {
            connection = WMIconnection;
        }
       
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
        /// <summary>
        /// RefreshAllCollections is compared with "no" exactly, so any other text takes the
        /// refresh-all branch. That includes "No", "yes" and null.
        /// </summary>
        public void ImportClient(String Client, String MACAddress, TextBox textBoxMACAddress, String RefreshAllCollections)
        {
           //Check if Client exists in SCCM
           int resourceid = FindResourceID(Client);
       
           if (resourceid ==0)
           {

               //Import the Client
               try
               {
                   // No SMBIOS GUID is passed, so only the name and MAC address describe the
                   // machine. OverwriteExistingRecord false asks that an existing record not be
                   // replaced.
                   Dictionary<string, object> importMachineEntryParams = new Dictionary<string, object>();
                   importMachineEntryParams.Add("NetbiosName", Client);
                   importMachineEntryParams.Add("SMBIOSGUID", null);
                   importMachineEntryParams.Add("MACAddress", MACAddress);

                   importMachineEntryParams.Add("OverwriteExistingRecord", false);

                   connection.ExecuteMethod("SMS_Site", "ImportMachineEntry", importMachineEntryParams);
                   // Cleared only once ImportMachineEntry returns without an exception, so a
                   // failed import leaves the typed MAC address in place for correction.
                   textBoxMACAddress.Text ="";
                   if (RefreshAllCollections=="no")
                   {
                       //Refreshing only collection SMS00001

                       IResultObject collection = connection.GetInstance("SMS_Collection.collectionId='SMS00001'");
                       Dictionary<string, object> refreshParams = new Dictionary<string, object>();
                       refreshParams.Add("IncludeSubCollections", false);
                       collection.ExecuteMethod("RequestRefresh", refreshParams);

                   }
                   else { 
                      //Refreshing all collections

                      IResultObject collection = connection.GetInstance("SMS_Collection.collectionId='COLLROOT'");
                      Dictionary<string, object> refreshParams = new Dictionary<string, object>();
                      refreshParams.Add("IncludeSubCollections", true);
                      collection.ExecuteMethod("RequestRefresh", refreshParams);

                   }

                   MessageBox.Show("Successfully imported the new Client: " + Client);

               }
               catch (SmsException)
               {
                   // An SmsException from either RequestRefresh call also lands here. By then the
                   // import has run and the MAC box has been cleared, so this message can follow a
                   // completed import.
                   MessageBox.Show("Failed to add the Client. Check the MAC Address.");
               }

           }
           else
           {
               MessageBox.Show("Client: " + Client + " already exists in SCCM.");
           }
        }
      
    
    }
}
