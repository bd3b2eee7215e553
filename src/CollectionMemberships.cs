/*
 * Lists the collections a client belongs to, labelling each membership as direct or query based.
 * FindResourceID turns the NetBIOS name into a ResourceID, with 0 meaning not found.
 * ListMemberships then reads the client's SMS_CollectionMember_a rows and loads each collection's
 * CollectionRules to pick the label. It writes the sorted names into the checked list box.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using System.Windows.Forms;
using Microsoft.ConfigurationManagement.ManagementProvider;

namespace SCCM_Client_Injector
{
    class CollectionMemberships
    {
       private WqlConnectionManager connection;
       public CollectionMemberships(WqlConnectionManager WMIconnection)
       {
           connection = WMIconnection;
       }
       /// <summary>
       /// Returns the ResourceID of the last row the query yields, so with duplicate NetBIOS names
       /// the last record wins. No rows leaves 0, which callers treat as "not in SCCM". Escape
       /// keeps a quote in the name from ending the literal.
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


       List<string> CollectionList;

       public void ListMemberships(CheckedListBox checkedListBoxCollectionsMembership, string Client, Label labelMembershipClientName)
       {
           //Check if Client exists in SCCM
           int resourceid = FindResourceID(Client);
       
           if (resourceid !=0)
           {

               //Retrieve the memberships
              string CollectionMembersQuery = "SELECT * FROM SMS_CollectionMember_a where ResourceID ='" + resourceid + "'";
              checkedListBoxCollectionsMembership.Items.Clear();
              labelMembershipClientName.Text = Client;
              IResultObject CollectionMembers = connection.QueryProcessor.ExecuteQuery(CollectionMembersQuery);
              CollectionList = new List<string>();

             foreach (IResultObject CollectionMember in CollectionMembers)
             {
                 // Stays empty unless a direct rule names this client, and then the collection
                 // gets the query-based label.
                 String RuleNameExists = "";
                 String CollectionRuleClassName = "SMS_R_System";
                 
                 
                 String CollectionID = CollectionMember["CollectionID"].StringValue;
                 IResultObject collection = connection.GetInstance("SMS_Collection.CollectionID='" + CollectionID + "'");
                IList<IResultObject> colRules = collection.GetArrayItems("CollectionRules");
                foreach (IResultObject colRule in colRules)
                {
                   
                    // A rule missing RuleName or ResourceClassName, or any other error reading it,
                    // is skipped rather than stopping the listing.
                    try
                    {
                        // Equals is case-sensitive, so a direct rule named "pc01" for client
                        // "PC01" does not count, and that collection is shown as query based.
                        if (colRule["RuleName"].StringValue.Equals(Client) && colRule["ResourceClassName"].StringValue.Equals(CollectionRuleClassName))
                        {
                            RuleNameExists = "true";
                        }
                    }
                    catch {}
                    
                }

                if (RuleNameExists == "true")
                {
                    CollectionList.Add(collection["Name"].StringValue);
                }
                else
                {
                    CollectionList.Add(collection["Name"].StringValue + " - (Query based membership)");
                }

             }
             //Sorting the list
             CollectionList.Sort();
             foreach (String item in CollectionList)
             {
                 checkedListBoxCollectionsMembership.Items.Add(item);


             }

             // CollectionList is recreated at the start of each listing, so clearing it only drops
             // strings the list box already holds.
             CollectionList.Clear();
          
           }
           else
           {
               MessageBox.Show("Client: " + Client + " does not exist in SCCM.");
           }

       }
    }
}
