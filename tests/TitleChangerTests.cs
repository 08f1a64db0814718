/*
 * Tests TitleChanger against a Host whose window starts as "First title" and holds a nav bar with
 * one group. The Fixture gives each test a TitleStore on the changer's settings path. It can also
 * wire the changer as logon would, without the licence check. Saved titles and company names can
 * then be set before or after wiring and checked through text changes, view changes, the settings
 * dialog and logoff. UcConfigTests checks the config control's licence state and its sample
 * tooltips.
 */
using System;
using System.Windows.Forms;
using Act.Shared.Windows.Forms.Navigation;
using Act.UI.Core;
using ElviVel.Plugin;
using ElviVel.TitleChanger;
using Xunit;

namespace ElviVel.Tests
{
    public class TitleChangerTests
    {
        /// <summary>
        /// Reads a resource string by id; the fixture uses these strings to name the nav bar and
        /// its group.
        /// </summary>
        private static string S(int id) => (string)ResourceStrings.GetString(id);

        private sealed class Fixture : IDisposable
        {
            public readonly Host Host = new Host();
            public readonly TitleChanger.TitleChanger Changer = new TitleChanger.TitleChanger();
            public readonly NavBarGroup Group;

            public Fixture()
            {
                // The title is set before ActApp is assigned, and this is the title the changer
                // keeps as its original and later restores.
                Host.App.Text = "First title";
                var navBar = new NavBar { Name = S(1458) };
                Group = navBar.Groups.Add(S(1474));
                Host.App.Controls.Add(navBar);
                Changer.ActApp = Host.App;
            }

            /// <summary>
            /// Each access builds a new TitleStore on the same path, so settings saved through one
            /// store are read by the next.
            /// </summary>
            public TitleStore Store => new TitleStore((string)Private.Call(Changer, "GetSettingsPath"));

            /// <summary>What OnActLogon does behind its licence check: the store, then the three handlers.</summary>
            public void WireAsLogonDoes()
            {
                Private.Set(Changer, "m_SettingsManager", Store);
                Host.App.CurrentViewChanged += Handler("OnActViewChange");
                Host.App.TextChanged += Handler("OnActTextChanged");
                Host.App.BeforeLogoff += Handler("OnActFormClosing");
                // The text-changed handler is called once by hand, so a saved title takes effect
                // right after wiring, before the host's text ever changes.
                Private.Call(Changer, "OnActTextChanged", null, null);
            }

            private EventHandler Handler(string name) => Private.Handler<EventHandler>(Changer, name);

            public void Dispose() => Host.Dispose();
        }

        [Fact]
        public void LogonWithRefusedLicenceChangesNoTitleAndAddsNoMenuItem()
        {
            using (var f = new Fixture())
            {
                CommandBar menu = f.Host.App.Explorer.CommandBarCollection.Add(S(1412));
                f.Store.SaveSettings(new TitleInfo { Title = "Saved title" });

                // With the licence refused, OnActLogon hooks nothing: a later text change stands,
                // and no menu item or command is registered.
                f.Changer.OnActLogon();
                f.Host.App.Text = "Host title";

                Assert.Equal("Host title", f.Host.App.Text);
                Assert.Equal(0, menu.ControlCollection.Count);
                Assert.Empty(f.Host.App.RegisteredCommands);
            }
        }

        [Fact]
        public void SavedTitleIsAppliedAndTheFirstTitleKept()
        {
            using (var f = new Fixture())
            {
                f.Store.SaveSettings(new TitleInfo { Title = "Saved title" });
                f.WireAsLogonDoes();
                Assert.Equal("Saved title", f.Host.App.Text);

                // The TextChanged handler puts the saved title back after the host changes it.
                f.Host.App.Text = "Host title";

                Assert.Equal("Saved title", f.Host.App.Text);
                Assert.Equal("First title", Private.Get<string>(f.Changer, "m_sOriginalTitle"));
            }
        }

        [Fact]
        public void EmptySavedTitleRestoresTheFirstTitle()
        {
            using (var f = new Fixture())
            {
                f.WireAsLogonDoes();
                // The empty title is saved after wiring and still takes effect at the next text
                // change, which restores the original title.
                f.Store.SaveSettings(new TitleInfo { Title = "" });

                f.Host.App.Text = "Host title";

                Assert.Equal("First title", f.Host.App.Text);
            }
        }

        [Fact]
        public void WithoutSavedSettingsTheTitleIsLeftAlone()
        {
            using (var f = new Fixture())
            {
                f.WireAsLogonDoes();

                f.Host.App.Text = "Host title";

                Assert.Equal("Host title", f.Host.App.Text);
            }
        }

        [Fact]
        public void SettingsDialogSavesTitleAndCompanyAfterOkOnly()
        {
            using (var f = new Fixture())
            {
                f.WireAsLogonDoes();
                var form = Private.Get<LabelChangerSettingsForm>(f.Changer, "m_LabelChangerSettingsForm");
                form.tbTitle.Text = "Office";
                form.tbCompanyName.Text = "Acme Ltd";

                // Cancel saves nothing and leaves the title as it was; OK saves both boxes,
                // applies the title and puts the company name on the group.
                Dialogs.Answer(() => Private.Call(f.Changer, "OnCommandBarClick", "view"), DialogResult.Cancel);
                Assert.Null(f.Store.GetSettings());
                Assert.Equal("First title", f.Host.App.Text);

                Dialogs.Answer(() => Private.Call(f.Changer, "OnCommandBarClick", "view"), DialogResult.OK);

                TitleInfo saved = f.Store.GetSettings();
                Assert.Equal("Office", saved.Title);
                Assert.Equal("Acme Ltd", saved.CompanyName);
                Assert.Equal("Office", f.Host.App.Text);
                Assert.Equal("Acme Ltd", f.Group.Text);
            }
        }

        [Fact]
        public void ViewChangeShowsTheCompanyNameOrTheGroupsDefault()
        {
            using (var f = new Fixture())
            {
                f.Store.SaveSettings(new TitleInfo { Title = "T", CompanyName = "Acme Ltd" });
                f.WireAsLogonDoes();
                // Loading a view raises CurrentViewChanged, which puts the saved company name on
                // the group.
                f.Host.App.LoadView("Contacts");
                Assert.Equal("Acme Ltd", f.Group.Text);

                f.Store.SaveSettings(new TitleInfo { Title = "T", CompanyName = "" });
                // With an empty company name saved, the text handler and then UpdateView are
                // called directly, and the group falls back to its resource default.
                Private.Call(f.Changer, "OnActTextChanged", null, null);
                Private.Call(f.Changer, "UpdateView");

                Assert.Equal(S(1474), f.Group.Text);
            }
        }

        [Fact]
        public void LogoffRestoresTheFirstTitleAndUnhooks()
        {
            using (var f = new Fixture())
            {
                f.Store.SaveSettings(new TitleInfo { Title = "Saved title" });
                f.WireAsLogonDoes();

                // The first logoff restores the original title and unhooks the handlers, so the
                // next text change stands and a second logoff changes nothing.
                f.Host.App.Logoff();
                Assert.Equal("First title", f.Host.App.Text);
                f.Host.App.Text = "Next user's title";

                Assert.Equal("Next user's title", f.Host.App.Text);
                f.Host.App.Text = "Other";
                f.Host.App.Logoff();
                Assert.Equal("Other", f.Host.App.Text);
            }
        }
    }

    public class UcConfigTests
    {
        [Fact]
        public void ControlIsDisabledWhileTheLicenceIsNotActivated()
        {
            using (var config = new ucConfig())
            {
                // A new ucConfig starts disabled because its licence is not activated.
                Assert.False(config.Enabled);
            }
        }

        [Fact]
        public void SampleLinksShowTheirTooltips()
        {
            using (var form = new Form())
            using (var config = new ucConfig())
            {
                form.Controls.Add(config);
                // The form is shown so the tooltip can appear; its window is read through
                // ToolTip's private tooltip_window field.
                form.Show();
                ToolTip toolTip = Private.Get<ToolTip>(config, "toolTip");

                Private.Call(config, "btnSampleTitle_Click", null, EventArgs.Empty);
                Control tip = Private.Get<Control>(toolTip, "tooltip_window");
                Assert.Equal("Beispiel für die Anrede", tip.Text);
                Assert.True(tip.Visible);

                // Both sample handlers share one tooltip window, which switches to the second
                // text.
                Private.Call(config, "btnSampleCompanyName_LinkClicked", null, null);
                Assert.Equal("Beispiel für die Firmierung", tip.Text);
            }
        }
    }
}
