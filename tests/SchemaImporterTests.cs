using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ElviVel.ActPlugin;
using Xunit;

namespace ElviVel.Tests
{
    public class SchemaImporterTests
    {
        private static string S(int id) => ResourceStrings.StringTable.Get(id);

        private static void Next(SchemaImporterForm form) => Private.Call(form, "btnNext_Click", null, EventArgs.Empty);

        private static T Field<T>(SchemaImporterForm form, string name) => Private.Get<T>(form, name);

        [Fact]
        public void OpeningWithRefusedLicenceShowsNoForm()
        {
            using (var host = new Host())
            {
                var plugin = host.LogOnWithPlugin();

                var shown = Dialogs.Answer(() => Private.Call(plugin, "OpenSchemaImporter", "cmd"), DialogResult.Cancel);

                Assert.Empty(shown);
            }
        }

        [Theory]
        [InlineData(true, false, true, true)]
        [InlineData(false, false, false, false)]
        [InlineData(true, true, true, false)]
        public void ChecksPageShowsEachPrerequisite(bool admin, bool subscriber, bool firstPasses, bool secondPasses)
        {
            using (var host = new Host())
            using (var form = new SchemaImporterForm { _actApp = host.App })
            {
                if (!admin)
                    host.Framework.CurrentUser = host.NewUser("Sales");
                host.Framework.SynchronizationManager.IsSubscriberDB = subscriber;
                form.Show();

                Next(form);

                Assert.Same(firstPasses ? ButtonImages.GetSuccessImage() : ButtonImages.GetErrorImage(), Field<PictureBox>(form, "pbResult1").Image);
                if (!firstPasses)
                    Assert.Null(Field<PictureBox>(form, "pbResult2").Image);
                else
                    Assert.Same(secondPasses ? ButtonImages.GetSuccessImage() : ButtonImages.GetErrorImage(), Field<PictureBox>(form, "pbResult2").Image);
                Assert.Equal(secondPasses ? S(4094) : S(4224), Field<Label>(form, "lblResult").Text);
                Assert.Equal(secondPasses, Field<Button>(form, "btnNext").Enabled);
            }
        }

        [Fact]
        public void ImportWritesTheSchemaRunsTheHostImportOnceAndLogsTwoLines()
        {
            using (var host = new Host("SalesDb"))
            using (var form = new SchemaImporterForm { _actApp = host.App })
            {
                string schemaFile = Path.Combine(Path.GetTempPath(), "SalesDb" + S(3682));
                File.Delete(schemaFile);
                int imports = 0;
                string imported = null;
                host.App.RegisterCommand(S(3724), name => { imports++; imported = File.ReadAllText(schemaFile); }, Act.UI.RegisterType.Normal);
                form.Show();
                Next(form);
                Next(form);

                var boxes = Dialogs.Answer(() => Next(form), DialogResult.OK);
                Private.Call(form, "btnBack_Click", null, EventArgs.Empty);
                Next(form);

                Assert.Equal(1, imports);
                Assert.Equal(ButtonImages.GetSchemaText(), imported);
                Assert.Single(boxes);
                string[] lines = Field<TextBox>(form, "tbSchemaImportStatus").Lines.Where(l => l != "").ToArray();
                Assert.Equal(2, lines.Length);
                Assert.EndsWith(S(4086) + S(3632), lines[0]);
                Assert.EndsWith(S(4086) + S(3848), lines[1]);
                Assert.True(Field<Button>(form, "btnBack").Enabled);
                Assert.True(Field<Button>(form, "btnNext").Enabled);
                File.Delete(schemaFile);
            }
        }

        [Fact]
        public void FinishPageEnablesOnlyFinish()
        {
            using (var host = new Host())
            using (var form = new SchemaImporterForm { _actApp = host.App })
            {
                form.Show();
                Next(form);
                Next(form);
                Dialogs.Answer(() => Next(form), DialogResult.OK);
                Next(form);

                Assert.Equal(4, Field<TablessControl>(form, "tabControlWizard").SelectedIndex);
                Assert.True(Field<Button>(form, "btnFinish").Enabled);
                Assert.False(Field<Button>(form, "btnBack").Enabled);
                Assert.False(Field<Button>(form, "btnNext").Enabled);
                File.Delete(Path.Combine(Path.GetTempPath(), "TestDb" + S(3682)));
            }
        }

        [Fact]
        public void CancelClosesOnlyAfterYes()
        {
            using (var host = new Host())
            using (var form = new SchemaImporterForm { _actApp = host.App })
            {
                form.Show();
                var cancel = Field<Button>(form, "btnCancel");

                var asked = Dialogs.Answer(() => cancel.PerformClick(), DialogResult.No);
                Assert.True(form.Visible);
                Dialogs.Answer(() => cancel.PerformClick(), DialogResult.Yes);

                Assert.Single(asked);
                Assert.False(form.Visible);
            }
        }

        [Fact]
        public void LinkRunsTheCustomTableConfiguration()
        {
            using (var host = new Host())
            using (var form = new SchemaImporterForm { _actApp = host.App })
            {
                string ran = null;
                host.App.RegisterCommand("Tools_CTMConfigure", name => ran = name, Act.UI.RegisterType.Normal);

                Private.Call(form, "HyperLink_LoadCTM_Click", null, null);

                Assert.Equal("Tools_CTMConfigure", ran);
            }
        }
    }
}
