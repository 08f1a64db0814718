/*
 * Adds this plugin's menu items and a dashboard toolbar button to the host application at each
 * logon and removes them at logoff. OnLoad only stores the application object and subscribes to
 * AfterLogon and BeforeLogoff, so all real work happens per logon. At logon a license check gates
 * everything. If it passes, a root menu button and an importer submenu entry are added, a
 * ViewLoaded handler waits for one view to add the dashboard button once, and then the logo, title
 * and address modules run. The importer and dashboard handlers check the license again when they
 * are opened, and almost every text they use comes from GetResourceString.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


// ACT namespace
using Act.UI;
using Act.UI.Core;
using ElviVel.AddressGlobal;
using Shared.Licensing;

using System.Drawing;

namespace ElviVel.ActPlugin
{
    //----------------------------------------------------------------------------
    public class MainClass : IPlugin
    {
        //----------------------------------------------------------------------------
        #region  Private members  

        private ActApplication m_ActApp;
        /// <summary>
        /// Set at each logon from the shared instance. OpenSchemaImporter and OpenMortgageDashboard
        /// rely on it, and both can only be reached after a logon has assigned it.
        /// </summary>
        private QLicenseManager qLicenseManager;
        /// <summary>
        /// Guards against adding the dashboard button twice within one logon. It is reset at logon
        /// and set in m_ActApp_ViewLoaded.
        /// </summary>
        private bool m_IsDashboardButtonAdded = false;

        #endregion // Private Members

        //----------------------------------------------------------------------------
        #region Event Handlers

        void m_ActApp_AfterLogon(object sender, EventArgs e)
        {
            // An exception from any step is shown in a message box, and the steps after it are
            // skipped for this logon.
            try
            {
                qLicenseManager = (QLicenseManager)QLicenseManager.GetInstance;
                qLicenseManager.Initialize();

                // Without an activated license nothing is added and no view handler is subscribed.
                // The logoff removals still run, but they find nothing to remove.
                if (!qLicenseManager.IsLicenseActivated()) // check license
                {
                    return;
                }

                // Cleared so that a new logon in the same session adds the dashboard button again.
                m_IsDashboardButtonAdded = false;
                // The root must exist first. AddSubMenuButton finds its parent in the same bar by
                // the part of the command name before the last separator.
                AddRootMenuButton((string)ButtonImages.LoadRootMenuName(),
                                    "",
                                    (string)ButtonImages.LoadRootCommandName(),
                                    null,
                                    null);
                AddSubMenuButton((string)ButtonImages.LoadImporterCommandName(),
                                    (string)ButtonImages.LoadImporterButtonText(),
                                    null,
                                    true,
                                    new CommandHandler(OpenSchemaImporter));

                // The dashboard button is added later, when the matching view loads, not here.
                m_ActApp.ViewLoaded += new ViewEventHandler(m_ActApp_ViewLoaded);
                ReplaceLogoImage();
                StartTitleChangerModule();
                StartAddressManagerModule();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        //----------------------------------------------------------------------------
        void m_ActApp_BeforeLogoff(object sender, EventArgs e)
        {
            // Uses the same command name and bar name that m_ActApp_ViewLoaded passes to
            // AddNewButton, so the button it added is the one removed.
            RemoveNewButton(ButtonImages.LoadDashboardCommandPrefix() + GetResourceString(1304),
                            GetResourceString(1324));
            // The root button is found by the command name it was created with at logon.
            RemoveRootMenuButton((string)ButtonImages.LoadRootCommandName());
            // A view handler still waiting for the target view is dropped; the next logon adds
            // it again.
            m_ActApp.ViewLoaded -= new ViewEventHandler(m_ActApp_ViewLoaded);
        }
        //----------------------------------------------------------------------------
        private void StartAddressManagerModule()
        {
            // A new instance is made on every logon and is not kept in a field. It gets the
            // application reference before OnActLogon is called.
            AddressTableManager _addressTableManager = new AddressTableManager();
            _addressTableManager.ActApp = this.m_ActApp;
            _addressTableManager.OnActLogon();
        }
        //----------------------------------------------------------------------------
        private void StartTitleChangerModule()
        {
            // Like the address manager, this is created on each logon, and ActApp must be set
            // before OnActLogon.
            ElviVel.TitleChanger.TitleChanger _titleChanger = new ElviVel.TitleChanger.TitleChanger();
            _titleChanger.ActApp = this.m_ActApp;
            _titleChanger.OnActLogon();
        }
        //----------------------------------------------------------------------------
        #endregion

        //----------------------------------------------------------------------------
        #region Private Event Handlers

        //----------------------------------------------------------------------------
        void m_ActApp_ViewLoaded(object sender, ViewEventArgs e)
        {
            // The current view name is upper-cased and compared ordinally with the resource
            // string. For any other view the method returns and stays subscribed, waiting for a
            // later load.
            if (!m_ActApp.CurrentViewName.ToUpper().Equals(GetResourceString(1210)))
            {
                return;
            }

            // This branch runs only on the first load of the target view after logon.
            if (m_IsDashboardButtonAdded == false)
            {
                AddNewButton(new EventHandler(OpenMortgageDashboard),
                                GetResourceString(1264),
                                GetResourceString(1264),
                                ButtonImages.LoadDashboardCommandPrefix() + GetResourceString(1304),
                                GetResourceString(1324),
                                (Icon)ButtonImages.LoadDashboardIconSource());

                m_IsDashboardButtonAdded = true;
                // Unsubscribing works with a new delegate because delegates compare equal by
                // target and method. Later loads of the view then do not reach this code.
                m_ActApp.ViewLoaded -= new ViewEventHandler(m_ActApp_ViewLoaded);
                // Loaded views are refreshed after the bar change so the new button can be picked
                // up.
                m_ActApp.RefreshLoadedViews();
            }
        }
        //----------------------------------------------------------------------------
        private void ReplaceLogoImage()
        {
            // Any exception is ignored and ends the search. One example is a
            // NullReferenceException when a control with a matching name is not a PictureBox,
            // since the as-cast then gives null.
            try
            {
                // Only two levels are searched: the top-level controls and their direct children.
                // Deeper controls are not visited.
                foreach (System.Windows.Forms.Control c in this.m_ActApp.Controls)
                {
                    if (c.HasChildren)
                    {
                        foreach (System.Windows.Forms.Control subControl in c.Controls)
                        {
                            // The control name is lower-cased before the comparison. Every match
                            // is changed, not only the first.
                            if (subControl.Name.ToLower() == GetResourceString(1178))
                            {
                                //Found one - now alter some of its properties. 
                                (subControl as System.Windows.Forms.PictureBox).Image = (Image)ButtonImages.LoadLogoImageSource();
                                (subControl as System.Windows.Forms.PictureBox).SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
        #endregion // Private Event handlers

        //----------------------------------------------------------------------------
        #region Menu Handlers
        //----------------------------------------------------------------------------
        private void AddRootMenuButton(string strButtonText,
                                        string strButtonName,
                                        string strCommandName,
                                        Image image,
                                        Image alternateImage)
        {
            // The root button gets a null handler. It holds submenu items, and its command name is
            // how RemoveRootMenuButton finds it at logoff.
            CommandBarButton btn = new CommandBarButton(strButtonText,
                                                        strButtonName,
                                                        (EventHandler)null,
                                                        strCommandName,
                                                        image,
                                                        alternateImage);
            // The parent is set to the same control collection the button is then added to.
            btn.Parent = m_ActApp.Explorer.CommandBarCollection[GetResourceString(1390)].ControlCollection;
            m_ActApp.Explorer.CommandBarCollection[GetResourceString(1390)].ControlCollection.Add(btn);
        }
        //----------------------------------------------------------------------------
        private void RemoveRootMenuButton(string strCommandName)
        {
            try
            {
                // If Find or Remove throws, for example after a logon that added nothing, the
                // exception is swallowed and logoff continues.
                CommandBarControl control = (CommandBarControl)m_ActApp.Explorer.CommandBarCollection[GetResourceString(1390)].ControlCollection.Find(strCommandName);
                m_ActApp.Explorer.CommandBarCollection[GetResourceString(1390)].ControlCollection.Remove(control);
            }
            catch
            {
            }
        }
        //----------------------------------------------------------------------------
        private void AddSubMenuButton(string strCommandName,
                                        string strButtonText,
                                        Icon icon,
                                        bool hasSeparator,
                                        CommandHandler cmdHandler)
        {
            // Every failure here is swallowed, so the submenu item is silently left out when, for
            // example, the parent is missing.
            try
            {
                // An existing entry is removed first. That revokes its command, so re-registering
                // at the next logon does not meet a duplicate.
                if (SubMenuButtonExists(strCommandName))
                {
                    RemoveSubMenuButton(strCommandName);
                }

                // The parent comes from the command name's prefix. A name with no separator makes
                // getParentButtonName throw, which the catch below absorbs.
                CommandBarControl parentControl = (CommandBarControl)m_ActApp.Explorer.CommandBarCollection[GetResourceString(1390)].ControlCollection[getParentButtonName(strCommandName)];
                CommandBarButton btn = new CommandBarButton(strButtonText,
                                                            strButtonText,
                                                            (EventHandler)null,
                                                            strCommandName,
                                                            null,
                                                            null);
                btn.DisplayStyle = CommandBarControl.ItemDisplayStyle.ImageAndText;
                if (null != icon)
                    btn.Icon = icon;
                btn.HasSeparator = hasSeparator;

                // The button has no EventHandler of its own. Its command name links it to
                // cmdHandler through this registration.
                m_ActApp.RegisterCommand(strCommandName, cmdHandler, RegisterType.Normal);
                parentControl.AddSubItem(btn);
            }
            catch
            {
            }
        }
        //----------------------------------------------------------------------------
        private bool SubMenuButtonExists(String strButtonCmdName)
        {
            // True when the bar's control collection returns a control for this command name.
            return (m_ActApp.Explorer.CommandBarCollection[GetResourceString(1390)].ControlCollection[strButtonCmdName] != null);
        }
        //----------------------------------------------------------------------------
        private string getParentButtonName(string cmdName)
        {
            // The command name is cut before its last separator. For a 10-character name whose
            // last separator is at index 6, the result is its first 6 characters. With no
            // separator, LastIndexOf gives -1 and Substring throws ArgumentOutOfRangeException.
            string strParentButtonName = cmdName.Substring(0,
                                cmdName.LastIndexOf(GetResourceString(1424)));
            return strParentButtonName;
        }
        //----------------------------------------------------------------------------
        private void RemoveSubMenuButton(String strButtonCmdName)
        {
            // The command is revoked before the button is taken from its parent, which mirrors the
            // order in AddSubMenuButton.
            m_ActApp.RevokeCommand(strButtonCmdName);
            CommandBarControl control = (CommandBarControl)m_ActApp.Explorer.CommandBarCollection[GetResourceString(1390)].ControlCollection[strButtonCmdName];
            CommandBarControl parentControl = (CommandBarControl)m_ActApp.Explorer.CommandBarCollection[GetResourceString(1390)].ControlCollection[getParentButtonName(strButtonCmdName)];
            parentControl.RemoveSubItem(control);
        }
        //----------------------------------------------------------------------------
        #endregion // Menu Handlers

        //----------------------------------------------------------------------------
        #region Dashboard Handlers
        //----------------------------------------------------------------------------
        private void AddNewButton(EventHandler handler,
                                    string strButtonText,
                                    string strButtonName,
                                    string strCommandName,
                                    string strBarName,
                                    Icon icon)
        {
            // Unlike the submenu item, this button gets its EventHandler directly rather than
            // through RegisterCommand.
            CommandBarButton btn = new CommandBarButton(strButtonText,
                                                        strButtonName,
                                                        handler,
                                                        strCommandName,
                                                        null,
                                                        null);
            btn.Icon = icon;
            btn.DisplayStyle = CommandBarControl.ItemDisplayStyle.ImageAndText;

            CommandBar aBar = null;
            try
            {
                // Every command bar is scanned. Only bars whose upper-cased name contains the
                // resource string and equals strBarName, ignoring case, are changed.
                for (int i = 0; i < m_ActApp.Explorer.CommandBarCollection.Count; i++)
                {
                    aBar = m_ActApp.Explorer.CommandBarCollection[i];

                    if (aBar.Name.ToUpper().IndexOf(GetResourceString(1372)) == -1)
                        continue;

                    if (!aBar.Name.ToUpper().Equals(strBarName.ToUpper()))
                        continue;

                    // look through all the controls on the bar so we can find if 
                    // a control with the same command was already added
                    // (always remove it, so the new one is unique!)
                    for (int iIndex = 0; iIndex < aBar.ControlCollection.Count; iIndex++)
                    {
                        // Controls already carrying this command are removed from the bar before
                        // the new button is added.
                        if (aBar.ControlCollection[iIndex].Command.Equals(strCommandName))
                        {
                            aBar.ControlCollection.RemoveAt(iIndex);
                        }
                    }

                    // now add & show the button
                    aBar.ControlCollection.Add(btn);
                    // The button is made visible right after it is added to the bar.
                    btn.IsVisible = true;
                    // Lets pending window messages, such as repaints, run before the loop
                    // continues.
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            catch
            {
            }
        }
        //----------------------------------------------------------------------------
        private void RemoveNewButton(string strCommandName, string strBarName)
        {
            // Uses the same bar filter as AddNewButton. Here errors are shown in a message box
            // instead of being swallowed.
            CommandBar aBar = null;
            try
            {
                // Every bar is checked, and matching controls are removed from each bar that
                // passes both name tests.
                for (int i = 0; i < m_ActApp.Explorer.CommandBarCollection.Count; i++)
                {
                    aBar = m_ActApp.Explorer.CommandBarCollection[i];

                    if (aBar.Name.ToUpper().IndexOf(GetResourceString(1372)) == -1)
                        continue;

                    if (!aBar.Name.ToUpper().Equals(strBarName.ToUpper()))
                        continue;

                    for (int iIndex = 0; iIndex < aBar.ControlCollection.Count; iIndex++)
                    {
                        if (aBar.ControlCollection[iIndex].Command.Equals(strCommandName))
                        {
                            aBar.ControlCollection.RemoveAt(iIndex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        //----------------------------------------------------------------------------
        #endregion // Dashboard Handlers

        #region IPlugin Members
        //----------------------------------------------------------------------------
        // plugin object instance
        //----------------------------------------------------------------------------
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void OnLoad(ActApplication e)
        {
            // Only the application is stored and the handlers are subscribed here. Menus and
            // license checks wait for AfterLogon.
            m_ActApp = e;
            m_ActApp.AfterLogon += new EventHandler(m_ActApp_AfterLogon);
            m_ActApp.BeforeLogoff += new EventHandler(m_ActApp_BeforeLogoff);
        }
        //----------------------------------------------------------------------------
        public void OnUnLoad()
        {
        }
        #endregion // IPlugin Members

        //------------------------------------------------------------------------------//
        void OpenSchemaImporter(string cmdName)
        {
            // The license is checked again when the command runs, not only at logon, so a license
            // that is no longer active stops the form from opening.
            if (false == qLicenseManager.IsLicenseActivated())
            {
                return;
            }

            if (qLicenseManager.IsLicenseActivated())
            {
                // The form gets the application reference before it is shown modally, so this call
                // blocks until it closes.
                SchemaImporterForm importerForm = new SchemaImporterForm();
                importerForm._actApp = this.m_ActApp;
                importerForm.ShowDialog();
            }
        }
        //------------------------------------------------------------------------------//
        void OpenMortgageDashboard(object sender, EventArgs e)
        {
            // This is the same click-time license check as in OpenSchemaImporter, for the
            // dashboard button.
            if (false == qLicenseManager.IsLicenseActivated())
            {
                return;
            }

            if (qLicenseManager.IsLicenseActivated())
            {
                // The dashboard is given the application reference and opened as a modal dialog.
                MortgageDashboard dashboard = new MortgageDashboard();
                dashboard._actApp = this.m_ActApp;
                dashboard.ShowDialog();
            }
        }
        //------------------------------------------------------------------------------//
        private static string GetResourceString(int id)
        {
            // Every resource id in this class is resolved through this one lookup, and the result
            // is cast to string.
            return (string)ResourceStrings.StringTable.amc(id);
        }
    }
}
