using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Act.Framework.Contacts;
using Act.Framework.CustomEntities;
using Act.Framework.Database;
using Act.Framework.MutableEntities;
using Act.UI;
using Act.UI.Core;
using ConfigStorage;
using ElviVel.AddressGlobal;
using ElviVel.AddressManager;
using Xunit;

namespace ElviVel.Tests
{
    /// <summary>
    /// Drives AddressTableManager through its non-public members, named by string, so a rename
    /// there is not caught by the compiler and only shows up when these tests run.
    /// </summary>
    public class AddressManagerTests
    {
        /// <summary>
        /// The fixture and the manager both take field and table names from this string table, so
        /// lookups match whatever the texts are.
        /// </summary>
        private static string S(int id) => Resources2.StringTable.ps(id);

        /// <summary>
        /// Order matters: entry i is assigned to byRealName[i] in LogonAsOnActLogonDoes, 15 entries
        /// each, so 238 feeds BusinessLine1, 406 BusinessCity, 700 HomeLine1 and 844 HomeCity.
        /// </summary>
        private static readonly int[] RealNameFields = { 238, 294, 350, 406, 460, 516, 584, 650, 700, 748, 796, 844, 890, 938, 998 };
        /// <summary>
        /// Lines up one to one with byDisplayName (9 entries): 210 PreferredAddressType, 1156
        /// AddressLabel, 1186 NameSuffix, 1224 SecondNameSuffix, 1256 NameLabel, 1296
        /// NameLabelLocked.
        /// </summary>
        private static readonly int[] DisplayNameFields = { 210, 1056, 1080, 1112, 1156, 1186, 1224, 1256, 1296 };

        private sealed class Fixture : IDisposable
        {
            public readonly Host Host = new Host();
            public readonly AddressTableManager Manager = new AddressTableManager();
            /// <summary>
            /// Ids 210 and 1156 name both a contact field and a table field, so contact fields and
            /// table fields are kept in separate maps.
            /// </summary>
            public readonly Dictionary<int, ContactFieldDescriptor> Contact = new Dictionary<int, ContactFieldDescriptor>();
            public readonly Dictionary<int, CustomEntityFieldDescriptor> Address = new Dictionary<int, CustomEntityFieldDescriptor>();
            public readonly CustomEntityDescriptor Table;

            public Fixture()
            {
                foreach (int id in RealNameFields)
                    Contact[id] = Host.Framework.Contacts.AddField("Field " + id, S(id));
                foreach (int id in DisplayNameFields)
                    Contact[id] = Host.Framework.Contacts.AddField(S(id), "CONTACT.F" + id, id == 1056 || id == 1296 ? FieldDataType.YesNo : FieldDataType.Character);
                Table = Host.Framework.CustomEntities.AddTable(S(3330));
                foreach (int id in new[] { 1332, 1354, 1376, 1398, 1410, 1428, 1448, 210 })
                    Address[id] = Table.AddField(S(id));
                foreach (int id in new[] { 1474, 1496, 1156 })
                    Address[id] = Table.AddField(S(id), FieldDataType.YesNo);
                // Set before any test runs so that a direct OnActLogon call already has the host
                // application.
                Manager.ActApp = Host.App;
            }

            /// <summary>
            /// Builds a fresh store on each access, so every Load reads the file as it is now; Load
            /// gives null while no file exists.
            /// </summary>
            public ConfigurationStore Store => new ConfigurationStore((string)Call("GetConfigurationFolder"));

            public object Call(string method, params object[] args) => Private.Call(Manager, method, args);

            /// <summary>
            /// Wraps a non-public manager method as the delegate that SetUserPrefCommand registers.
            /// </summary>
            private CommandHandler Command(string method) => Private.Handler<CommandHandler>(Manager, method);

            /// <summary>What OnActLogon does behind its licence check.</summary>
            public void LogonAsOnActLogonDoes()
            {
                // The store is assigned before ConfigurationSetup runs.
                Private.Set(Manager, "cm", Store);
                Call("ConfigurationSetup");
                Call("AddressTableSetup");
                var pref = Private.Get<AddressPreferencesForm>(Manager, "pref");
                var config = Private.Get<ConfigurationItem>(Manager, "defConfig");
                // The form is seeded from defConfig, so it starts out showing the loaded or
                // default settings, and a later OnSave writes whatever the form holds.
                pref.ckbUpdateAddressLabelAutomatically.Checked = config.UpdateLabelAutomatically;
                pref.rbBusinessAddress.Checked = config.UseBusinessAddress;
                pref.rbHomeAddress.Checked = config.UseHomeAddress;
                var byRealName = new[] { "BusinessLine1", "BusinessLine2", "BusinessLine3", "BusinessCity", "BusinessState", "BusinessCountry", "BusinessZip", "TriggerField",
                    "HomeLine1", "HomeLine2", "HomeLine3", "HomeCity", "HomeState", "HomeCountry", "HomeZip" };
                for (int i = 0; i < byRealName.Length; i++)
                    Private.Set(Manager, byRealName[i], Host.Framework.Contacts.GetContactFieldDescriptor(S(RealNameFields[i]), true));
                var byDisplayName = new[] { "PreferredAddressType", "ManualLabel", "AdditionalField1", "AdditionalField2", "AddressLabel", "NameSuffix", "SecondNameSuffix", "NameLabel", "NameLabelLocked" };
                for (int i = 0; i < byDisplayName.Length; i++)
                    Private.Set(Manager, byDisplayName[i], Call("FindContactField", S(DisplayNameFields[i])));
                var tableFields = new[] { ("Line1Field", 1332), ("Line2Field", 1354), ("Line3Field", 1376), ("CityField", 1398), ("CountryField", 1410), ("StateField", 1428),
                    ("ZipField", 1448), ("AddressTypeField", 210), ("IsBusinessRecordField", 1474), ("IsHomeRecordField", 1496), ("IsActiveField", 1156) };
                foreach (var (field, id) in tableFields)
                    Private.Set(Manager, field, Call("FindCustomEntityField", S(id)));
                // Only the preferences command depends on the user; the other three are registered
                // for everyone.
                if (Manager.IsAdministrator())
                    Call("SetUserPrefCommand", S(1522), S(1630), null, false, Command("ShowPreferences"), 0);
                Call("SetUserPrefCommand", S(1678), S(1784), Properties.Resources2.GetSecondaryIcon(), false, Command("NoAction"), 2);
                Call("SetUserPrefCommand", S(1798), S(1954), Properties.Resources2.GetSecondaryIcon(), false, Command("ApplyAddressToContactList"), 0);
                Call("SetUserPrefCommand", S(2010), S(2150), Properties.Resources2.GetPrimaryIcon(), false, Command("UpdateContactNames"), 1);
                Host.App.CurrentContactChanged += Private.Handler<EventHandler>(Manager, "CurrentContactChanged");
                // The handler is also run once at once with a null sender and null args, so it
                // must cope with both being null.
                Call("CurrentContactChanged", null, null);
            }

            public Contact NewContact(string first, string last, string business = null, string home = null)
            {
                Contact contact = Host.NewContact(first, last);
                Contact[238].SetValue(contact, business);
                Contact[406].SetValue(contact, business == null ? null : "Bizton");
                Contact[700].SetValue(contact, home);
                Contact[844].SetValue(contact, home == null ? null : "Hometown");
                // One Update after all the values are set.
                contact.Update();
                return contact;
            }

            /// <summary>
            /// Keeps only the records whose type field (210) holds the text of the given string id.
            /// </summary>
            public List<CustomSubEntity> Records(Contact contact, int type) => Host.Framework.CustomEntities.GetSubEntityManager<CustomSubEntity>(Table)
                .GetCustomSubEntities(contact, null, null).Where(r => (string)Address[210].GetValue(r) == S(type)).ToList();

            /// <summary>
            /// Single throws unless exactly one record of the type exists, so this also checks that
            /// no duplicate was created.
            /// </summary>
            public bool? Active(Contact contact, int type) => (bool?)Address[1156].GetValue(Records(contact, type).Single());

            public object this[Contact contact, int field] => Contact[field].GetValue(contact);

            public void Dispose() => Host.Dispose();
        }

        [Fact]
        public void LogonWithRefusedLicenceRegistersNoCommandAndWatchesNoContact()
        {
            using (var f = new Fixture())
            {
                CommandBar menu = f.Host.App.Explorer.CommandBarCollection.Add(S(3240));
                Contact contact = f.NewContact("Carl", "Client");

                // With the fixture as built, the licence check refuses, so nothing below may be
                // registered or subscribed.
                f.Manager.OnActLogon();
                f.Host.App.SetCurrentContact(contact);
                f.Contact[238].SetValue(contact, "1 Main St");

                Assert.Empty(f.Host.App.RegisteredCommands);
                Assert.Equal(0, menu.ControlCollection.Count);
                // No record appears after a watched field changes, which shows that the
                // contact-changed handler was never attached.
                Assert.Empty(f.Records(contact, 3156));
            }
        }

        [Fact]
        public void ConfigurationIsStoredAsJsonAndDefaultsStandInForAMissingFile()
        {
            using (var f = new Fixture())
            {
                // No file yet: Load gives null and logon must fall back to defaults (home address,
                // automatic update, no business address).
                Assert.Null(f.Store.Load());
                f.LogonAsOnActLogonDoes();
                var defaults = Private.Get<ConfigurationItem>(f.Manager, "defConfig");
                Assert.True(defaults.UseHomeAddress && defaults.UpdateLabelAutomatically && !defaults.UseBusinessAddress);

                f.Store.Save(new ConfigurationItem { UseBusinessAddress = true, UseHomeAddress = false, UpdateLabelAutomatically = false, DontAskToSetLayout = true });
                ConfigurationItem loaded = f.Store.Load();

                Assert.True(loaded.UseBusinessAddress && loaded.DontAskToSetLayout);
                Assert.False(loaded.UseHomeAddress || loaded.UpdateLabelAutomatically);
            }
        }

        [Fact]
        public void AnUnreadableConfigurationFallsBackToDefaultsAtLogon()
        {
            using (var f = new Fixture())
            {
                // Malformed JSON must not stop logon; defaults are used instead.
                File.WriteAllText(f.Store.FilePath, "{ not json");

                f.LogonAsOnActLogonDoes();

                Assert.True(Private.Get<ConfigurationItem>(f.Manager, "defConfig").UseHomeAddress);
            }
        }

        [Fact]
        public void OnlyAnAdministratorStoresThePreferences()
        {
            using (var f = new Fixture())
            {
                f.LogonAsOnActLogonDoes();
                var pref = Private.Get<AddressPreferencesForm>(f.Manager, "pref");
                pref.rbBusinessAddress.Checked = true;
                pref.ckbUpdateAddressLabelAutomatically.Checked = false;

                // A non-administrator gets false from OnSave, and even OK in the dialog writes no
                // file.
                f.Host.Framework.CurrentUser = f.Host.NewUser("Sales");
                Assert.False(f.Manager.OnSave());
                Dialogs.Answer(() => f.Call("ShowPreferences", "cmd"), DialogResult.OK);
                Assert.Null(f.Store.Load());

                // The form still holds the choices made before the user switch, and those are what
                // the administrator saves.
                f.Host.Framework.CurrentUser = f.Host.Admin;
                Assert.True(f.Manager.OnSave());
                Assert.True(f.Store.Load().UseBusinessAddress);
                Assert.False(f.Store.Load().UpdateLabelAutomatically);
            }
        }

        [Fact]
        public void PreferencesDialogStoresTheChoicesAfterOkOnly()
        {
            using (var f = new Fixture())
            {
                f.LogonAsOnActLogonDoes();
                var pref = Private.Get<AddressPreferencesForm>(f.Manager, "pref");
                pref.rbBusinessAddress.Checked = true;

                // Cancel writes nothing; only OK stores the form's current state.
                Dialogs.Answer(() => f.Call("ShowPreferences", "cmd"), DialogResult.Cancel);
                Assert.Null(f.Store.Load());
                Dialogs.Answer(() => f.Call("ShowPreferences", "cmd"), DialogResult.OK);

                Assert.True(f.Store.Load().UseBusinessAddress);
            }
        }

        [Fact]
        public void BulkCommandsReportAnEmptyContactList()
        {
            using (var f = new Fixture())
            {
                f.LogonAsOnActLogonDoes();

                // The first call runs with the list the host starts with, the second with an empty
                // list; each shows one dialog, and the text before the first '|' tells the two
                // commands apart.
                var shown = Dialogs.Answer(() => f.Call("ApplyAddressToContactList", "cmd"), DialogResult.OK);
                f.Host.App.ApplicationState.CurrentContactList = new ContactList();
                shown.AddRange(Dialogs.Answer(() => f.Call("UpdateContactNames", "cmd"), DialogResult.OK));

                Assert.Equal(new[] { S(2920), S(2448) }, shown.Select(s => s.Split('|')[0]));
                Assert.All(shown, s => Assert.Contains(S(2210), s));
            }
        }

        [Fact]
        public void ApplyingAddressesCreatesThenUpdatesBusinessAndHomeRecordsWithOneActive()
        {
            using (var f = new Fixture())
            {
                f.LogonAsOnActLogonDoes();
                Contact carl = f.NewContact("Carl", "Client", "1 Work Rd", "2 Home Ln");
                Contact dora = f.NewContact("Dora", "Doe", "3 Office Sq", null);
                f.Host.App.ApplicationState.CurrentContactList = new ContactList { carl, dora };

                // Three answers are needed: two Yes confirmations, then the closing OK; the count
                // below checks that no extra dialog appears.
                var shown = Dialogs.Answer(() => f.Call("ApplyAddressToContactList", "cmd"), DialogResult.Yes, DialogResult.Yes, DialogResult.OK);
                f.Contact[238].SetValue(carl, "9 New Rd");
                // The second run must update carl's existing business record, not add one, or
                // Single below throws.
                Dialogs.Answer(() => f.Call("ApplyAddressToContactList", "cmd"), DialogResult.Yes, DialogResult.Yes, DialogResult.OK);

                Assert.Equal(3, shown.Count);
                Assert.Equal("9 New Rd", f.Address[1332].GetValue(f.Records(carl, 3156).Single()));
                Assert.Equal("2 Home Ln", f.Address[1332].GetValue(f.Records(carl, 3176).Single()));
                Assert.True(f.Active(carl, 3156));
                Assert.False(f.Active(carl, 3176));
                // Dora has no home address, so only a 3156 record exists for her.
                Assert.Equal(true, f.Address[1474].GetValue(f.Records(dora, 3156).Single()));
                Assert.Equal("Carl", f[carl, 1256]);
                Assert.Equal("Carl Client" + Environment.NewLine + "9 New Rd" + Environment.NewLine + "Bizton" + S(3188), f[carl, 1156]);
                // The progress window must be closed once the run ends.
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), form => form is ElviVel.ProgressWindow);
            }
        }

        [Fact]
        public void AFailedBulkApplyClosesItsWindowAndLeavesAutomaticUpdatesOn()
        {
            using (var f = new Fixture())
            {
                f.LogonAsOnActLogonDoes();
                Contact carl = f.NewContact("Carl", "Client", null, "2 Home Ln");
                // The null entry makes the run throw partway, after two Yes answers.
                f.Host.App.ApplicationState.CurrentContactList = new ContactList { carl, null };

                Assert.Throws<NullReferenceException>(() => Dialogs.Answer(() => f.Call("ApplyAddressToContactList", "cmd"), DialogResult.Yes, DialogResult.Yes));
                // Even after the exception the progress window is gone, and automatic updates
                // still react to the change below.
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), form => form is ElviVel.ProgressWindow);
                f.Host.App.SetCurrentContact(carl);
                f.Contact[238].SetValue(carl, "1 Work Rd");

                Assert.Equal("1 Work Rd", f.Address[1332].GetValue(f.Records(carl, 3156).Single()));
            }
        }

        [Fact]
        public void UpdatingNamesLeavesLockedLabelsAlone()
        {
            using (var f = new Fixture())
            {
                f.LogonAsOnActLogonDoes();
                Contact carl = f.NewContact("Carl", "Client");
                Contact lena = f.NewContact("Lena", "Locked");
                f.Contact[1186].SetValue(carl, "Jr");
                f.Contact[1296].SetValue(lena, true);
                f.Host.App.ApplicationState.CurrentContactList = new ContactList { carl, lena };

                // One Yes to confirm, one OK for the closing message.
                Dialogs.Answer(() => f.Call("UpdateContactNames", "cmd"), DialogResult.Yes, DialogResult.OK);

                // Worked value: "Carl" + S(3214) + "Jr", first name then the suffix.
                Assert.Equal("Carl" + S(3214) + "Jr", f[carl, 1256]);
                // The locked label is left untouched, so it stays null.
                Assert.Null(f[lena, 1256]);
            }
        }

        [Fact]
        public void ChangingAWatchedFieldOfTheCurrentContactRewritesItsAddresses()
        {
            using (var f = new Fixture())
            {
                f.LogonAsOnActLogonDoes();
                Contact carl = f.NewContact("Carl", "Client", null, "2 Home Ln");
                f.Host.App.SetCurrentContact(carl);

                f.Contact[238].SetValue(carl, "1 Work Rd");

                // Clearing the current contact must not throw in the handler.
                Assert.Null(Record.Exception(() => f.Host.App.SetCurrentContact(null)));
                Assert.Equal("1 Work Rd", f.Address[1332].GetValue(f.Records(carl, 3156).Single()));
                // With the default settings the home record becomes the active one, even though
                // the business record was the one just written.
                Assert.True(f.Active(carl, 3176));
                Assert.False(f.Active(carl, 3156));
                Assert.Equal(S(3176), f[carl, 210]);
                Assert.Equal("Carl Client" + Environment.NewLine + "2 Home Ln" + Environment.NewLine + "Hometown" + S(3188), f[carl, 1156]);
            }
        }

        [Fact]
        public void AutomaticUpdateFollowsTheSettings()
        {
            using (var f = new Fixture())
            {
                f.LogonAsOnActLogonDoes();
                Contact carl = f.NewContact("Carl", "Client", null, "2 Home Ln");
                // Saved after logon, yet it still decides the outcome, so the current file counts,
                // not only the value read at logon.
                f.Store.Save(new ConfigurationItem { UpdateLabelAutomatically = false });
                f.Host.App.SetCurrentContact(carl);

                f.Contact[238].SetValue(carl, "1 Work Rd");

                Assert.Empty(f.Records(carl, 3156));
            }
        }

        [Fact]
        public void NameLabelTakesFirstNameThenLastNameThenSuffixAndRespectsTheLock()
        {
            using (var f = new Fixture())
            {
                f.LogonAsOnActLogonDoes();
                // First name wins over last name; an empty suffix adds nothing; with no names the
                // label is the suffix alone.
                var cases = new[] { ("Ann", "Bee", "", "Ann"), ("Ann", "Bee", "PhD", "Ann" + S(3214) + "PhD"), (null, "Bee", "PhD", "Bee" + S(3214) + "PhD"), (null, null, "PhD", "PhD") };
                foreach (var (first, last, suffix, expected) in cases)
                {
                    Contact contact = f.Host.NewContact(first, last);
                    f.Contact[1186].SetValue(contact, suffix);
                    // Called without Update, so the label is read from the unsaved contact.
                    f.Call("UpdateNameLabel", contact);
                    Assert.Equal(expected, f[contact, 1256]);
                }

                Contact locked = f.Host.NewContact("Lou", "Lock");
                f.Contact[1296].SetValue(locked, true);
                f.Call("UpdateNameLabel", locked);
                Assert.Null(f[locked, 1256]);
            }
        }

        [Fact]
        public void AddressLabelBranchesOnTypeSuffixesAndManualLock()
        {
            using (var f = new Fixture())
            {
                f.LogonAsOnActLogonDoes();
                string nl = Environment.NewLine;
                Contact contact = f.NewContact("Ann", "Bee", "1 Work Rd", null);
                contact.Company = "Acme";
                f.Contact[460].SetValue(contact, "ST");
                f.Contact[584].SetValue(contact, "12345");
                f.Contact[516].SetValue(contact, "Land");
                // Creates the business record that the label steps below read from; its type field
                // is changed to 3194 later on.
                f.Call("ApplyBusinessAddresses", null, contact, true, false);
                var record = f.Records(contact, 3156).Single();

                f.Contact[1186].SetValue(contact, "Jr");
                f.Call("UpdateAddressLabel", S(3156), contact);
                // Worked label: first name, suffix, S(3188), last name; then city, state and zip
                // joined by S(3188); country on its own line.
                Assert.Equal("Ann" + S(3214) + "Jr" + S(3188) + "Bee" + nl + "1 Work Rd" + nl + "Bizton" + S(3188) + "ST" + S(3188) + "12345" + nl + "Land", f[contact, 1156]);

                f.Contact[1224].SetValue(contact, "II");
                f.Call("UpdateAddressLabel", S(3156), contact);
                // With a second suffix the full name comes first, followed by both suffixes.
                Assert.StartsWith("Ann Bee" + S(3214) + "Jr" + S(3188) + "II" + nl, (string)f[contact, 1156]);

                f.Address[210].SetValue(record, S(3194));
                f.Call("UpdateAddressLabel", S(3194), contact);
                // Type 3194 puts the company on the first line and S(3224) before the name.
                Assert.StartsWith("Acme" + nl + S(3224) + "Ann Bee" + nl + "1 Work Rd", (string)f[contact, 1156]);

                string built = (string)f[contact, 1156];
                // The contact has no home address, so asking for a 3176 label leaves the previous
                // text unchanged.
                f.Call("UpdateAddressLabel", S(3176), contact);
                Assert.Equal(built, f[contact, 1156]);
                f.Contact[1056].SetValue(contact, true);
                f.Contact[1186].SetValue(contact, "");
                // With ManualLabel set the label stays as it was, even though the suffix and the
                // type would change it.
                f.Call("UpdateAddressLabel", S(3194), contact);
                Assert.Equal(built, f[contact, 1156]);
            }
        }
    }
}
