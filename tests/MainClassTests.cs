using System.Linq;
using Act.UI.Core;
using ElviVel.ActPlugin;
using Xunit;

namespace ElviVel.Tests
{
    public class MainClassTests
    {
        [Fact]
        public void LogonWithRefusedLicenceAddsNothingAndLogoffRunsCleanly()
        {
            using (var host = new Host())
            {
                CommandBar menu = host.App.Explorer.CommandBarCollection.Add(ResourceStrings.StringTable.Get(1390));
                var plugin = new MainClass();
                plugin.OnLoad(host.App);

                var boxes = Dialogs.Answer(() => host.App.Logon(host.Admin), System.Windows.Forms.DialogResult.OK);
                host.App.LoadView(ResourceStrings.StringTable.Get(1210));
                string title = host.App.Text;
                boxes.AddRange(Dialogs.Answer(() => host.App.Logoff(), System.Windows.Forms.DialogResult.OK));

                Assert.Empty(boxes);
                Assert.Equal(0, menu.ControlCollection.Count);
                Assert.Empty(host.App.RegisteredCommands);
                Assert.Equal(title, host.App.Text);
            }
        }
    }
}
