/*
 * Tests the window end to end against the file-backed site. xUnit builds a new instance for each
 * test, so the constructor copies the example CM01.xml into a fresh temp folder, points SCCM_SITES
 * at it and shows a new Main, and Dispose removes both. Each test fills controls found by name,
 * presses buttons through Click, and checks either the window's lists or the site file read again
 * from disk. Most tests call Connect first, and a failed connect leaves the action buttons
 * disabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace SCCM_Client_Injector.Tests
{
    /// <summary>
    /// Drives the window as Program starts it, each test against its own copy of the example site.
    /// </summary>
    public class MainWindowTests : IDisposable
    {
        /// <summary>
        /// The nine buttons that stay disabled after a failed connection and are enabled after a
        /// successful one.
        /// </summary>
        private static readonly string[] ActionButtons = { "buttonImportnewClient", "buttonAddClienttoCollection", "buttonUncheckCollections", "buttonFilter", "buttonShowCollectionMemberships", "buttonClearList", "buttonShowAllCollections", "buttonRemoveClientfromtheCollections", "buttonUncheckCollections2" };
        /// <summary>
        /// The collection names of the example site, in the order the window lists them after
        /// connecting or after Show all.
        /// </summary>
        private static readonly string[] AllCollections = { "All Systems", "Lab Computers", "Microsoft Office Updates", "Office", "Office 2019", "Servers" };
        /// <summary>
        /// A random folder under the temp path, so every test works on its own copy of the site.
        /// </summary>
        private readonly string sites = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly Main main;

        public MainWindowTests()
        {
            Directory.CreateDirectory(sites);
            // The example site sits next to the test assembly under sites; only the copy is
            // changed by the window, so one test cannot affect another.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sites", "CM01.xml"), SiteFile);
            // The variable is process-wide, so each constructor points it at its own folder before
            // the window is built and before Connect reads it to find CM01.xml.
            Environment.SetEnvironmentVariable("SCCM_SITES", sites);
            main = new Main();
            main.Show();
        }

        public void Dispose()
        {
            main.Dispose();
            Directory.Delete(sites, true);
        }

        private string SiteFile
        {
            get { return Path.Combine(sites, "CM01.xml"); }
        }

        private T Find<T>(string name) where T : Control
        {
            // Searches nested controls too; Single throws when the name is absent or used twice,
            // so a renamed control fails the test at once.
            return (T)main.Controls.Find(name, true).Single();
        }

        private void Click(string button)
        {
            // Closes every message box the click opens, so that the click returns.
            using (Timer closer = new Timer { Interval = 50 })
            {
                // A Windows Forms timer ticks on the UI thread, and a modal message box keeps
                // pumping messages, so the tick runs while the box is open and closes every form
                // other than the window every 50 ms. Disposing the timer after PerformClick
                // returns stops it.
                closer.Tick += (sender, e) => Application.OpenForms.Cast<Form>().Where(form => form != main).ToList().ForEach(form => form.Close());
                closer.Start();
                Find<Button>(button).PerformClick();
            }
        }

        private void Connect()
        {
            Find<TextBox>("textBoxSiteServer").Text = "CM01";
            Click("Connect");
        }

        private List<string> Items(string list)
        {
            // The cast throws if the list holds items that are not strings.
            return Find<CheckedListBox>(list).Items.Cast<string>().ToList();
        }

        private void Check(string list, params string[] names)
        {
            CheckedListBox box = Find<CheckedListBox>(list);
            // IndexOf gives -1 for a name not in the list, and SetItemChecked then throws, so a
            // mistyped name fails the test.
            foreach (string name in names)
                box.SetItemChecked(box.Items.IndexOf(name), true);
        }

        private List<string> DirectRules(string collectionID)
        {
            // Reads the file the site wrote back after its last method, so this shows what the
            // site stored rather than what the window shows; it returns the RuleName of each
            // direct rule, and Single throws if no collection has that ID.
            return XDocument.Load(SiteFile).Root.Elements("SMS_Collection").Single(c => (string)c.Attribute("CollectionID") == collectionID)
                .Elements("SMS_CollectionRuleDirect").Select(rule => (string)rule.Attribute("RuleName")).ToList();
        }

        /// <summary>
        /// Returns the membership list as the window fills it: direct memberships by their bare
        /// name, query-based ones with the suffix " - (Query based membership)".
        /// </summary>
        private List<string> Memberships(string client)
        {
            Find<TextBox>("textBoxClientName").Text = client;
            Click("buttonShowCollectionMemberships");
            return Items("checkedListBoxCollectionsMembership");
        }

        [Fact]
        public void ConnectListsTheCollectionsAndRemembersTheServer()
        {
            Connect();

            Assert.Equal(AllCollections, Items("checkListBoxCollections"));
            Assert.All(ActionButtons, button => Assert.True(Find<Button>(button).Enabled));
            // A second window, built after the connection, already holds CM01, so the server name
            // is kept from one window to the next.
            using (Main next = new Main())
                Assert.Equal("CM01", ((TextBox)next.Controls.Find("textBoxSiteServer", true).Single()).Text);
        }

        [Fact]
        public void ConnectToAWrongServerLeavesTheActionsDisabled()
        {
            Find<TextBox>("textBoxSiteServer").Text = "NOSUCHSERVER";
            Click("Connect");

            Assert.Empty(Items("checkListBoxCollections"));
            Assert.All(ActionButtons, button => Assert.False(Find<Button>(button).Enabled));
        }

        [Fact]
        public void FilterGivesEachModeItsOwnListAndShowAllBringsTheWholeListBack()
        {
            Connect();
            Find<TextBox>("textBoxFilterCollections").Text = "office";

            // The filter ignores case: "office" matches "Office" and "Office 2019" with Starts
            // with, adds "Microsoft Office Updates" with Contains, and keeps only "Office" with Is
            // exactly.
            Find<RadioButton>("radioButtonStartsWith").Checked = true;
            Click("buttonFilter");
            Assert.Equal(new[] { "Office", "Office 2019" }, Items("checkListBoxCollections"));
            Find<RadioButton>("radioButtonContains").Checked = true;
            Click("buttonFilter");
            Assert.Equal(new[] { "Microsoft Office Updates", "Office", "Office 2019" }, Items("checkListBoxCollections"));
            Find<RadioButton>("radioButtonIsExactly").Checked = true;
            Click("buttonFilter");
            Assert.Equal(new[] { "Office" }, Items("checkListBoxCollections"));

            // Filtering with empty text leaves the last filtered list as it was; only Show all
            // brings every collection back, and it also empties the filter box.
            Find<TextBox>("textBoxFilterCollections").Text = "";
            Click("buttonFilter");
            Assert.Equal(new[] { "Office" }, Items("checkListBoxCollections"));

            Find<TextBox>("textBoxFilterCollections").Text = "office";
            Click("buttonShowAllCollections");
            Assert.Equal(AllCollections, Items("checkListBoxCollections"));
            Assert.Equal("", Find<TextBox>("textBoxFilterCollections").Text);
        }

        [Fact]
        public void AddClientMakesItADirectMemberOfTheCheckedCollections()
        {
            Connect();
            Check("checkListBoxCollections", "Office", "Servers");

            Find<TextBox>("textBoxClientName").Text = "pc002";
            Click("buttonAddClienttoCollection");

            // The name typed as pc002 is stored upper-cased as the rule name, in both checked
            // collections.
            Assert.Contains("PC002", DirectRules("CM100010"));
            Assert.Contains("PC002", DirectRules("CM100013"));
            Assert.Equal(new[] { "All Systems - (Query based membership)", "Lab Computers", "Office", "Office 2019", "Servers" }, Memberships("PC002"));
        }

        [Fact]
        public void AddAnUnknownClientAddsNoRule()
        {
            Connect();
            Check("checkListBoxCollections", "Office");

            Find<TextBox>("textBoxClientName").Text = "NOSUCHPC";
            Click("buttonAddClienttoCollection");

            // An unknown client leaves Office with its single existing rule, the one for PC001.
            Assert.Equal(new[] { "PC001" }, DirectRules("CM100010"));
        }

        [Fact]
        public void ShowMembershipsTellsDirectFromQueryBasedMemberships()
        {
            Connect();

            Assert.Equal(new[] { "All Systems - (Query based membership)", "Microsoft Office Updates - (Query based membership)", "Office", "Office 2019" }, Memberships("pc001"));
            // The label shows the name upper-cased as PC001 although pc001 was typed.
            Assert.Equal("PC001", Find<Label>("labelMembershipClientName").Text);
        }

        [Fact]
        public void RemoveClientDeletesItsDirectRuleFromTheCheckedCollections()
        {
            Connect();
            Memberships("PC001");
            Check("checkedListBoxCollectionsMembership", "Office");

            Click("buttonRemoveClientfromtheCollections");

            Assert.Empty(DirectRules("CM100010"));
            // Only the checked Office collection loses the rule; PC001's direct rule in CM100011
            // stays.
            Assert.Contains("PC001", DirectRules("CM100011"));
            Assert.Empty(Items("checkedListBoxCollectionsMembership"));
            // A removal also empties the membership list and resets the label to -.
            Assert.Equal("-", Find<Label>("labelMembershipClientName").Text);
            Assert.DoesNotContain("Office", Memberships("PC001"));
        }

        [Fact]
        public void ImportAddsTheComputerToAllSystems()
        {
            Connect();
            Find<TextBox>("textBoxClientName").Text = "newpc";
            // Dashes and lower case are accepted here; the file holds AA:BB:CC:DD:EE:0F, the six
            // colon-separated pairs the site requires.
            Find<TextBox>("textBoxMACAddress").Text = "aa-bb-cc-dd-ee-0f";

            Click("buttonImportnewClient");

            XElement system = XDocument.Load(SiteFile).Root.Elements("SMS_R_System").Single(s => (string)s.Attribute("NetbiosName") == "NEWPC");
            Assert.Equal("AA:BB:CC:DD:EE:0F", (string)system.Attribute("MACAddresses"));
            // A successful import empties the MAC box, and the new computer belongs only to the
            // query-based All Systems.
            Assert.Equal("", Find<TextBox>("textBoxMACAddress").Text);
            Assert.Equal(new[] { "All Systems - (Query based membership)" }, Memberships("NEWPC"));
        }

        [Fact]
        public void ImportWithUpdateAllRefreshesEveryCollection()
        {
            XDocument site = XDocument.Load(SiteFile);
            // With every stored membership removed before connecting, any membership shown for
            // PC002 can only come from the refresh that the checked box asks for after the import.
            site.Root.Elements("SMS_CollectionMember_a").Remove();
            site.Save(SiteFile);
            Connect();
            Find<CheckBox>("checkBoxUpdateallCollectionmembershipsaftertheClientImport").Checked = true;
            Find<TextBox>("textBoxClientName").Text = "NEWPC";
            Find<TextBox>("textBoxMACAddress").Text = "AA:BB:CC:DD:EE:0F";

            Click("buttonImportnewClient");

            Assert.Equal(new[] { "All Systems - (Query based membership)", "Lab Computers", "Office 2019" }, Memberships("PC002"));
        }

        [Theory]
        [InlineData("PC001", "AA-BB-CC-DD-EE-0F")]
        [InlineData("NEWPC", "AA-BB-CC-DD-EE")]
        public void ImportOfAnExistingNameOrABadMacAddressAddsNothing(string client, string macAddress)
        {
            Connect();
            Find<TextBox>("textBoxClientName").Text = client;
            Find<TextBox>("textBoxMACAddress").Text = macAddress;

            Click("buttonImportnewClient");

            // PC001 already exists, and AA-BB-CC-DD-EE has five pairs, not six; either way the
            // site keeps its three computers and the MAC box keeps the typed text.
            Assert.Equal(3, XDocument.Load(SiteFile).Root.Elements("SMS_R_System").Count());
            Assert.Equal(macAddress, Find<TextBox>("textBoxMACAddress").Text);
        }

        [Fact]
        public void UncheckAndClearListEmptyTheirLists()
        {
            Connect();
            Check("checkListBoxCollections", "Office", "Servers");
            Memberships("PC001");
            Check("checkedListBoxCollectionsMembership", "Office", "Office 2019");

            Click("buttonUncheckCollections");
            Click("buttonUncheckCollections2");
            Assert.Empty(Find<CheckedListBox>("checkListBoxCollections").CheckedItems);
            Assert.Empty(Find<CheckedListBox>("checkedListBoxCollectionsMembership").CheckedItems);

            // Clear list removes the membership items themselves, not just their checks, and
            // resets the label to -.
            Click("buttonClearList");
            Assert.Empty(Items("checkedListBoxCollectionsMembership"));
            Assert.Equal("-", Find<Label>("labelMembershipClientName").Text);
        }
    }
}
