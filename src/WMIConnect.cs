/*
 * Opens a WqlConnectionManager to the given server and hands it back for the other classes to use.
 * An SmsException or UnauthorizedAccessException is shown in a message box and gives null, so
 * callers must check the result before use. Other exceptions propagate.
 */
using System;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;
using System.Windows.Forms;


namespace SCCM_Client_Injector
{
    class WMIConnect
    {
        public WqlConnectionManager Connect(string serverName, string userName, string userPassword)
        {
            try
            {
                SmsNamedValuesDictionary nameValues = new SmsNamedValuesDictionary();
                WqlConnectionManager connection = new WqlConnectionManager(nameValues);
                connection.Connect(serverName);
                return connection;
            }
            catch (SmsException ex)
            {
                MessageBox.Show("Failed to Connect. Error: " + ex.Message);
                return null;

            }
            catch (UnauthorizedAccessException authEx)
            {
                MessageBox.Show("Failed to authenticate. Error:" + authEx.Message);
                return null;
            }

        }
    }
}
