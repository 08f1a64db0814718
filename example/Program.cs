using System;
using System.IO;
using System.Windows.Forms;
using Act.Framework;
using Act.Framework.Users;
using Act.UI;
using ElviVel.ActPlugin;

namespace Example
{
    /// <summary>
    /// The host's part: its main window with a logged-on administrator, and the add-on loaded into it.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            var framework = new ActFramework("Example", Path.Combine(Path.GetTempPath(), "ElviVelExample"));
            var admin = framework.Contacts.CreateContact();
            admin.FirstName = "Ada";
            admin.LastName = "Admin";
            admin.Update();

            var app = new ActApplication(framework);
            var plugin = new MainClass();
            plugin.OnLoad(app);
            app.Logon(new User(framework.Roles.Role_Administrator, admin));
            Application.Run(app);
        }
    }
}
