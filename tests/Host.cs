using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Act.Framework;
using Act.Framework.Contacts;
using Act.Framework.Users;
using Act.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElviVel.Tests
{
    /// <summary>The host stand-in as the example builds it, with an administrator logged on.</summary>
    internal sealed class Host : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "elvivel-tests-" + Guid.NewGuid().ToString("N"));
        public readonly ActFramework Framework;
        public readonly ActApplication App;
        public readonly User Admin;

        /// <summary>The loggers write under ApplicationData, which Mono takes from XDG_CONFIG_HOME.</summary>
        public static readonly string AppData = Path.Combine(Path.GetTempPath(), "elvivel-tests-" + Guid.NewGuid().ToString("N"), "appdata");

        static Host()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", AppData);
        }

        public Host(string database = "TestDb")
        {
            Directory.CreateDirectory(Folder);
            Framework = new ActFramework(database, Folder);
            App = new ActApplication(Framework);
            Admin = new User(Framework.Roles.Role_Administrator, NewContact("Ada", "Admin"));
            Framework.CurrentUser = Admin;
        }

        public Contact NewContact(string first, string last)
        {
            Contact contact = Framework.Contacts.CreateContact();
            contact.FirstName = first;
            contact.LastName = last;
            contact.Update();
            return contact;
        }

        /// <summary>The add-on loaded as the host loads it, with the administrator logged on.</summary>
        public ElviVel.ActPlugin.MainClass LogOnWithPlugin()
        {
            var plugin = new ElviVel.ActPlugin.MainClass();
            plugin.OnLoad(App);
            App.Logon(Admin);
            return plugin;
        }

        public User NewUser(string role) => new User(Framework.Roles.AddRole(role), NewContact("Ulla", "User"));

        public void Dispose()
        {
            App.Dispose();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    internal static class Private
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public static object Call(object target, string method, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(method, Any).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        public static T Get<T>(object target, string field) => (T)target.GetType().GetField(field, Any).GetValue(target);

        public static void Set(object target, string field, object value) => target.GetType().GetField(field, Any).SetValue(target, value);

        public static T Handler<T>(object target, string method) where T : Delegate => (T)Delegate.CreateDelegate(typeof(T), target, method);
    }

    /// <summary>Answers the modal dialogs that open while an action runs, in order, and records their texts.</summary>
    internal static class Dialogs
    {
        public static List<string> Answer(Action action, params DialogResult[] answers)
        {
            var seen = new List<string>();
            var queue = new Queue<DialogResult>(answers);
            var before = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (before.Contains(form) || !form.Modal || queue.Count == 0)
                        continue;
                    // Mono's message box draws its text itself rather than in a child control.
                    object message = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form);
                    seen.Add(form.Text + "|" + message + "|" + string.Join("|", AllTexts(form)));
                    form.DialogResult = queue.Dequeue();
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            return seen;
        }

        private static IEnumerable<string> AllTexts(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child.Text;
                foreach (string text in AllTexts(child))
                    yield return text;
            }
        }
    }
}
