/*
 * A Windows Forms window for working with collections on a site server named in a text box.
 * Connect stores the server name in the current user's registry, opens a WqlConnectionManager and
 * lists collections in the upper checked list. Later clicks use that list and the client name to
 * filter collections, add the client to checked collections or import a new client by name and MAC
 * address. The lower checked list shows a client's memberships, and the client can be removed from
 * the checked ones. Every action passes the one shared connection to a helper object it creates
 * for that click.
 */
using System;
using System.Data;
using System.Linq;
using System.Drawing;
using System.Management;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using Microsoft.ConfigurationManagement.ManagementProvider;
using Microsoft.ConfigurationManagement.ManagementProvider.WqlQueryEngine;

namespace SCCM_Client_Injector
{
    /// <summary>
    /// Of the fields below, only WMIConnection, computer, userName and password carry state from
    /// one click to the next; the rest are controls built in InitializeComponent.
    /// </summary>
    public class Main : Form
    {
        private IContainer components;
        private Label label1;
        private TextBox textBoxClientName;
        private Button Connect;
        private CheckedListBox checkListBoxCollections;
        private Button buttonAddClienttoCollection;
        private Button buttonUncheckCollections;
        private Label label2;
        private TextBox textBoxSiteServer;
        private LinkLabel Feedback;
        private Panel panelFilter;
        private TextBox textBoxFilterCollections;
        private RadioButton radioButtonIsExactly;
        private RadioButton radioButtonContains;
        private RadioButton radioButtonStartsWith;
        private Button buttonFilter;
        private Label labelCollectionNames;
        private Button buttonShowAllCollections;
        private Label label3;
        private Button buttonShowCollectionMemberships;
        private Label LabelCollectionMembershipsofClient;
        private Button buttonClearList;
        private Label labelMembershipClientName;
        private Button buttonImportnewClient;
        private TextBox textBoxMACAddress;
        private Label labelMACAddress;
        private CheckBox checkBoxUpdateallCollectionmembershipsaftertheClientImport;
        private GroupBox groupBox1;
        private Label labelImportSettings;
        private Label labelCollectionSelection;
        private Label labelFormatExample;
        private CheckedListBox checkedListBoxCollectionsMembership;
        private Button buttonRemoveClientfromtheCollections;
        private Button buttonUncheckCollections2;

        /// <summary>
        /// Stays null until Connect succeeds. Each Connect click disposes the previous connection
        /// before it is replaced, and the form disposes the last one.
        /// </summary>
        private WqlConnectionManager WMIConnection;

        /// <summary>
        /// Disposes the components and the connection only when disposing is true, so the finalizer
        /// path touches neither managed object.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            if (disposing && (this.WMIConnection != null))
            {
                this.WMIConnection.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every action button starts with Enabled = false, and Connect_Click_1 turns them on. Both
        /// checked lists are Sorted with CheckOnClick, and Contains is the default filter mode.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxClientName = new System.Windows.Forms.TextBox();
            this.checkListBoxCollections = new System.Windows.Forms.CheckedListBox();
            this.Connect = new System.Windows.Forms.Button();
            this.buttonAddClienttoCollection = new System.Windows.Forms.Button();
            this.buttonUncheckCollections = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxSiteServer = new System.Windows.Forms.TextBox();
            this.Feedback = new System.Windows.Forms.LinkLabel();
            this.panelFilter = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.labelCollectionNames = new System.Windows.Forms.Label();
            this.textBoxFilterCollections = new System.Windows.Forms.TextBox();
            this.radioButtonIsExactly = new System.Windows.Forms.RadioButton();
            this.radioButtonContains = new System.Windows.Forms.RadioButton();
            this.radioButtonStartsWith = new System.Windows.Forms.RadioButton();
            this.buttonShowAllCollections = new System.Windows.Forms.Button();
            this.buttonFilter = new System.Windows.Forms.Button();
            this.buttonShowCollectionMemberships = new System.Windows.Forms.Button();
            this.LabelCollectionMembershipsofClient = new System.Windows.Forms.Label();
            this.buttonClearList = new System.Windows.Forms.Button();
            this.labelMembershipClientName = new System.Windows.Forms.Label();
            this.buttonImportnewClient = new System.Windows.Forms.Button();
            this.textBoxMACAddress = new System.Windows.Forms.TextBox();
            this.labelMACAddress = new System.Windows.Forms.Label();
            this.checkBoxUpdateallCollectionmembershipsaftertheClientImport = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelFormatExample = new System.Windows.Forms.Label();
            this.labelImportSettings = new System.Windows.Forms.Label();
            this.labelCollectionSelection = new System.Windows.Forms.Label();
            this.checkedListBoxCollectionsMembership = new System.Windows.Forms.CheckedListBox();
            this.buttonRemoveClientfromtheCollections = new System.Windows.Forms.Button();
            this.buttonUncheckCollections2 = new System.Windows.Forms.Button();
            this.panelFilter.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(40, 27);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(67, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Client Name:";
            // 
            // textBoxClientName
            // 
            this.textBoxClientName.Location = new System.Drawing.Point(124, 24);
            this.textBoxClientName.Name = "textBoxClientName";
            this.textBoxClientName.Size = new System.Drawing.Size(100, 20);
            this.textBoxClientName.TabIndex = 1;
            this.textBoxClientName.TextChanged += new System.EventHandler(this.ClientName_TextChanged_1);
            // 
            // checkListBoxCollections
            // 
            this.checkListBoxCollections.CheckOnClick = true;
            this.checkListBoxCollections.FormattingEnabled = true;
            this.checkListBoxCollections.Location = new System.Drawing.Point(41, 234);
            this.checkListBoxCollections.Name = "checkListBoxCollections";
            this.checkListBoxCollections.Size = new System.Drawing.Size(485, 229);
            this.checkListBoxCollections.Sorted = true;
            this.checkListBoxCollections.TabIndex = 2;
            this.checkListBoxCollections.SelectedIndexChanged += new System.EventHandler(this.checkListBoxCollections_SelectedIndexChanged);
            // 
            // Connect
            // 
            this.Connect.Location = new System.Drawing.Point(555, 22);
            this.Connect.Name = "Connect";
            this.Connect.Size = new System.Drawing.Size(158, 23);
            this.Connect.TabIndex = 3;
            this.Connect.Text = "Connect";
            this.Connect.UseVisualStyleBackColor = true;
            this.Connect.Click += new System.EventHandler(this.Connect_Click_1);
            // 
            // buttonAddClienttoCollection
            // 
            this.buttonAddClienttoCollection.Enabled = false;
            this.buttonAddClienttoCollection.Location = new System.Drawing.Point(555, 234);
            this.buttonAddClienttoCollection.Name = "buttonAddClienttoCollection";
            this.buttonAddClienttoCollection.Size = new System.Drawing.Size(158, 23);
            this.buttonAddClienttoCollection.TabIndex = 4;
            this.buttonAddClienttoCollection.Text = "Add Client to the Collections";
            this.buttonAddClienttoCollection.UseVisualStyleBackColor = true;
            this.buttonAddClienttoCollection.Click += new System.EventHandler(this.buttonAddClienttoCollection_Click);
            // 
            // buttonUncheckCollections
            // 
            this.buttonUncheckCollections.Enabled = false;
            this.buttonUncheckCollections.Location = new System.Drawing.Point(555, 274);
            this.buttonUncheckCollections.Name = "buttonUncheckCollections";
            this.buttonUncheckCollections.Size = new System.Drawing.Size(158, 23);
            this.buttonUncheckCollections.TabIndex = 5;
            this.buttonUncheckCollections.Text = "Uncheck Collections";
            this.buttonUncheckCollections.UseVisualStyleBackColor = true;
            this.buttonUncheckCollections.Click += new System.EventHandler(this.buttonUncheckCollections_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(271, 27);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(62, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Site Server:";
            // 
            // textBoxSiteServer
            // 
            this.textBoxSiteServer.Location = new System.Drawing.Point(339, 24);
            this.textBoxSiteServer.Name = "textBoxSiteServer";
            this.textBoxSiteServer.Size = new System.Drawing.Size(186, 20);
            this.textBoxSiteServer.TabIndex = 7;
            this.textBoxSiteServer.TextChanged += new System.EventHandler(this.SiteServer_TextChanged);
            // 
            // Feedback
            // 
            this.Feedback.AutoSize = true;
            this.Feedback.Location = new System.Drawing.Point(658, 829);
            this.Feedback.Name = "Feedback";
            this.Feedback.Size = new System.Drawing.Size(55, 13);
            this.Feedback.TabIndex = 8;
            this.Feedback.TabStop = true;
            this.Feedback.Text = "Feedback";
            this.Feedback.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.Feedback_LinkClicked);
            // 
            // panelFilter
            // 
            this.panelFilter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelFilter.Controls.Add(this.label3);
            this.panelFilter.Controls.Add(this.labelCollectionNames);
            this.panelFilter.Controls.Add(this.textBoxFilterCollections);
            this.panelFilter.Controls.Add(this.radioButtonIsExactly);
            this.panelFilter.Controls.Add(this.radioButtonContains);
            this.panelFilter.Controls.Add(this.radioButtonStartsWith);
            this.panelFilter.Location = new System.Drawing.Point(41, 462);
            this.panelFilter.Name = "panelFilter";
            this.panelFilter.Size = new System.Drawing.Size(485, 112);
            this.panelFilter.TabIndex = 9;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 4);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(71, 13);
            this.label3.TabIndex = 17;
            this.label3.Text = "Filter Options:";
            // 
            // labelCollectionNames
            // 
            this.labelCollectionNames.AutoSize = true;
            this.labelCollectionNames.Location = new System.Drawing.Point(10, 60);
            this.labelCollectionNames.Name = "labelCollectionNames";
            this.labelCollectionNames.Size = new System.Drawing.Size(112, 13);
            this.labelCollectionNames.TabIndex = 15;
            this.labelCollectionNames.Text = "Collection Filter Name:";
            // 
            // textBoxFilterCollections
            // 
            this.textBoxFilterCollections.Location = new System.Drawing.Point(11, 77);
            this.textBoxFilterCollections.Name = "textBoxFilterCollections";
            this.textBoxFilterCollections.Size = new System.Drawing.Size(460, 20);
            this.textBoxFilterCollections.TabIndex = 14;
            // 
            // radioButtonIsExactly
            // 
            this.radioButtonIsExactly.AutoSize = true;
            this.radioButtonIsExactly.Location = new System.Drawing.Point(189, 28);
            this.radioButtonIsExactly.Name = "radioButtonIsExactly";
            this.radioButtonIsExactly.Size = new System.Drawing.Size(75, 17);
            this.radioButtonIsExactly.TabIndex = 13;
            this.radioButtonIsExactly.Text = "Is (exactly)";
            this.radioButtonIsExactly.UseVisualStyleBackColor = true;
            // 
            // radioButtonContains
            // 
            this.radioButtonContains.AutoSize = true;
            this.radioButtonContains.Checked = true;
            this.radioButtonContains.Location = new System.Drawing.Point(105, 28);
            this.radioButtonContains.Name = "radioButtonContains";
            this.radioButtonContains.Size = new System.Drawing.Size(66, 17);
            this.radioButtonContains.TabIndex = 12;
            this.radioButtonContains.TabStop = true;
            this.radioButtonContains.Text = "Contains";
            this.radioButtonContains.UseVisualStyleBackColor = true;
            // 
            // radioButtonStartsWith
            // 
            this.radioButtonStartsWith.AutoSize = true;
            this.radioButtonStartsWith.Location = new System.Drawing.Point(11, 27);
            this.radioButtonStartsWith.Name = "radioButtonStartsWith";
            this.radioButtonStartsWith.Size = new System.Drawing.Size(74, 17);
            this.radioButtonStartsWith.TabIndex = 11;
            this.radioButtonStartsWith.Text = "Starts with";
            this.radioButtonStartsWith.UseVisualStyleBackColor = true;
            // 
            // buttonShowAllCollections
            // 
            this.buttonShowAllCollections.Enabled = false;
            this.buttonShowAllCollections.Location = new System.Drawing.Point(555, 501);
            this.buttonShowAllCollections.Name = "buttonShowAllCollections";
            this.buttonShowAllCollections.Size = new System.Drawing.Size(158, 23);
            this.buttonShowAllCollections.TabIndex = 16;
            this.buttonShowAllCollections.Text = "Show All Collections";
            this.buttonShowAllCollections.UseVisualStyleBackColor = true;
            this.buttonShowAllCollections.Click += new System.EventHandler(this.buttonShowAllCollections_Click);
            // 
            // buttonFilter
            // 
            this.buttonFilter.Enabled = false;
            this.buttonFilter.Location = new System.Drawing.Point(555, 462);
            this.buttonFilter.Name = "buttonFilter";
            this.buttonFilter.Size = new System.Drawing.Size(158, 23);
            this.buttonFilter.TabIndex = 10;
            this.buttonFilter.Text = "Filter";
            this.buttonFilter.UseVisualStyleBackColor = true;
            this.buttonFilter.Click += new System.EventHandler(this.buttonFilter_Click);
            // 
            // buttonShowCollectionMemberships
            // 
            this.buttonShowCollectionMemberships.AutoSize = true;
            this.buttonShowCollectionMemberships.Enabled = false;
            this.buttonShowCollectionMemberships.Location = new System.Drawing.Point(555, 617);
            this.buttonShowCollectionMemberships.Name = "buttonShowCollectionMemberships";
            this.buttonShowCollectionMemberships.Size = new System.Drawing.Size(158, 23);
            this.buttonShowCollectionMemberships.TabIndex = 11;
            this.buttonShowCollectionMemberships.Text = "Show Collection Memberships";
            this.buttonShowCollectionMemberships.UseVisualStyleBackColor = true;
            this.buttonShowCollectionMemberships.Click += new System.EventHandler(this.buttonShowCollectionMemberships_Click);
            // 
            // LabelCollectionMembershipsofClient
            // 
            this.LabelCollectionMembershipsofClient.AutoSize = true;
            this.LabelCollectionMembershipsofClient.Location = new System.Drawing.Point(40, 600);
            this.LabelCollectionMembershipsofClient.Name = "LabelCollectionMembershipsofClient";
            this.LabelCollectionMembershipsofClient.Size = new System.Drawing.Size(179, 13);
            this.LabelCollectionMembershipsofClient.TabIndex = 13;
            this.LabelCollectionMembershipsofClient.Text = "Collection memberships of the Client:";
            // 
            // buttonClearList
            // 
            this.buttonClearList.Enabled = false;
            this.buttonClearList.Location = new System.Drawing.Point(555, 753);
            this.buttonClearList.Name = "buttonClearList";
            this.buttonClearList.Size = new System.Drawing.Size(158, 23);
            this.buttonClearList.TabIndex = 14;
            this.buttonClearList.Text = "Clear List";
            this.buttonClearList.UseVisualStyleBackColor = true;
            this.buttonClearList.Click += new System.EventHandler(this.buttonClearList_Click);
            // 
            // labelMembershipClientName
            // 
            this.labelMembershipClientName.AutoSize = true;
            this.labelMembershipClientName.Location = new System.Drawing.Point(214, 600);
            this.labelMembershipClientName.Name = "labelMembershipClientName";
            this.labelMembershipClientName.Size = new System.Drawing.Size(10, 13);
            this.labelMembershipClientName.TabIndex = 15;
            this.labelMembershipClientName.Text = "-";
            this.labelMembershipClientName.Click += new System.EventHandler(this.labelMembershipClientName_Click);
            // 
            // buttonImportnewClient
            // 
            this.buttonImportnewClient.Enabled = false;
            this.buttonImportnewClient.Location = new System.Drawing.Point(555, 83);
            this.buttonImportnewClient.Name = "buttonImportnewClient";
            this.buttonImportnewClient.Size = new System.Drawing.Size(158, 37);
            this.buttonImportnewClient.TabIndex = 18;
            this.buttonImportnewClient.Text = "Import new Client to All Systems Collection";
            this.buttonImportnewClient.UseVisualStyleBackColor = true;
            this.buttonImportnewClient.Click += new System.EventHandler(this.buttonImportnewClient_Click);
            // 
            // textBoxMACAddress
            // 
            this.textBoxMACAddress.Location = new System.Drawing.Point(83, 19);
            this.textBoxMACAddress.Name = "textBoxMACAddress";
            this.textBoxMACAddress.Size = new System.Drawing.Size(100, 20);
            this.textBoxMACAddress.TabIndex = 19;
            this.textBoxMACAddress.TextChanged += new System.EventHandler(this.textBoxMACAddress_TextChanged);
            // 
            // labelMACAddress
            // 
            this.labelMACAddress.AutoSize = true;
            this.labelMACAddress.Location = new System.Drawing.Point(3, 22);
            this.labelMACAddress.Name = "labelMACAddress";
            this.labelMACAddress.Size = new System.Drawing.Size(74, 13);
            this.labelMACAddress.TabIndex = 20;
            this.labelMACAddress.Text = "MAC Address:";
            this.labelMACAddress.Click += new System.EventHandler(this.labelMACAddress_Click);
            // 
            // checkBoxUpdateallCollectionmembershipsaftertheClientImport
            // 
            this.checkBoxUpdateallCollectionmembershipsaftertheClientImport.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxUpdateallCollectionmembershipsaftertheClientImport.Location = new System.Drawing.Point(3, 45);
            this.checkBoxUpdateallCollectionmembershipsaftertheClientImport.Name = "checkBoxUpdateallCollectionmembershipsaftertheClientImport";
            this.checkBoxUpdateallCollectionmembershipsaftertheClientImport.Size = new System.Drawing.Size(94, 70);
            this.checkBoxUpdateallCollectionmembershipsaftertheClientImport.TabIndex = 21;
            this.checkBoxUpdateallCollectionmembershipsaftertheClientImport.Text = "Update all Collection memberships";
            this.checkBoxUpdateallCollectionmembershipsaftertheClientImport.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelFormatExample);
            this.groupBox1.Controls.Add(this.checkBoxUpdateallCollectionmembershipsaftertheClientImport);
            this.groupBox1.Controls.Add(this.textBoxMACAddress);
            this.groupBox1.Controls.Add(this.labelMACAddress);
            this.groupBox1.Location = new System.Drawing.Point(41, 77);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(485, 120);
            this.groupBox1.TabIndex = 22;
            this.groupBox1.TabStop = false;
            this.groupBox1.Enter += new System.EventHandler(this.groupBox1_Enter);
            // 
            // labelFormatExample
            // 
            this.labelFormatExample.AutoSize = true;
            this.labelFormatExample.Location = new System.Drawing.Point(189, 22);
            this.labelFormatExample.Name = "labelFormatExample";
            this.labelFormatExample.Size = new System.Drawing.Size(76, 13);
            this.labelFormatExample.TabIndex = 22;
            this.labelFormatExample.Text = "(Use \":\" or \"-\")";
            // 
            // labelImportSettings
            // 
            this.labelImportSettings.AutoSize = true;
            this.labelImportSettings.Location = new System.Drawing.Point(40, 64);
            this.labelImportSettings.Name = "labelImportSettings";
            this.labelImportSettings.Size = new System.Drawing.Size(80, 13);
            this.labelImportSettings.TabIndex = 23;
            this.labelImportSettings.Text = "Import Settings:";
            // 
            // labelCollectionSelection
            // 
            this.labelCollectionSelection.AutoSize = true;
            this.labelCollectionSelection.Location = new System.Drawing.Point(40, 216);
            this.labelCollectionSelection.Name = "labelCollectionSelection";
            this.labelCollectionSelection.Size = new System.Drawing.Size(101, 13);
            this.labelCollectionSelection.TabIndex = 24;
            this.labelCollectionSelection.Text = "Collection selection:";
            // 
            // checkedListBoxCollectionsMembership
            // 
            this.checkedListBoxCollectionsMembership.CheckOnClick = true;
            this.checkedListBoxCollectionsMembership.FormattingEnabled = true;
            this.checkedListBoxCollectionsMembership.Location = new System.Drawing.Point(41, 619);
            this.checkedListBoxCollectionsMembership.Name = "checkedListBoxCollectionsMembership";
            this.checkedListBoxCollectionsMembership.Size = new System.Drawing.Size(485, 229);
            this.checkedListBoxCollectionsMembership.Sorted = true;
            this.checkedListBoxCollectionsMembership.TabIndex = 2;
            this.checkedListBoxCollectionsMembership.SelectedIndexChanged += new System.EventHandler(this.checkedListBoxCollectionsMembership_SelectedIndexChanged);
            // 
            // buttonRemoveClientfromtheCollections
            // 
            this.buttonRemoveClientfromtheCollections.Enabled = false;
            this.buttonRemoveClientfromtheCollections.Location = new System.Drawing.Point(555, 657);
            this.buttonRemoveClientfromtheCollections.Name = "buttonRemoveClientfromtheCollections";
            this.buttonRemoveClientfromtheCollections.Size = new System.Drawing.Size(158, 38);
            this.buttonRemoveClientfromtheCollections.TabIndex = 26;
            this.buttonRemoveClientfromtheCollections.Text = "Remove Client from the Collections";
            this.buttonRemoveClientfromtheCollections.UseVisualStyleBackColor = true;
            this.buttonRemoveClientfromtheCollections.Click += new System.EventHandler(this.buttonRemoveClientfromtheCollections_Click);
            // 
            // buttonUncheckCollections2
            // 
            this.buttonUncheckCollections2.Enabled = false;
            this.buttonUncheckCollections2.Location = new System.Drawing.Point(555, 713);
            this.buttonUncheckCollections2.Name = "buttonUncheckCollections2";
            this.buttonUncheckCollections2.Size = new System.Drawing.Size(158, 23);
            this.buttonUncheckCollections2.TabIndex = 27;
            this.buttonUncheckCollections2.Text = "UncheckCollections";
            this.buttonUncheckCollections2.UseVisualStyleBackColor = true;
            this.buttonUncheckCollections2.Click += new System.EventHandler(this.buttonUncheckCollections2_Click);
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(753, 869);
            this.Controls.Add(this.buttonUncheckCollections2);
            this.Controls.Add(this.buttonRemoveClientfromtheCollections);
            this.Controls.Add(this.checkedListBoxCollectionsMembership);
            this.Controls.Add(this.labelCollectionSelection);
            this.Controls.Add(this.labelImportSettings);
            this.Controls.Add(this.buttonImportnewClient);
            this.Controls.Add(this.buttonShowAllCollections);
            this.Controls.Add(this.labelMembershipClientName);
            this.Controls.Add(this.buttonClearList);
            this.Controls.Add(this.buttonFilter);
            this.Controls.Add(this.LabelCollectionMembershipsofClient);
            this.Controls.Add(this.buttonShowCollectionMemberships);
            this.Controls.Add(this.panelFilter);
            this.Controls.Add(this.Feedback);
            this.Controls.Add(this.textBoxSiteServer);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.buttonUncheckCollections);
            this.Controls.Add(this.buttonAddClienttoCollection);
            this.Controls.Add(this.Connect);
            this.Controls.Add(this.checkListBoxCollections);
            this.Controls.Add(this.textBoxClientName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Main";
            this.Text = "SCCM Client Injector";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.panelFilter.ResumeLayout(false);
            this.panelFilter.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        //User inputs
        private string computer = "";
        /// <summary>
        /// Passed to the connect call as they stand; nothing in this form assigns them, so they
        /// keep their empty initial values.
        /// </summary>
        private string userName = "";
        private string password = "";

        /// <summary>
        /// InitializeComponent must run first, because the lines after it write to text boxes that
        /// it creates.
        /// </summary>
        public Main()
        {
            InitializeComponent();

            textBoxFilterCollections.Text = "";

            // CreateSubKey opens the key if it exists and creates it otherwise, so this also works
            // on first run.
            Microsoft.Win32.RegistryKey toolsKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\SCCM Toolbox\\SCCM Client Injector");
            // On first run the Server value is absent, GetValue returns null and the site server
            // box shows empty.
            computer = (string)toolsKey.GetValue("Server");
            toolsKey.Close();
            textBoxSiteServer.Text = computer;
        }

        private void ClientName_TextChanged(object sender, EventArgs e)
        {

        }

        private void Form1_Load(object sender, EventArgs e)
        {

        }


        private void checkedListCollections_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void Connect_Click(object sender, EventArgs e)
        {

        }

        private void Connect_Click_1(object sender, EventArgs e)
        {
            // The name is saved before connecting, so it is remembered even when the connection
            // attempt fails.
            computer = textBoxSiteServer.Text;
           
            Microsoft.Win32.RegistryKey toolsKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\SCCM Toolbox\\SCCM Client Injector");
            toolsKey.SetValue("Server", computer);
            toolsKey.Close();
       
            WMIConnect wmiConnect = new WMIConnect();
            // The old connection is disposed before the new attempt. If Connect returns null, the
            // field ends up null and the buttons enabled earlier stay enabled; this is why each
            // handler checks for null.
            if (WMIConnection != null)
            {
                WMIConnection.Dispose();
            }
            WMIConnection = wmiConnect.Connect(computer, userName, password);

            if (WMIConnection != null)
            {
                // The collection list is reloaded right away so it matches the server just
                // connected.
                LoadCollections loadCollections = new LoadCollections(WMIConnection);
                loadCollections.ListCollections(checkListBoxCollections);

                //Enable controls
                buttonImportnewClient.Enabled = true;
                buttonAddClienttoCollection.Enabled = true;
                buttonUncheckCollections.Enabled = true;
                buttonFilter.Enabled = true;
                buttonShowCollectionMemberships.Enabled = true;
                buttonClearList.Enabled = true;
                buttonShowAllCollections.Enabled = true;
                buttonRemoveClientfromtheCollections.Enabled = true;
                buttonUncheckCollections2.Enabled = true;
            }
        }

        private void checkListBoxCollections_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the selection at once means a click only toggles the check mark and no row
            // stays highlighted.
            checkListBoxCollections.SelectedItems.Clear();
        }

        private void buttonAddClienttoCollection_Click(object sender, EventArgs e)
        {
            if (WMIConnection != null)
            {
                string ClientName = textBoxClientName.Text;
                // The name is upper-cased before the empty check. An empty box stays empty and is
                // rejected, but a name made only of spaces passes.
                ClientName = ClientName.ToUpper();
                if (ClientName != "")
                {
                    AddClienttoCollections addClienttoCollections = new AddClienttoCollections(WMIConnection);
                    addClienttoCollections.AddClient(checkListBoxCollections, ClientName);
                }
                else
                {
                    MessageBox.Show("Please define a Client Name.");
                }
            }
            else
            {
                MessageBox.Show("Please connect first.");
            }
        }

        private void ClientName_TextChanged_1(object sender, EventArgs e)
        {

        }

        private void SiteServer_TextChanged(object sender, EventArgs e)
        {

        }

        private void Feedback_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string targetURL = "mailto:feedback@toolbox.example";

            System.Diagnostics.Process.Start(targetURL);
        }

        private void buttonUncheckCollections_Click(object sender, EventArgs e)
        {
            checkListBoxCollections.ClearSelected();
            // CheckedIndices is copied into an ArrayList first, because unchecking an item changes
            // the live collection while the loop walks it.
            IEnumerator ienum = new ArrayList(checkListBoxCollections.CheckedIndices).GetEnumerator();

            while (ienum.MoveNext())
            {
                int index = (int)ienum.Current;
                checkListBoxCollections.SetItemChecked(index, false);
            }

        }

        private void buttonFilter_Click(object sender, EventArgs e)
        {
            if (WMIConnection != null)
            {
                string selectedFilter = textBoxFilterCollections.Text;
                if (selectedFilter != "")
                {
                    LoadCollections loadCollections = new LoadCollections(WMIConnection);
                    // Passes one of three mode strings: "StartsWith", "Contains" or "IsExactly".
                    // The radio buttons share one panel and Contains starts checked, so one mode
                    // is normally set; if none is checked, the click does nothing.
                    if (radioButtonStartsWith.Checked)
                    {
                        loadCollections.ListCollectionsWithFilter(checkListBoxCollections, selectedFilter, "StartsWith");
                    }
                    else
                    {
                        if (radioButtonContains.Checked)
                        {
                            loadCollections.ListCollectionsWithFilter(checkListBoxCollections, selectedFilter, "Contains");
                        }
                        else
                        {
                            if (radioButtonIsExactly.Checked)
                            {
                                loadCollections.ListCollectionsWithFilter(checkListBoxCollections, selectedFilter, "IsExactly");
                            }
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Please enter a Collection filter name.");
                }
            }
            else
            {
                MessageBox.Show("Please connect first.");
            }
        }

        private void buttonShowAllCollections_Click(object sender, EventArgs e)
        {
            if (WMIConnection != null)
            {
                // Clearing the filter text keeps the box in step with the unfiltered list that
                // follows.
                textBoxFilterCollections.Text = "";
                LoadCollections loadCollections = new LoadCollections(WMIConnection);
                loadCollections.ListCollections(checkListBoxCollections);
            }
            else
            {
                MessageBox.Show("Please connect first.");
            }
        }

        private void buttonShowCollectionMemberships_Click(object sender, EventArgs e)
        {
            if (WMIConnection != null)
            {
                string ClientName = textBoxClientName.Text;
                ClientName = ClientName.ToUpper();
                if (ClientName != "")
                {
                    CollectionMemberships collectionMemberships = new CollectionMemberships(WMIConnection);
                    // Both the membership list and the client name label are passed in. Clear List
                    // and a removal reset the label to "-".
                    collectionMemberships.ListMemberships(checkedListBoxCollectionsMembership, ClientName, labelMembershipClientName);
                }
                else
                {
                    MessageBox.Show("Please define a Client Name.");
                }
            }
            else
            {
                MessageBox.Show("Please connect first.");
            }
        }

        private void buttonClearList_Click(object sender, EventArgs e)
        {
            checkedListBoxCollectionsMembership.Items.Clear();
            labelMembershipClientName.Text = "-";
        }

        private void buttonImportnewClient_Click(object sender, EventArgs e)
        {
            if (WMIConnection != null)
            {
                string ClientName = textBoxClientName.Text;
                ClientName = ClientName.ToUpper();
                string MACAddress = textBoxMACAddress.Text;
                MACAddress = MACAddress.ToUpper();
                // Only case and separator are normalized, so "aa-bb-cc-dd-ee-ff" becomes
                // "AA:BB:CC:DD:EE:FF" before it is passed on.
                MACAddress = MACAddress.Replace("-", ":");

                // The check box state is passed to ImportClient as the string "yes" or "no", not
                // as a bool.
                string RefreshAllCollections;
                if (checkBoxUpdateallCollectionmembershipsaftertheClientImport.Checked)
                {
                    RefreshAllCollections = "yes";

                }
                else
                {
                    RefreshAllCollections = "no";
                }

                // Both values are checked after normalizing, so an empty MAC box is still caught
                // here.
                if (ClientName != "" && MACAddress != "")
                {
                    // The MAC text box itself is passed along with the normalized string.
                    ImportNewClient importNewClient = new ImportNewClient(WMIConnection);
                    importNewClient.ImportClient(ClientName, MACAddress, textBoxMACAddress, RefreshAllCollections);
                }
                else
                {
                    MessageBox.Show("Please define a Client Name and a valid MAC Address.");
                }
            }
            else
            {
                MessageBox.Show("Please connect first.");
            }
        }

        private void labelMACAddress_Click(object sender, EventArgs e)
        {

        }

        private void textBoxMACAddress_TextChanged(object sender, EventArgs e)
        {

        }

        private void checkedListBoxCollectionsMembership_SelectedIndexChanged(object sender, EventArgs e)
        {
            string selectedString = checkedListBoxCollectionsMembership.SelectedItem.ToString();
            int checkboxindex = checkedListBoxCollectionsMembership.SelectedIndex;
            // A row whose text carries the query-based suffix cannot be checked for removal: it is
            // unchecked at once and a message explains why. Rows without that suffix keep their
            // check.
            if (selectedString.Contains(" - (Query based membership)"))
            {
                MessageBox.Show("Membership rule type is not \"Direct\"!");
                checkedListBoxCollectionsMembership.SetItemChecked(checkboxindex, false);
            }
            try
            {
                checkedListBoxCollectionsMembership.SelectedItems.Clear();
            }
            catch
            {

            }
        }

        private void buttonRemoveClientfromtheCollections_Click(object sender, EventArgs e)
        {
            if (WMIConnection != null)
            {
                string ClientName = textBoxClientName.Text;
                ClientName = ClientName.ToUpper();
                if (ClientName != "")
                {
                    DeleteClientfromCollections deleteClientfromCollections = new DeleteClientfromCollections(WMIConnection);
                    // The list is cleared and the label reset after removal, so the user must show
                    // memberships again to see the result.
                    deleteClientfromCollections.RemoveClient(checkedListBoxCollectionsMembership, ClientName);
                    checkedListBoxCollectionsMembership.Items.Clear();
                    labelMembershipClientName.Text = "-";
                }
                else
                {
                    MessageBox.Show("Please define a Client Name.");
                }
            }
            else
            {
                MessageBox.Show("Please connect first.");
            }
        }

        private void buttonUncheckCollections2_Click(object sender, EventArgs e)
        {
            checkedListBoxCollectionsMembership.ClearSelected();
            // Same snapshot as the upper list's uncheck button: the indices are copied before the
            // checks are cleared.
            IEnumerator ienum = new ArrayList(checkedListBoxCollectionsMembership.CheckedIndices).GetEnumerator();

            while (ienum.MoveNext())
            {
                int index = (int)ienum.Current;
                checkedListBoxCollectionsMembership.SetItemChecked(index, false);
            }
        }

        private void labelMembershipClientName_Click(object sender, EventArgs e)
        {

        }

        private void groupBox1_Enter(object sender, EventArgs e)
        {

        }
    }
}
