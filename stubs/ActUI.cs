// Stand-in for the host program's UI SDK (Act.UI, Act.UI.Core, Act.Shared.Windows.Forms.Navigation):
// a plain in-memory main window. Its events are raised by the methods the example and the tests call
// (Logon, Logoff, LoadView, SetCurrentContact); command bars are plain collections, not drawn.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Act.Framework;
using Act.Framework.Contacts;
using Act.Framework.Users;
using Act.UI.Core;

namespace Act.UI
{
    public delegate void CommandHandler(string commandName);

    public delegate void ViewEventHandler(object sender, ViewEventArgs e);

    public class ViewEventArgs : EventArgs
    {
    }

    public enum RegisterType
    {
        Normal,
        Shell,
        Explorer,
        Both
    }

    public interface IPlugin
    {
        void OnLoad(ActApplication app);
        void OnUnLoad();
    }

    public class Explorer
    {
        public CommandBarCollection CommandBarCollection { get; } = new CommandBarCollection();
    }

    public class ApplicationState
    {
        public ContactList CurrentContactList { get; set; }
        public Contact CurrentContact { get; set; }
    }

    /// <summary>The host's main window.</summary>
    public class ActApplication : Form
    {
        private readonly Dictionary<string, CommandHandler> commands = new Dictionary<string, CommandHandler>();

        public ActApplication(ActFramework framework)
        {
            ActFramework = framework;
            Text = "CRM host (stand-in)";
            ClientSize = new Size(800, 500);
        }

        public event EventHandler AfterLogon;
        public event EventHandler BeforeLogoff;
        public event ViewEventHandler ViewLoaded;
        public event EventHandler CurrentContactChanged;
        public event EventHandler CurrentViewChanged;

        public ActFramework ActFramework { get; }
        public Explorer Explorer { get; } = new Explorer();
        public ApplicationState ApplicationState { get; } = new ApplicationState();
        public string CurrentViewName { get; private set; } = "";
        public string PADFileToOpen { get; set; } = "";

        /// <summary>The names of the commands registered now.</summary>
        public ICollection<string> RegisteredCommands => commands.Keys;

        public void RegisterCommand(string commandName, CommandHandler handler, RegisterType type)
        {
            commands[commandName] = handler;
        }

        public void RevokeCommand(string commandName)
        {
            commands.Remove(commandName);
        }

        public void ExecuteCommand(string commandName)
        {
            if (commands.TryGetValue(commandName, out CommandHandler handler))
                handler(commandName);
        }

        public void RefreshLoadedViews()
        {
            Invalidate();
        }

        public void Logon(User user)
        {
            ActFramework.CurrentUser = user;
            AfterLogon?.Invoke(this, EventArgs.Empty);
        }

        public void Logoff()
        {
            BeforeLogoff?.Invoke(this, EventArgs.Empty);
        }

        public void LoadView(string viewName)
        {
            CurrentViewName = viewName;
            CurrentViewChanged?.Invoke(this, EventArgs.Empty);
            ViewLoaded?.Invoke(this, new ViewEventArgs());
        }

        public void SetCurrentContact(Contact contact)
        {
            ApplicationState.CurrentContact = contact;
            CurrentContactChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Act.UI.Core
{
    public class CommandBarCollection
    {
        private readonly List<CommandBar> bars = new List<CommandBar>();

        public CommandBar this[string barName] => bars.Find(b => b.Name == barName);
        public CommandBar this[int index] => bars[index];
        public int Count => bars.Count;

        public CommandBar Add(string barName)
        {
            var bar = new CommandBar(barName);
            bars.Add(bar);
            return bar;
        }
    }

    public class CommandBar
    {
        public CommandBar(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public CommandBarControlCollection ControlCollection { get; } = new CommandBarControlCollection();
    }

    public class CommandBarControlCollection
    {
        private readonly List<CommandBarControl> items = new List<CommandBarControl>();

        /// <summary>The control with that command name at any depth, or null.</summary>
        public CommandBarControl this[string commandName] => FindIn(items, commandName);
        public CommandBarControl this[int index] => items[index];
        public int Count => items.Count;

        public void Add(CommandBarControl item) => items.Add(item);
        public void Remove(CommandBarControl item) => items.Remove(item);
        public void RemoveAt(int index) => items.RemoveAt(index);
        public object Find(string commandName) => this[commandName];

        private static CommandBarControl FindIn(IEnumerable<CommandBarControl> controls, string commandName)
        {
            foreach (CommandBarControl control in controls)
            {
                if (control.Command == commandName)
                    return control;
                CommandBarControl found = FindIn(control.SubItems, commandName);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    public class CommandBarControl
    {
        public enum ItemDisplayStyle
        {
            ImageAndText,
            ImageCaptionAndWrap
        }

        private readonly List<CommandBarControl> subItems = new List<CommandBarControl>();

        public CommandBarControl(string text, string name, string command)
        {
            Text = text;
            Name = name;
            Command = command;
        }

        public string Text { get; }
        public string Name { get; }
        public string Command { get; }
        public ItemDisplayStyle DisplayStyle { get; set; }
        public Icon Icon { get; set; }
        public bool HasSeparator { get; set; }
        public bool IsVisible { get; set; }
        public CommandBarControlCollection Parent { get; set; }
        public IList<CommandBarControl> SubItems => subItems;

        public void AddSubItem(CommandBarControl item) => subItems.Add(item);
        public void AddSubItem(CommandBarControl item, int position) => subItems.Insert(Math.Min(position, subItems.Count), item);
        public void RemoveSubItem(CommandBarControl item) => subItems.Remove(item);
    }

    public class CommandBarButton : CommandBarControl
    {
        /// <summary>
        /// This stub drops click and both images, so choosing the button runs nothing. In the host,
        /// a command bar button calls its click handler when chosen.
        /// </summary>
        public CommandBarButton(string text, string name, EventHandler click, string command, Image image, Image alternateImage)
            : base(text, name, command)
        {
        }
    }
}

namespace Act.Shared.Windows.Forms.Navigation
{
    public class NavBar : Control
    {
        public NavBarGroupCollection Groups { get; } = new NavBarGroupCollection();
    }

    public class NavBarGroupCollection
    {
        private readonly List<NavBarGroup> groups = new List<NavBarGroup>();

        public object this[string name] => groups.Find(g => g.Name == name);

        public NavBarGroup Add(string name)
        {
            var group = new NavBarGroup { Name = name, Text = name };
            groups.Add(group);
            return group;
        }
    }

    public class NavBarGroup
    {
        public string Name { get; set; }
        public string Text { get; set; }
    }
}

namespace Act.Shared.ComponentModel
{
    /// <summary>The add-on imports this namespace and takes nothing from it.</summary>
    public static class NamespaceInfo
    {
    }
}
