/*
 * Replaces the host application's window title and the caption of a navigation-bar group with
 * values from a workgroup settings store, and puts the original title back at logoff. OnActLogon
 * is the entry point: after a license check it creates the store, attaches title, view and logoff
 * handlers, applies the stored title at once and fills the settings form. It also adds a menu
 * command, but only for administrators. That command shows the settings form, saves its values and
 * reapplies them. The title handler and the logoff handler share m_sOriginalTitle.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Act.UI;
using Act.UI.Core;
using Act.Framework.SupplementalFiles;
using Act.Framework.Users;
using Act.Framework.Roles;
using Act.Framework;
using Act.Shared.Windows.Forms.Navigation;
using Shared.Licensing;
using App.Startup;

namespace ElviVel.TitleChanger
{
	public partial class TitleChanger
	{
		private ActApplication m_ActApplication;
		/// <summary>
		/// Stays null until OnActLogon passes the license check; InitializeUI and OnActTextChanged
		/// both read from it.
		/// </summary>
		private TitleStore m_SettingsManager;
		private LabelChangerSettingsForm m_LabelChangerSettingsForm;
		private NavBar m_NavBar;
		/// <summary>
		/// Holds the first title that OnActTextChanged sees, so OnActFormClosing can restore it.
		/// </summary>
		private string m_sOriginalTitle;
		/// <summary>
		/// Holds the settings last read or saved; UpdateView reads CompanyName from it, so it must
		/// be set before UpdateView runs.
		/// </summary>
		private TitleInfo m_Settings;

		public ActApplication ActApp
		{
			get
			{
				return m_ActApplication;
			}
			set
			{
				m_ActApplication = value;
			}
		}

		#region Constructors
		/// <summary>
		/// Runs once, before the first instance is created or any static member is used.
		/// </summary>
		static TitleChanger()
		{
			InitializeLicensing();
		}

		public TitleChanger()
		{
			RegisterServices();
			m_LabelChangerSettingsForm = new LabelChangerSettingsForm();
			m_NavBar = new NavBar();
			RegisterInstance(this);
		}
		#endregion

		#region InitializeUI()
		public void InitializeUI()
		{
			try
			{
				m_Settings = m_SettingsManager.GetSettings();

				if (m_Settings != null)
				{
					m_LabelChangerSettingsForm.tbCompanyName.Text = m_Settings.CompanyName;
					m_LabelChangerSettingsForm.tbTitle.Text = m_Settings.Title;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message,(string)ResourceStrings.GetString(998),MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}

		}
		#endregion

		#region Properties
		public string Name
		{
			get
			{
				return (string)ResourceStrings.GetString(1066);
			}
		}

		public string Description
		{
			get
			{
				return (string)ResourceStrings.GetString(1106);
			}
		}

		public string Author
		{
			get
			{
				return (string)ResourceStrings.GetString(1238);
			}
		}

		public string Version
		{
			get
			{
				return (string)ResourceStrings.GetString(1266);
			}
		}

		public int MinimumActVersion
		{
			get
			{
				return 13;
			}
		}
		#endregion

		#region IsAdministrator()
		/// <summary>
		/// Returns true only when the current user's role ID equals the administrator role's ID.
		/// </summary>
		public bool IsAdministrator()
		{
			if (ActApp.ActFramework.CurrentUser.Role.RoleID != ActApp.ActFramework.Roles.Role_Administrator.RoleID)
				return false;
			else
				return true;
		}
		#endregion

		#region Dispose()
		public void Dispose()
		{
		}
		#endregion

		#region OnActLogon()
		public void OnActLogon()
		{
			if (!QLicenseManager.GetInstance.IsLicenseActivated())
				return;

			// The store must exist before the handlers are attached, because OnActTextChanged
			// reads from it.
			m_SettingsManager = new TitleStore(GetSettingsPath());

			ActApp.CurrentViewChanged += new EventHandler(OnActViewChange);
			ActApp.TextChanged += new EventHandler(OnActTextChanged);
			ActApp.BeforeLogoff += new EventHandler(OnActFormClosing);
			// Called directly with null arguments, which the handler ignores, so the original
			// title is captured and the stored title applied at logon without waiting for a text
			// change.
			OnActTextChanged(null, null);

			InitializeUI();

			if (IsAdministrator())
			{
				AddTitleChangerMenuItem((string)ResourceStrings.GetString(1276),(string)ResourceStrings.GetString(958),null,false,new  CommandHandler(OnCommandBarClick),0);
			}
		}
		#endregion

		#region OnCommandBarClick(string commandName)
		private void OnCommandBarClick(string commandName)
		{
			// Cancelling the dialog leaves the stored and applied settings unchanged.
			if (m_LabelChangerSettingsForm.ShowDialog() != DialogResult.OK) return;

			// Saves through a new store on the same path instead of m_SettingsManager.
			TitleStore settingsManager = new TitleStore(GetSettingsPath());

			m_Settings = new TitleInfo();

			m_Settings.Title = m_LabelChangerSettingsForm.tbTitle.Text;
			m_Settings.CompanyName = m_LabelChangerSettingsForm.tbCompanyName.Text;

			settingsManager.SaveSettings(m_Settings);

			UpdateView();
			// Setting Text raises TextChanged, so OnActTextChanged rereads the saved settings.
			// With a non-empty Title, Text already matches and nothing more is written. With an
			// empty Title, the handler writes the original title back.
			ActApp.Text = m_Settings.Title;
		}
		#endregion

		#region IsRegisteredCommand(string commandName)
		private bool IsRegisteredCommand(string commandName)
		{
			return ActApp.Explorer.CommandBarCollection[(string)ResourceStrings.GetString(1412)].ControlCollection[commandName] != null;
		}
		#endregion

		#region RemoveRegisteredCommand(string commandName)
		private void RemoveRegisteredCommand(string commandName)
		{
			// Revokes the command handler first, then removes the button from the parent menu that
			// GetParentCommand names.
			ActApp.RevokeCommand(commandName);

			CommandBarControl control = (CommandBarControl)(ActApp.Explorer.CommandBarCollection[(string)ResourceStrings.GetString(1412)].ControlCollection[commandName]);

			((CommandBarControl)ActApp.Explorer.CommandBarCollection[(string)ResourceStrings.GetString(1412)].ControlCollection[GetParentCommand(commandName)]).RemoveSubItem(control);
		}
		#endregion

		#region AddTitleChangerMenuItem(string commandName, string text, Icon icon, bool hasSeparator, CommandHandler commandHandler, int position)
		private void AddTitleChangerMenuItem(string commandName, string text, Icon icon, bool hasSeparator, CommandHandler commandHandler, int position)
		{
			// Any exception is swallowed and the item is simply not added. This includes a missing
			// command bar and a command name without the separator.
			try 
			{
				// Runs on every logon, so an existing entry is removed before the button is added
				// again.
				if (IsRegisteredCommand(commandName)) 
				{
					RemoveRegisteredCommand(commandName);
				}
				CommandBarControl baseMenu = (CommandBarControl)ActApp.Explorer.CommandBarCollection[(string)ResourceStrings.GetString(1412)].ControlCollection[GetParentCommand(commandName)];

				CommandBarButton commandBarButton = new CommandBarButton(text, text, (EventHandler)null, commandName, (Image)null, (Image)null);
				commandBarButton.DisplayStyle = CommandBarControl.ItemDisplayStyle.ImageCaptionAndWrap;
				if (icon != null)
				{
					commandBarButton.Icon = icon;
				}
				commandBarButton.HasSeparator = hasSeparator;
				ActApp.RegisterCommand(commandName, new CommandHandler(commandHandler.Invoke), RegisterType.Explorer);
				baseMenu.AddSubItem(commandBarButton, position);
			} 
			catch {
			}
		}
		#endregion

		#region GetParentCommand(string commandName)
		private string GetParentCommand(string commandName)
		{
			// Keeps everything before the last separator. For segments A, B and C joined by the
			// separator, it returns A and B still joined. If there is no separator, LastIndexOf
			// returns -1 and Substring throws.
			return commandName.Substring(0, commandName.LastIndexOf((string)ResourceStrings.GetString(1446)));
		}
		#endregion

		#region Register Event Handlers
		#region OnActFormClosing(object sender, EventArgs e)
		private void OnActFormClosing(object sender, EventArgs e)
		{
			ActApp.CurrentViewChanged -= new EventHandler(OnActViewChange);
			// TextChanged is detached before Text is written, so restoring the original title does
			// not trigger the handler and reapply the custom one.
			ActApp.TextChanged -= new EventHandler(OnActTextChanged);
			ActApp.Text = m_sOriginalTitle;
			ActApp.BeforeLogoff -= new EventHandler(OnActFormClosing);
		}
		#endregion

		#region OnActViewChange(object sender, EventArgs e)
		private void OnActViewChange(object sender, EventArgs e)
		{
			UpdateView();
		}
		#endregion

		#region OnActTextChanged(object sender, System.EventArgs e)
		/// <summary>
		/// The first title seen is kept in m_sOriginalTitle before any custom title is applied, so
		/// logoff can restore the original. Each write to ActApp.Text is wrapped in unsubscribe and
		/// resubscribe, because the write raises TextChanged again and would otherwise re-enter
		/// this handler.
		/// </summary>
		private void OnActTextChanged(object sender, System.EventArgs e)
		{
			// Any exception is swallowed and the title is left as it is.
			try
			{
				// Set only once, so later custom titles never overwrite the saved original.
				if (String.IsNullOrEmpty(m_sOriginalTitle))
					m_sOriginalTitle = ActApp.Text;

				m_Settings = m_SettingsManager.GetSettings();

				// When no settings are stored, the current title is left untouched.
				if (m_Settings == null)
					return;

				if (String.IsNullOrEmpty(m_Settings.Title))
				{
					ActApp.TextChanged -= new EventHandler(OnActTextChanged);
					ActApp.TextChanged -= new EventHandler(OnActTextChanged);
					ActApp.Text = m_sOriginalTitle;
					ActApp.TextChanged += new EventHandler(OnActTextChanged);
				}
				else if (ActApp.Text != m_Settings.Title)
				{
					ActApp.TextChanged -= new EventHandler(OnActTextChanged);
					ActApp.Text = m_Settings.Title;
					ActApp.TextChanged += new EventHandler(OnActTextChanged);
				}
			}
			catch
			{}
		}
		#endregion
		#endregion

		#region GetSettingsPath()
		private string GetSettingsPath()
		{
			string strPath = null;

			strPath = ActApp.ActFramework.SupplementalFileManager.Workgroup.GetTypePath(SupplementalType.Workgroup, true);

			// Adds the trailing separator only when it is missing. An empty path makes Substring
			// throw here.
			if (!strPath.Substring(strPath.Length - 1, 1).Equals((string)ResourceStrings.GetString(1452)))
			{
				strPath += (string)ResourceStrings.GetString(1452);
			}

			return strPath;
		}
		#endregion

		#region UpdateView()
		private void UpdateView()
		{
			NavBarGroup entryTitle = null;

			try
			{
				// Looks up the nav bar from the application's controls on every call, replacing
				// the instance made in the constructor.
				m_NavBar = (NavBar)ActApp.Controls[(string)ResourceStrings.GetString(1458)];

				entryTitle = (NavBarGroup)m_NavBar.Groups[(string)ResourceStrings.GetString(1474)];

				// An empty CompanyName sets the caption back to the same resource string that
				// serves as the group's key.
				if (String.IsNullOrEmpty(m_Settings.CompanyName))
				{
					entryTitle.Text = (string)ResourceStrings.GetString(1474);
				}
				else if (entryTitle.Text != m_Settings.CompanyName)
				{
					entryTitle.Text = m_Settings.CompanyName;
				}

				// Detaches the view handler after the first update that succeeds. If an exception
				// occurs first, the handler stays attached and a later view change tries again.
				ActApp.CurrentViewChanged -= new EventHandler(OnActViewChange);
			}
			catch (Exception)
			{
			}
		}
		#endregion

		#region Startup
		internal static void RegisterServices()
		{
			StartupHelper.WarmUp();
		}

		internal static void InitializeLicensing()
		{
			HostServices.Initialize();
		}
		#endregion
	}
}
