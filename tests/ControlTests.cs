/*
 * Checks three custom controls on their own: GridFieldMap as a dictionary key and as text,
 * TablessControl's own reply to one window message, and ElviVelTabbedPanel selecting a page once
 * it is hosted on a shown form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ALLAVEL;
using ElviVel.ActPlugin;
using ElviVel.CustomControls;
using Xunit;

namespace ElviVel.Tests
{
    public class ControlTests
    {
        [Fact]
        public void GridFieldMapFindsItsEntryByFieldAndRecordType()
        {
            // The two keys share a field name and differ only in record type, so the lookups below
            // show that both parts count in key equality.
            var columns = new Dictionary<GridFieldMap, int>
            {
                { new GridFieldMap { FieldName = "Lender", RecordType = CRecordType.Contact }, 1 },
                { new GridFieldMap { FieldName = "Lender", RecordType = CRecordType.Opportunity }, 2 }
            };

            Assert.Equal(2, columns[new GridFieldMap { FieldName = "Lender", RecordType = CRecordType.Opportunity }]);
            Assert.False(columns.ContainsKey(new GridFieldMap { FieldName = "Lender", RecordType = CRecordType.Group }));
            // With no RecordType set, ToString still names Contact, so the default record type
            // prints as Contact.
            Assert.Equal("Lender in Contact", new GridFieldMap { FieldName = "Lender" }.ToString());
        }

        [Fact]
        public void TablessControlAnswersTheTabAdjustMessageItself()
        {
            using (var tabs = new TablessControl())
            {
                tabs.TabPages.Add("one");
                // CreateControl runs before Handle is read, so the message carries the control's
                // real window handle.
                tabs.CreateControl();
                // WndProc takes the Message by reference, so the args array is kept and the
                // changed struct is read back from args[0], not from a local copy.
                var args = new object[] { Message.Create(tabs.Handle, 0x1328, IntPtr.Zero, IntPtr.Zero) };

                Private.Call(tabs, "WndProc", args);

                Assert.Equal(new IntPtr(1), ((Message)args[0]).Result);
            }
        }

        [Fact]
        public void TabbedPanelShowsItsPagesOnAForm()
        {
            using (var form = new Form())
            {
                var panel = new ElviVelTabbedPanel();
                panel.TabPages.Add("first");
                panel.TabPages.Add("second");
                form.Controls.Add(panel);

                // Showing the form creates the panel's handle, which Created asserts, before the
                // second page is selected.
                form.Show();
                panel.SelectedIndex = 1;

                Assert.True(panel.Created);
                Assert.Equal("second", panel.SelectedTab.Text);
            }
        }
    }
}
