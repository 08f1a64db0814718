/*
 * Tests CustomTableManager against a Host that holds a "Mortgage Details" table. The Mortgages
 * fixture builds the table, its four fields and a contact date field, then adds records, and each
 * test reads them back through a fresh manager. The checks cover sorted and filtered record lists,
 * day-exact renewal and contact searches with operator filters, lookups by ID, field lists and
 * values found by name, pick-list options and the loaded flags. Error paths are checked by reading
 * the CTM logger's current file. MortgageDashboardTests then drives the dashboard form and the
 * plugin's open command on the same kind of data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Act.Framework.Contacts;
using Act.Framework.CustomEntities;
using Act.Framework.Database;
using ALLAVEL;
using ALLAVEL.Models;
using ElviVel.ActPlugin;
using Xunit;

namespace ElviVel.Tests
{
    /// <summary>A host with a "Mortgage Details" table and records linked to contacts.</summary>
    internal sealed class Mortgages : IDisposable
    {
        public readonly Host Host = new Host();
        public readonly CustomEntityDescriptor Table;
        /// <summary>
        /// Fields are added in this order, and the field-list and dashboard tests expect that same
        /// order back.
        /// </summary>
        public readonly CustomEntityFieldDescriptor Funded, Maturity, Lender, Amount;
        public readonly ContactFieldDescriptor Renewal;

        /// <summary>
        /// With withMaturity false the Maturity field is never created and stays null, so Add is
        /// only used on a fixture built with the default.
        /// </summary>
        public Mortgages(bool withMaturity = true)
        {
            Table = Host.Framework.CustomEntities.AddTable("Mortgage Details");
            Funded = Table.AddField("Funded");
            if (withMaturity)
                Maturity = Table.AddField("MaturityDate", FieldDataType.Date);
            Lender = Table.AddField("Lender");
            Amount = Table.AddField("Amount", FieldDataType.Currency);
            // Renewal is a DateTime field on contacts, not on the table, and it is the field that
            // the contact searches and GetContactField look up.
            Renewal = Host.Framework.Contacts.AddField("Renewal Date", "CONTACT.RENEWAL", FieldDataType.DateTime);
        }

        /// <summary>
        /// Each record is created through the table's sub-entity manager and gets every field set,
        /// a null lender included. It is linked to the contact when one is given and saved by
        /// Update before it is returned.
        /// </summary>
        public CustomSubEntity Add(string funded, DateTime maturity, string lender = null, decimal amount = 0, Contact contact = null)
        {
            var record = Host.Framework.CustomEntities.GetSubEntityManager<CustomSubEntity>(Table).CreateCustomEntity();
            Funded.SetValue(record, funded);
            Maturity.SetValue(record, maturity);
            Lender.SetValue(record, lender);
            Amount.SetValue(record, amount);
            if (contact != null)
                record.SetContacts(new ContactList { contact });
            record.Update();
            return record;
        }

        /// <summary>
        /// Each call builds a new manager over the same framework; the pick-list test relies on
        /// this by asking a second manager after the list is added.
        /// </summary>
        public CustomTableManager Manager() => new CustomTableManager(Host.Framework);

        public void Dispose() => Host.Dispose();

        /// <summary>The text the CTM logger has written to its current file.</summary>
        public static string CtmLog()
        {
            // The log file path sits in a private static field read by reflection; for a static
            // field GetValue ignores its argument, so the GetInstance value passed in plays no
            // part in the lookup.
            string file = (string)typeof(Norreren.Utilities.CTM.Logger).GetField("sCurrentLogFile", BindingFlags.NonPublic | BindingFlags.Static)
                .GetValue(Norreren.Utilities.CTM.Logger.GetInstance);
            return File.ReadAllText(file);
        }
    }

    public class CustomTableManagerTests
    {
        /// <summary>
        /// Maps records to one field's values in enumeration order, so the assertions check both
        /// membership and order.
        /// </summary>
        private static List<object> Values(IEnumerable<CustomSubEntity> records, CustomEntityFieldDescriptor field) => records.Select(r => field.GetValue(r)).ToList();

        [Fact]
        public void AllMortgageRecordsComeEarliestMaturityFirst()
        {
            using (var m = new Mortgages())
            {
                m.Add("Yes", new DateTime(2025, 3, 1), "B");
                m.Add("No", new DateTime(2024, 1, 5), "A");
                m.Add("Yes", new DateTime(2026, 7, 9), "C");

                // EMPTY leaves the funded state unfiltered and false turns the month window off,
                // so month and year 0 go unused. Records come back sorted by maturity (2024, then
                // 2025, then 2026), although they were added B, A, C.
                var records = m.Manager().GetAllMortgageRecords(ComparisonOperators.EMPTY, false, 0, 0);

                Assert.Equal(new object[] { "A", "B", "C" }, Values(records, m.Lender));
            }
        }

        [Fact]
        public void FundedFilterKeepsTheMatchingState()
        {
            using (var m = new Mortgages())
            {
                m.Add("Yes", new DateTime(2025, 3, 1), "B");
                m.Add("No", new DateTime(2024, 1, 5), "A");

                // Only the record whose Funded value is "Yes" is kept.
                Assert.Equal(new object[] { "B" }, Values(m.Manager().GetAllMortgageRecords("Yes", false, 0, 0), m.Lender));
            }
        }

        [Fact]
        public void MonthWindowCoversTheWholeMonthOnly()
        {
            using (var m = new Mortgages())
            {
                m.Add("Yes", new DateTime(2024, 1, 31), "Jan31");
                m.Add("Yes", new DateTime(2024, 2, 1), "Feb1");
                m.Add("Yes", new DateTime(2024, 2, 29), "Feb29");
                m.Add("Yes", new DateTime(2024, 3, 1), "Mar1");

                // Month 2 of 2024 keeps both 1 and 29 February, the leap day included, and drops
                // 31 January and 1 March on either side of the window.
                var records = m.Manager().GetAllMortgageRecords(ComparisonOperators.EMPTY, true, 2, 2024);

                Assert.Equal(new object[] { "Feb1", "Feb29" }, Values(records, m.Lender));
            }
        }

        [Fact]
        public void MonthOutsideTheYearGivesNullAndLogsAnError()
        {
            using (var m = new Mortgages())
            {
                m.Add("Yes", new DateTime(2024, 1, 31));

                // Month 13 yields null rather than an empty list, and the failure is written to
                // the CTM log.
                Assert.Null(m.Manager().GetAllMortgageRecords(ComparisonOperators.EMPTY, true, 13, 2024));
                Assert.Contains("#238ERROR#246Could not open and get contents of Custom Table", Mortgages.CtmLog());
            }
        }

        [Fact]
        public void ContactsMatchOnlyOnTheDayExactlyDaysBeforeAhead()
        {
            using (var m = new Mortgages())
            {
                Contact due = m.Host.NewContact("Dana", "Due");
                Contact early = m.Host.NewContact("Earl", "Early");
                // The due contact's date is 30 days ahead at 15:00 and the early one is 29 days
                // ahead, so the search compares calendar days and ignores the time of day.
                m.Renewal.SetValue(due, DateTime.Now.Date.AddDays(30).AddHours(15));
                m.Renewal.SetValue(early, DateTime.Now.Date.AddDays(29));
                var manager = m.Manager();

                // The field name is given in lower case, so it matches "Renewal Date" without
                // regard to case.
                ContactList found = manager.GetContacts(30, "renewal date", null);

                Assert.Equal(new[] { due }, found);
                // With no contact due on day 31 the result is null, not an empty list.
                Assert.Null(manager.GetContacts(31, "Renewal Date", null));
            }
        }

        [Theory]
        [InlineData(ComparisonOperators.EQUAL_TO, "Credit Union", new[] { "Credit Union" })]
        [InlineData(ComparisonOperators.CONTAINS, "north", new[] { "Bank North", "North Bank" })]
        [InlineData(ComparisonOperators.BEGINS_WITH, "North", new[] { "North Bank" })]
        [InlineData(ComparisonOperators.ENDS_WITH, "North", new[] { "Bank North" })]
        [InlineData(ComparisonOperators.IS_BLANK, "", new[] { "" })]
        [InlineData(ComparisonOperators.IS_NULL, "", new string[] { null })]
        [InlineData("Around", "x", new[] { "Bank North", "North Bank", "Credit Union", "", null })]
        public void RenewalRecordsApplyEachOperator(string comparison, string value, string[] expected)
        {
            using (var m = new Mortgages())
            {
                DateTime due = DateTime.Now.Date.AddDays(7);
                // Five lenders share one due date seven days ahead, a blank and a null value among
                // them. The extra North Bank record falls on day eight and is absent from every
                // expected result, even the one where no filter applies.
                foreach (string lender in new[] { "Bank North", "North Bank", "Credit Union", "", null })
                    m.Add("Yes", due, lender);
                m.Add("Yes", due.AddDays(1), "North Bank");
                // The operator is upper-cased first, so the InlineData constants match as written
                // and "Around" becomes an unknown operator, which keeps all five due records.
                var criteria = new List<CustomFilterCriteria> { new CustomFilterCriteria { FieldName = "Lender", ComparisonOperator = comparison.ToUpper(), Value = value } };

                var found = m.Manager().GetRenewalRecords(7, "MaturityDate", criteria, "Mortgage Details");

                // The expected arrays show CONTAINS matching without regard to case, IS_BLANK
                // keeping only the empty string and IS_NULL only the null, with results in
                // insertion order.
                Assert.Equal(expected, found.Select(r => (string)m.Lender.GetValue(r)));
            }
        }

        [Fact]
        public void GreaterThanComparesTheFieldValue()
        {
            using (var m = new Mortgages())
            {
                DateTime due = DateTime.Now.Date.AddDays(7);
                m.Add("Yes", due, "Small", 900);
                m.Add("Yes", due, "Large", 250000);
                // The value is text while Amount is currency. The result keeps 250000 and drops
                // 900; a text comparison would have kept 900, since "900" sorts after "1000", so
                // the comparison is numeric.
                var criteria = new List<CustomFilterCriteria> { new CustomFilterCriteria { FieldName = "Amount", ComparisonOperator = ComparisonOperators.GREATER_THAN, Value = "1000" } };

                var found = m.Manager().GetRenewalRecords(7, "MaturityDate", criteria, "Mortgage Details");

                Assert.Equal(new object[] { "Large" }, Values(found, m.Lender));
            }
        }

        [Fact]
        public void LookupsByIdFindTheRecordOrGiveNull()
        {
            using (var m = new Mortgages())
            {
                Contact owner = m.Host.NewContact("Olga", "Owner");
                var linked = m.Add("Yes", DateTime.Today, "A", 0, owner);
                var unlinked = m.Add("Yes", DateTime.Today, "B");
                var manager = m.Manager();

                // Same asserts that the lookups return the very instances Add returned, and an
                // unknown Guid gives null in each lookup.
                Assert.Same(linked, manager.GetMortgageRecordByID(linked.ID));
                Assert.Null(manager.GetMortgageRecordByID(Guid.NewGuid()));
                Assert.Same(unlinked, manager.GetCustomEntityByID(unlinked.ID, "Mortgage Details"));
                Assert.Null(manager.GetCustomEntityByID(Guid.NewGuid(), "Mortgage Details"));
                // GetMortgageContact follows the link set through SetContacts and gives null for a
                // record with no linked contact.
                Assert.Same(owner, manager.GetMortgageContact(linked.ID));
                Assert.Null(manager.GetMortgageContact(unlinked.ID));
                Assert.Same(owner, manager.GetContactByContactID(owner.ID));
                Assert.Null(manager.GetContactByContactID(Guid.NewGuid()));
            }
        }

        [Fact]
        public void FieldListsNameTheFieldsOfEachTable()
        {
            using (var m = new Mortgages())
            {
                var manager = m.Manager();

                // Table fields come back by name in creation order, and GetAllFieldsByTableName
                // for this table gives the same list.
                Assert.Equal(new[] { "Funded", "MaturityDate", "Lender", "Amount" }, manager.GetCustomTableFields());
                Assert.Equal(manager.GetCustomTableFields(), manager.GetAllFieldsByTableName("Mortgage Details"));
                // Only MaturityDate has the Date type; Amount, as currency, is not a date field,
                // and an empty table name gives an empty list.
                Assert.Equal(new[] { "MaturityDate" }, manager.GetDateFieldsByTableName("Mortgage Details"));
                Assert.Empty(manager.GetDateFieldsByTableName(""));
                // Renewal Date is the one contact field the fixture adds, and the descriptor list
                // equals the single descriptor the fixture holds.
                Assert.Equal(new[] { "Renewal Date" }, manager.GetContactFields());
                Assert.Equal(new[] { m.Renewal }, manager.GetContactFieldDescriptors());
                Assert.Equal(4, manager.GetCustomFieldDescriptors("Mortgage Details").Count);
                // An unknown table gives an empty descriptor list, not null.
                Assert.Empty(manager.GetCustomFieldDescriptors("No Such Table"));
            }
        }

        [Fact]
        public void FieldValuesAreFoundByDisplayName()
        {
            using (var m = new Mortgages())
            {
                var record = m.Add("Yes", DateTime.Today, "Credit Union");
                Contact contact = m.Host.NewContact("Rita", "Renew");
                m.Renewal.SetValue(contact, new DateTime(2030, 1, 2));
                var manager = m.Manager();

                // Both upper- and lower-case names find the Lender field, while an unknown table
                // gives null.
                Assert.Same(m.Lender, manager.GetCEFDForTemplate("LENDER", "Mortgage Details"));
                Assert.Null(manager.GetCEFDForTemplate("Lender", "No Such Table"));
                Assert.Equal("Credit Union", manager.GetCustomFieldValue("lender", "Mortgage Details", record));
                Assert.Equal(new DateTime(2030, 1, 2), manager.GetContactFieldValue("Renewal Date", contact));
                Assert.Same(m.Renewal, manager.GetContactField("renewal date"));
                // An unknown contact field gives null and writes an error to the CTM log.
                Assert.Null(manager.GetContactField("Nickname"));
                Assert.Contains("#238ERROR#246Could not find Nickname", Mortgages.CtmLog());
                // A record added with no lender reads back through GetValue as an empty string,
                // not null.
                Assert.Equal("", manager.GetValue(m.Lender, m.Add("No", DateTime.Today)));
            }
        }

        [Fact]
        public void TicketStatusOptionsComeFromTheOpportunityStagePickList()
        {
            using (var m = new Mortgages())
            {
                // Before the Opportunity Stage pick list exists, the options are empty and an
                // invalid pick-list error is logged; once it is added, a new manager returns its
                // items in order.
                Assert.Empty(m.Manager().GetTicketStatusOptions());
                Assert.Contains("#238ERROR#246Invalid Pick List Option", Mortgages.CtmLog());

                m.Host.Framework.PickLists.AddPickList("Opportunity Stage", "Open", "Won");

                Assert.Equal(new[] { "Open", "Won" }, m.Manager().GetTicketStatusOptions());
            }
        }

        [Fact]
        public void CurrentUserNameAndEmailComeFromTheContacts()
        {
            using (var m = new Mortgages())
            {
                Contact contact = m.Host.NewContact("Eve", "Mail");
                contact.ValidEmailAddress = "eve@example.org";
                var manager = m.Manager();

                // The user name is the one the Host supplies, and the e-mail address is the
                // contact's ValidEmailAddress.
                Assert.Equal("Ada Admin", manager.GetCurrentUserName());
                Assert.Equal("eve@example.org", manager.GetEmailAddress(contact));
            }
        }

        [Fact]
        public void LoadedFlagsTellAMissingTableFromAMissingField()
        {
            using (var m = new Mortgages(withMaturity: false))
            using (var empty = new Host())
            {
                // missingField's host has the table but lacks MaturityDate, while missingTable's
                // host has no table at all.
                var missingField = m.Manager();
                var missingTable = new CustomTableManager(empty.Framework);

                // LoadedCustomTable reports whether the table exists, and LoadedFields goes false
                // only when the table exists but lacks a field. With no table LoadedFields stays
                // true, so it takes both flags to tell the two cases apart.
                Assert.True(missingField.LoadedCustomTable);
                Assert.False(missingField.LoadedFields);
                Assert.False(missingTable.LoadedCustomTable);
                Assert.True(missingTable.LoadedFields);
            }
        }
    }

    public class MortgageDashboardTests
    {
        [Fact]
        public void OpeningWithRefusedLicenceShowsNoForm()
        {
            using (var host = new Host())
            {
                var plugin = host.LogOnWithPlugin();

                // OpenMortgageDashboard is called as an event handler would be, with the dialog
                // answered Cancel; the empty result shows that the refused-licence path opens no
                // form.
                var shown = Dialogs.Answer(() => Private.Call(plugin, "OpenMortgageDashboard", null, EventArgs.Empty), DialogResult.Cancel);

                Assert.Empty(shown);
            }
        }

        [Fact]
        public void DashboardListsOneRowPerRecordEarliestMaturityFirst()
        {
            using (var m = new Mortgages())
            using (var dashboard = new MortgageDashboard { _actApp = m.Host.App })
            {
                m.Add("Yes", new DateTime(2027, 5, 1), "Late", 1000);
                m.Add("No", new DateTime(2025, 5, 1), "Early", 2000);

                dashboard.Show();
                var grid = dashboard.Controls.OfType<DataGridView>().Single();

                // Columns follow the table's field order, so cell 2 holds the lender and cell 0
                // the funded state; rows run by maturity, 2025 before 2027.
                Assert.Equal(new[] { "Funded", "MaturityDate", "Lender", "Amount" }, grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
                Assert.Equal(new[] { "Early", "Late" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[2].Value));
                Assert.Equal("No", grid.Rows[0].Cells[0].Value);
            }
        }
    }
}
