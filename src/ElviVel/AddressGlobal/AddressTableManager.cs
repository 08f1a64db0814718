/*
 * Keeps an Act custom address table in step with each contact's business and home address fields,
 * and builds name and address label fields from them. At logon, OnActLogon checks the license,
 * loads settings through ConfigurationStore, looks up the address table and resolves contact and
 * table field descriptors by name. Only when the table exists does it register menu commands and
 * start watching the current contact. ContactChanged_FieldChange reacts to edits of watched fields
 * by rewriting the contact's address records, choosing the active one and rebuilding labels, and
 * the list commands run the same steps over every contact in the current list. The shared
 * isBulkUpdating flag makes field events raised during those bulk runs return early, and defConfig
 * carries the saved settings into every path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Act.Framework;
using Act.Framework.Contacts;
using Act.Framework.CustomEntities;
using Act.Framework.Entities;
using Act.Framework.MutableEntities;
using Act.Framework.SupplementalFiles;
using Act.Shared.Collections;
using Act.UI;
using Act.UI.Core;
using ElviVel.AddressManager;
using ConfigStorage;
using Shared.Licensing;

namespace ElviVel.AddressGlobal
{
    public partial class AddressTableManager
    {
        /// <summary>
        /// Alert shows a message box only while this is true; otherwise messages are dropped.
        /// </summary>
        private bool debug;
        /// <summary>
        /// Starts false so that the first CurrentContactChanged call, made directly from
        /// OnActLogon, watches the logged-on user's own contact instead of the application's
        /// current contact.
        /// </summary>
        private bool firstContactChangeHandled;
        /// <summary>
        /// Set while a list command is looping over contacts, and cleared when the command
        /// finishes. While it is set, ContactChanged_FieldChange returns at once, so the updates
        /// made by the loop do not start a second, per-field rewrite.
        /// </summary>
        private bool isBulkUpdating;
        /// <summary>
        /// Created in the constructor so that OnActLogon can copy the loaded settings into its
        /// controls, and OnSave and ShowPreferences can read them back.
        /// </summary>
        private AddressPreferencesForm pref;
        /// <summary>
        /// Created in OnActLogon from the workgroup folder that GetConfigurationFolder returns.
        /// ConfigurationSetup, OnSave and ShowPreferences all depend on it, so none of them may run
        /// before logon has passed the license check.
        /// </summary>
        private ConfigurationStore cm;
        /// <summary>
        /// Current settings. ConfigurationSetup replaces this with a fresh ConfigurationItem when
        /// loading fails or yields null, so later reads find an object rather than null.
        /// </summary>
        private ConfigurationItem defConfig;
        /// <summary>
        /// Descriptor of the custom table named by AddressTableName, or null when the database has
        /// no such table.
        /// </summary>
        private CustomEntityDescriptor customEntityDescriptor;
        /// <summary>
        /// Performs every query, creation and field-list lookup on the address table.
        /// FindCustomEntityField returns null while this is unset, so AddressTableSetup must run
        /// before the table fields are resolved.
        /// </summary>
        private CustomSubEntityManager<CustomSubEntity> customSubEntityManager;
        /// <summary>
        /// The contact whose FieldChanged event is subscribed. ContactChanged_FieldChange acts on
        /// this contact, because the event passes only a field name.
        /// </summary>
        private Contact currentcontact;
        /// <summary>
        /// Set by AddressTableSetup. When it is false, OnActLogon stops after resolving fields and
        /// registers no commands or event handlers.
        /// </summary>
        private bool EntityExists;
        private string AddressTableName;
        #region Contact Fields
        /// <summary>
        /// Contact field holding the address type that the address label should use. In
        /// ContactChanged_FieldChange it is filled from the settings when empty, and a change to it
        /// triggers a full rewrite.
        /// </summary>
        private ContactFieldDescriptor PreferredAddressType;
        /// <summary>
        /// When this contact field holds true, UpdateAddressLabel leaves the address label
        /// untouched.
        /// </summary>
        private ContactFieldDescriptor ManualLabel;
        private ContactFieldDescriptor AddressLabel;
        private ContactFieldDescriptor NameSuffix;
        private ContactFieldDescriptor SecondNameSuffix;
        private ContactFieldDescriptor NameLabel;
        /// <summary>
        /// When this contact field holds true, UpdateNameLabel leaves the name label untouched.
        /// </summary>
        private ContactFieldDescriptor NameLabelLocked;
        private ContactFieldDescriptor AdditionalField1;
        private ContactFieldDescriptor AdditionalField2;
        /// <summary>
        /// Contact field whose change, like a change to an address field, makes
        /// ContactChanged_FieldChange rewrite the address records.
        /// </summary>
        private ContactFieldDescriptor TriggerField;
        private ContactFieldDescriptor BusinessLine1;
        private ContactFieldDescriptor BusinessLine2;
        private ContactFieldDescriptor BusinessLine3;
        private ContactFieldDescriptor BusinessCity;
        private ContactFieldDescriptor BusinessState;
        private ContactFieldDescriptor BusinessCountry;
        private ContactFieldDescriptor BusinessZip;
        private ContactFieldDescriptor HomeLine1;
        private ContactFieldDescriptor HomeLine2;
        private ContactFieldDescriptor HomeLine3;
        private ContactFieldDescriptor HomeCity;
        private ContactFieldDescriptor HomeState;
        private ContactFieldDescriptor HomeCountry;
        private ContactFieldDescriptor HomeZip;
        #endregion

        #region Address Table Fields
        /// <summary>
        /// Fields of the custom address table. Each is resolved by display name and stays null if
        /// the table or field is missing.
        /// </summary>
        private MutableEntityFieldDescriptor Line1Field;
        private MutableEntityFieldDescriptor Line2Field;
        private MutableEntityFieldDescriptor Line3Field;
        private MutableEntityFieldDescriptor CityField;
        private MutableEntityFieldDescriptor CountryField;
        private MutableEntityFieldDescriptor StateField;
        private MutableEntityFieldDescriptor ZipField;
        /// <summary>
        /// Holds the type string that separates business records from home records. Every query in
        /// this class filters on it.
        /// </summary>
        private MutableEntityFieldDescriptor AddressTypeField;
        private MutableEntityFieldDescriptor IsBusinessRecordField;
        private MutableEntityFieldDescriptor IsHomeRecordField;
        /// <summary>
        /// Marks the address record used for the label. ClearActiveAddresses, ActivateAddress and
        /// the Apply methods keep at most one marked record per type choice.
        /// </summary>
        private MutableEntityFieldDescriptor IsActiveField;
        #endregion

        #region Properties
        public ActApplication ActApp { get; set; }
        #endregion

        /// <summary>
        /// Only builds the preferences form and reads the table name from the string table. All
        /// framework work waits for OnActLogon, because ActApp is assigned from outside after
        /// construction.
        /// </summary>
        public AddressTableManager()
        {
            pref = new AddressPreferencesForm();
            AddressTableName = GetString(3330);
            InitializeInstance(this);
        }

        #region Public Methods
        /// <summary>
        /// Setup order matters here. The configuration must load before its values go into the
        /// form, and AddressTableSetup must run before the table fields are resolved, since
        /// FindCustomEntityField needs customSubEntityManager.
        /// </summary>
        public void OnActLogon()
        {
            // Without an activated license, nothing is set up and no commands or handlers are
            // registered.
            if (!QLicenseManager.GetInstance.IsLicenseActivated())
            {
                return;
            }
            cm = new ConfigurationStore(GetConfigurationFolder());
            ConfigurationSetup();
            AddressTableSetup();
            pref.ckbUpdateAddressLabelAutomatically.Checked = defConfig.UpdateLabelAutomatically;
            pref.rbBusinessAddress.Checked = defConfig.UseBusinessAddress;
            pref.rbHomeAddress.Checked = defConfig.UseHomeAddress;

            // Some contact fields are looked up by their exact descriptor name and others by
            // case-insensitive display name through FindContactField, which returns null when no
            // field matches.
            PreferredAddressType = FindContactField(GetString(210));
            BusinessLine1 = (ContactFieldDescriptor)ActApp.ActFramework.Contacts.GetContactFieldDescriptor(GetString(238), true);
            BusinessLine2 = (ContactFieldDescriptor)ActApp.ActFramework.Contacts.GetContactFieldDescriptor(GetString(294), true);
            BusinessLine3 = (ContactFieldDescriptor)ActApp.ActFramework.Contacts.GetContactFieldDescriptor(GetString(350), true);
            BusinessCity = (ContactFieldDescriptor)ActApp.ActFramework.Contacts.GetContactFieldDescriptor(GetString(406), true);
            BusinessState = (ContactFieldDescriptor)ActApp.ActFramework.Contacts.GetContactFieldDescriptor(GetString(460), true);
            BusinessCountry = (ContactFieldDescriptor)ActApp.ActFramework.Contacts.GetContactFieldDescriptor(GetString(516), true);
            BusinessZip = (ContactFieldDescriptor)ActApp.ActFramework.Contacts.GetContactFieldDescriptor(GetString(584), true);
            // The same string-table keys used for the business and home lookups here are also
            // compared against changed field names in ContactChanged_FieldChange.
            TriggerField = (ContactFieldDescriptor)ActApp.ActFramework.Contacts.GetContactFieldDescriptor(GetString(650), true);
            HomeLine1 = (ContactFieldDescriptor)ActApp.ActFramework.Contacts.GetContactFieldDescriptor(GetString(700), true);
            HomeLine2 = (ContactFieldDescriptor)ActApp.ActFramework.Contacts.GetContactFieldDescriptor(GetString(748), true);
            HomeLine3 = (ContactFieldDescriptor)ActApp.ActFramework.Contacts.GetContactFieldDescriptor(GetString(796), true);
            HomeCity = (ContactFieldDescriptor)ActApp.ActFramework.Contacts.GetContactFieldDescriptor(GetString(844), true);
            HomeState = (ContactFieldDescriptor)ActApp.ActFramework.Contacts.GetContactFieldDescriptor(GetString(890), true);
            HomeCountry = (ContactFieldDescriptor)ActApp.ActFramework.Contacts.GetContactFieldDescriptor(GetString(938), true);
            HomeZip = (ContactFieldDescriptor)ActApp.ActFramework.Contacts.GetContactFieldDescriptor(GetString(998), true);
            ManualLabel = FindContactField(GetString(1056));
            AdditionalField1 = FindContactField(GetString(1080));
            AdditionalField2 = FindContactField(GetString(1112));
            AddressLabel = FindContactField(GetString(1156));
            NameSuffix = FindContactField(GetString(1186));
            SecondNameSuffix = FindContactField(GetString(1224));
            NameLabel = FindContactField(GetString(1256));
            NameLabelLocked = FindContactField(GetString(1296));

            // These lookups return null when AddressTableSetup found no table, and the
            // EntityExists check below then stops setup.
            Line1Field = FindCustomEntityField(GetString(1332));
            Line2Field = FindCustomEntityField(GetString(1354));
            Line3Field = FindCustomEntityField(GetString(1376));
            CityField = FindCustomEntityField(GetString(1398));
            CountryField = FindCustomEntityField(GetString(1410));
            StateField = FindCustomEntityField(GetString(1428));
            ZipField = FindCustomEntityField(GetString(1448));
            AddressTypeField = FindCustomEntityField(GetString(210));
            IsBusinessRecordField = FindCustomEntityField(GetString(1474));
            IsHomeRecordField = FindCustomEntityField(GetString(1496));
            IsActiveField = FindCustomEntityField(GetString(1156));

            // Commands and the contact watcher are added only when the address table and its
            // manager were both found.
            if (!EntityExists)
            {
                return;
            }
            // Only administrators get the preferences command. ShowPreferences and OnSave check
            // the role again on their own.
            if (IsAdministrator())
            {
                SetUserPrefCommand(GetString(1522), GetString(1630), null, false, new CommandHandler(ShowPreferences), 0);
            }
            SetUserPrefCommand(GetString(1678), GetString(1784), Properties.Resources2.GetSecondaryIcon(), false, new CommandHandler(NoAction), 2);
            SetUserPrefCommand(GetString(1798), GetString(1954), Properties.Resources2.GetSecondaryIcon(), false, new CommandHandler(ApplyAddressToContactList), 0);
            SetUserPrefCommand(GetString(2010), GetString(2150), Properties.Resources2.GetPrimaryIcon(), false, new CommandHandler(UpdateContactNames), 1);
            // Subscribes to contact switches, then calls the handler once directly so a contact is
            // watched right away. On that first call the logged-on user's contact is chosen.
            ActApp.CurrentContactChanged += CurrentContactChanged;
            CurrentContactChanged(null, null);
        }

        /// <summary>
        /// Check if the user is an admin
        /// </summary>
        /// <returns></returns>
        public bool IsAdministrator()
        {
            // Compares role IDs instead of role objects, so a user counts as administrator only
            // when their role ID equals the built-in administrator role's ID.
            if (ActApp.ActFramework.CurrentUser.Role.RoleID.Equals(ActApp.ActFramework.Roles.Role_Administrator.RoleID))
                return true;
            else return false;
        }

        /// <summary>
        /// Called when a preference is being saved
        /// </summary>
        /// <returns></returns>
        public bool OnSave()
        {
            // Returns true only when the settings were copied and saved. Non-administrators and
            // any exception from the form or the store both give false.
            try
            {
                if (!IsAdministrator())
                {
                    return false;
                }
                defConfig.UpdateLabelAutomatically = pref.ckbUpdateAddressLabelAutomatically.Checked;
                defConfig.UseBusinessAddress = pref.rbBusinessAddress.Checked;
                defConfig.UseHomeAddress = pref.rbHomeAddress.Checked;
                cm.Save(defConfig);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public void Dispose()
        {
        }

        public void InitializeUI()
        {
        }

        /// <summary>
        /// Alert
        /// </summary>
        /// <param name="message"></param>
        public void Alert(string message)
        {
            // Messages go nowhere unless debug is set, so errors caught in
            // ContactChanged_FieldChange are silent by default.
            if(debug)
            MessageBox.Show(message);
        }
        #endregion

        #region Private Methods
        private static string GetString(int index)
        {
            // Every user-visible text, field name and separator in this class comes from this
            // table by numeric key. The same key always yields the same string, which the name
            // comparisons rely on.
            return Resources2.StringTable.ps(index);
        }

        /// <summary>
        /// Handler for a command that needs to be registered but does nothing when invoked.
        /// </summary>
        private void NoAction(string commandName)
        {
        }

        /// <summary>
        /// Shows the preferences and stores the chosen settings
        /// </summary>
        /// <param name="commandName">command name</param>
        private void ShowPreferences(string commandName)
        {
            if (!IsAdministrator())
            {
                return;
            }
            // Settings change only when the dialog is closed with OK; cancelling leaves defConfig
            // and the stored file as they were.
            if (pref.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            defConfig.UpdateLabelAutomatically = pref.ckbUpdateAddressLabelAutomatically.Checked;
            defConfig.UseBusinessAddress = pref.rbBusinessAddress.Checked;
            defConfig.UseHomeAddress = pref.rbHomeAddress.Checked;
            cm.Save(defConfig);
        }

        private string GetConfigurationFolder()
        {
            // Asks the workgroup for a supplemental-file folder by type number and makes sure the
            // path ends with the separator string from the table, so ConfigurationStore receives a
            // folder path ending in that separator.
            string path = ActApp.ActFramework.SupplementalFileManager.Workgroup.GetTypePath((SupplementalType)4, true);
            if (!path.Substring(path.Length - 1, 1).Equals(GetString(2204)))
            {
                path = path + GetString(2204);
            }
            return path;
        }

        /// <summary>
        /// Updates the name label of every contact in the current list
        /// </summary>
        /// <param name="commandName">commandName</param>
        private void UpdateContactNames(string commandName)
        {
            // Walks the current contact list and rebuilds each contact's name label, showing
            // progress. Nothing happens when the list is null or empty, or when the user does not
            // answer Yes to the prompt that shows the count.
            IEnumerator<Contact> items; // For storing the IEnumerator object so that it can be iterated upon
            ContactList contacts = (ContactList) ActApp.ApplicationState.CurrentContactList;
            if (contacts is null)
            {
                MessageBox.Show(GetString(2210), GetString(2448),
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            if (contacts.Count == 0)
            {
                MessageBox.Show(GetString(2210), GetString(2448),
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            if (
                MessageBox.Show(
                    GetString(2502) + contacts.Count + GetString(2604),
                    GetString(2722), MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) != DialogResult.Yes) return;

            ProgressWindow progress = new ProgressWindow();
            progress.progressBar1.Value = 0;
            // The bar's maximum equals the contact count and each contact adds one, so the bar is
            // full after the last contact. For example, 40 contacts means 40 steps from 0 to 40.
            progress.progressBar1.Maximum = contacts.Count;
            progress.Show();
            try
            {
                items = contacts.GetEnumerator();

                try
                {
                    while (items.MoveNext())
                    {
                        Contact current = items.Current;
                        progress.progressBar1.Value = progress.progressBar1.Value + 1;
                        progress.lblContact.Text = current.ToString();
                        // Lets the progress window repaint between contacts, because the loop runs
                        // on the UI thread.
                        Application.DoEvents();
                        // Set inside the loop and cleared only after it ends, so the name-label
                        // writes do not set off the field-change handler.
                        isBulkUpdating = true;
                        UpdateNameLabel(current);
                    }
                }
                finally
                {
                    // Disposes the enumerator even when an update throws. The outer catch then
                    // swallows the exception, and the completion message is skipped.
                    IDisposable disposable = items as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                MessageBox.Show(GetString(2820), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch
            {
            }
            // Runs after the try and catch, so the window closes and the flag clears whether the
            // loop finished or threw.
            progress.Close();
            isBulkUpdating = false;
        }

        /// <summary>
        /// Applies the addresses of every contact in the current list to the address table
        /// </summary>
        /// <param name="commandName">commandName</param>
        private void ApplyAddressToContactList(string commandName)
        {
            // Rewrites the address records of every contact in the current list from its contact
            // fields. The address type chosen in a dialog decides which record becomes active and
            // which type the address label uses.
            IEnumerator<Contact> items;
            CustomEntityList<CustomSubEntity> addresses;
            ContactList contacts = (ContactList) ActApp.ApplicationState.CurrentContactList;
            if (contacts is null)
            {
                MessageBox.Show(GetString(2210), GetString(2920), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            if (contacts.Count == 0)
            {
                MessageBox.Show(GetString(2210), GetString(2920), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            AddressTypeSelectorForm addressTypeSelector = new AddressTypeSelectorForm();
            // This dialog must return Yes to continue; any other result, including OK, cancels the
            // run.
            if (addressTypeSelector.ShowDialog() != DialogResult.Yes)
            {
                return;
            }

            if (MessageBox.Show(GetString(2980) + contacts.Count + GetString(2604), GetString(3080), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            ProgressWindow progress = new ProgressWindow();
            progress.progressBar1.Value = 0;
            progress.progressBar1.Maximum = contacts.Count;
            progress.Show();
            items = contacts.GetEnumerator();

            try
            {
                while (items.MoveNext())
                {
                    Contact current = items.Current;
                    progress.progressBar1.Value = progress.progressBar1.Value + 1;
                    progress.lblContact.Text = current.ToString();
                    Application.DoEvents();
                    isBulkUpdating = true;
                    // Per contact, the order is: clear every active flag, rewrite business
                    // records, rewrite home records, then rebuild both labels. Home records are
                    // written last, so if both choices were checked, the home record would end up
                    // active and the business records inactive.
                    ClearActiveAddresses(current);
                    addresses = GetBusinessAddresses(current);
                    ApplyBusinessAddresses(addresses, current, addressTypeSelector.rbBusiness.Checked, addressTypeSelector.rbHome.Checked);
                    addresses = GetHomeAddresses(current);
                    ApplyHomeAddresses(addresses, current, addressTypeSelector.rbBusiness.Checked, addressTypeSelector.rbHome.Checked);
                    UpdateNameLabel(current);
                    // The label type follows the dialog choice, not the contact's preferred
                    // address type field.
                    if (addressTypeSelector.rbBusiness.Checked)
                    {
                        UpdateAddressLabel(GetString(3156), current);
                    }
                    else
                    {
                        UpdateAddressLabel(GetString(3176), current);
                    }
                }
            }
            finally
            {
                // Cleanup sits in finally, so the window closes and the flag clears even if a
                // contact fails. The success message appears only when the loop completes.
                IDisposable disposable = items as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
                progress.Close();
                isBulkUpdating = false;
            }
            MessageBox.Show(GetString(2820), "", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Builds the address label of a contact from its address record of the given type
        /// </summary>
        /// <param name="addressType">The address type of the record to use</param>
        /// <param name="contact">The contact to update</param>
        private void UpdateAddressLabel(string addressType, Contact contact)
        {
            // A contact marked for a manual label is left unchanged. A null field value counts as
            // not manual.
            object manual = ManualLabel.GetValue(contact);
            bool isManual = manual != null && (bool)manual;
            if (isManual)
            {
                return;
            }

            string label = "";
            // Only the first record of the requested type is used. With no such record, the method
            // returns without writing the label.
            CustomEntityList<CustomSubEntity> addresses = customSubEntityManager.GetCustomSubEntities(contact, new SortCriteria[0],
                new IFilterCriteria[]{
                    new ComparisonFilterCriteria(this.AddressTypeField, ComparisonFilterCriteria.Operation.Equals, addressType)
                });
            if (addresses is null || addresses.Count == 0)
            {
                return;
            }
            CustomSubEntity address = addresses[0];
            string line1 = GetAddress(address, Line1Field);
            string line2 = GetAddress(address, Line2Field);
            string line3 = GetAddress(address, Line3Field);
            string city = GetAddress(address, CityField);
            string state = GetAddress(address, StateField);
            string country = GetAddress(address, CountryField);
            string zip = GetAddress(address, ZipField);
            string company = contact.Company;
            string suffix = GetAddress(contact, NameSuffix);
            string secondSuffix = GetAddress(contact, SecondNameSuffix);
            // Joined with the separator string from the table, and used only when there is a
            // suffix but no contact name.
            string suffixes = suffix + GetString(3188) + secondSuffix;

            // The name line is chosen first. With no suffix, or when the type equals the special
            // type key, the plain contact name is used. For the special type, the company goes on
            // its own line above, and the name gets a prefix string.
            if (string.IsNullOrEmpty(suffix) || addressType.ToLower() == GetString(3194))
            {
                if (addressType.ToLower() == GetString(3194))
                {
                    if (!string.IsNullOrEmpty(company))
                    {
                        label = label + company + Environment.NewLine;
                    }
                    if (!string.IsNullOrEmpty(contact.ToString()))
                    {
                        label = label + GetString(3224) + contact.ToString() + Environment.NewLine;
                    }
                }
                else if (!string.IsNullOrEmpty(contact.ToString()))
                {
                    label = label + contact.ToString() + Environment.NewLine;
                }
            }
            else if (string.IsNullOrEmpty(contact.ToString()))
            {
                label = label + suffixes + Environment.NewLine;
            }
            else
            {
                string firstName = contact.FirstName ?? "";
                string lastName = contact.LastName ?? "";
                // With a first name (or no last name) and no second suffix, the line is first
                // name, separator 3214, suffix, separator 3188, last name. For example, first
                // "Ann", suffix "Dr", last "Lee" gives Ann, separator, Dr, separator, Lee. Any
                // other case uses the whole contact name followed by both suffixes.
                if ((firstName != "" || lastName == "") && secondSuffix == "")
                {
                    label = label + firstName + GetString(3214) + suffix + GetString(3188) + lastName + Environment.NewLine;
                }
                else
                {
                    label = label + contact.ToString() + GetString(3214) + suffix + GetString(3188) + secondSuffix + Environment.NewLine;
                }
            }

            // Empty parts are skipped. The street lines each take their own line. City and state
            // are followed by the separator and stay on one line with the zip, which ends that
            // line, and the country comes last with no line break. For example, city "Oslo", no
            // state, zip "0150" and country "Norway" give Oslo, separator, 0150, a line break,
            // then Norway.
            if (!string.IsNullOrEmpty(line1))
            {
                label = label + line1 + Environment.NewLine;
            }
            if (!string.IsNullOrEmpty(line2))
            {
                label = label + line2 + Environment.NewLine;
            }
            if (!string.IsNullOrEmpty(line3))
            {
                label = label + line3 + Environment.NewLine;
            }
            if (!string.IsNullOrEmpty(city))
            {
                label = label + city + GetString(3188);
            }
            if (!string.IsNullOrEmpty(state))
            {
                label = label + state + GetString(3188);
            }
            if (!string.IsNullOrEmpty(zip))
            {
                label = label + zip + Environment.NewLine;
            }
            if (!string.IsNullOrEmpty(country))
            {
                label = label + country;
            }
            // Saving the contact here can raise field-change events, which the handler ignores
            // while isBulkUpdating is set.
            AddressLabel.SetValue(contact, label);
            contact.Update();
        }

        private string GetContactFieldValue(string fieldName, Contact contact)
        {
            // Resolves the field by display name on each call. An empty string stands for a null
            // value.
            object res = FindContactField(fieldName).GetValue(contact);
            if (res == null)
            {
                return "";
            }
            return res.ToString();
        }

        /// <summary>
        /// Setup the command in ACT
        /// </summary>
        /// <param name="name">command name</param>
        /// <param name="tooltip">command text</param>
        /// <param name="iconImage">iconImage</param>
        /// <param name="separator">boolean value</param>
        /// <param name="handler">delegate CommandHandler</param>
        /// <param name="position">position below the parent command</param>
        private void SetUserPrefCommand(string name, string tooltip, Icon iconImage, bool separator, CommandHandler handler,
            int position)
        {
            // Any failure while building or registering the command is swallowed, so one bad
            // command does not stop the others from being added in OnActLogon.
            try
            {
                // An earlier button with the same name is removed and its command revoked first,
                // so that repeated logons do not add duplicates.
                if (CommandBarAlreadyExists(name))
                {
                    RemoveCommandBarControl(name);
                }
                CommandBar commandBarControl =
                    ActApp.Explorer.CommandBarCollection[GetString(3240)];
                // The parent menu item is found by cutting the command name at its last separator;
                // see GetParentCommand.
                CommandBarControl parentControl = commandBarControl.ControlCollection[GetParentCommand(name)];

                CommandBarButton commandbtn = new CommandBarButton(tooltip, tooltip, null, name, null, null);
                commandbtn.DisplayStyle = CommandBarControl.ItemDisplayStyle.ImageAndText;

                if (iconImage != null)
                {
                    commandbtn.Icon = iconImage;
                }
                commandbtn.HasSeparator = separator;
                // Registers the handler under the same name given to the button, which ties the
                // button to its handler.
                ActApp.RegisterCommand(name, new CommandHandler(handler),
                    RegisterType.Both);
                parentControl.AddSubItem(commandbtn, position);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Checks if the command bar control already exists
        /// </summary>
        /// <param name="commandName">command name</param>
        /// <returns></returns>
        private bool CommandBarAlreadyExists(string commandName)
        {
            CommandBar commandBarControl = ActApp.Explorer.CommandBarCollection[GetString(3240)];
            // The lookup yields null when no control has this name.
            return commandBarControl.ControlCollection[commandName]!=null;
        }

        /// <summary>
        /// Parent commands
        /// </summary>
        /// <param name="commandName">command name</param>
        /// <returns></returns>
        private string GetParentCommand(string commandName)
        {
            // Keeps everything before the last occurrence of the separator string. For example, a
            // name with two separators keeps its first two parts. If the separator is missing,
            // LastIndexOf gives -1 and Substring throws, which the try in SetUserPrefCommand
            // absorbs.
            return commandName.Substring(0, commandName.LastIndexOf(GetString(3274)));
        }

        /// <summary>
        /// Removing the ACT button controls
        /// </summary>
        /// <param name="commandName">command name</param>
        private void RemoveCommandBarControl(string commandName)
        {
            // Revokes the command handler before detaching the button from its parent, mirroring
            // the steps in SetUserPrefCommand.
            ActApp.RevokeCommand(commandName);
            CommandBar commandBarControl = ActApp.Explorer.CommandBarCollection[GetString(3240)];

            CommandBarControl commandBarButton = commandBarControl.ControlCollection[commandName];

            CommandBarControl parentControl =
                commandBarControl.ControlCollection[GetParentCommand(commandName)];
            parentControl.RemoveSubItem(commandBarButton);
        }

        private void CurrentContactChanged(object sender, EventArgs args)
        {
            // Reloads the stored settings on every contact switch, so settings saved since logon
            // take effect on the next switch.
            ConfigurationSetup();
            currentcontact = ActApp.ApplicationState.CurrentContact;
            if (!firstContactChangeHandled)
            {
                currentcontact = ActApp.ActFramework.CurrentUser.Contact;
                firstContactChangeHandled = true;
            }
            // With no contact to watch, the previous subscription stays as it is.
            if (currentcontact is null)
            {
                return;
            }
            // Removing the handler before adding it keeps the handler attached only once when the
            // same contact is selected again.
            currentcontact.Fields.FieldChanged -= ContactChanged_FieldChange;
            currentcontact.Fields.FieldChanged += ContactChanged_FieldChange;
        }

        /// <summary>
        /// Configuration setup
        /// </summary>
        private void ConfigurationSetup()
        {
            try
            {
                defConfig = cm.Load();
                if (defConfig is null)
                {
                    defConfig = new ConfigurationItem();
                }
            }
            catch
            {
                defConfig = new ConfigurationItem();
            }
        }

        /// <summary>
        /// Contact change field
        /// Monitors Address changes in the Act contact and keeps the address table updated
        /// </summary>
        /// <param name="fieldName">Name of the field that changed</param>
        private void ContactChanged_FieldChange(string fieldName)
        {
            try
            {
                // Bulk commands and disabled automatic updates both leave the address table and
                // labels alone.
                if (isBulkUpdating)
                {
                    return;
                }
                if (!defConfig.UpdateLabelAutomatically)
                {
                    return;
                }
                // Builds TABLE + separator + COLUMN identifiers in upper case, to match against
                // the upper-cased name of the changed field.
                string suffixColumn = NameSuffix.TableName.ToUpper() + GetString(3280) + NameSuffix.ColumnName.ToUpper();
                string secondSuffixColumn = SecondNameSuffix.TableName.ToUpper() + GetString(3280) + SecondNameSuffix.ColumnName.ToUpper();
                string addressTypeColumn = PreferredAddressType.TableName.ToUpper() + GetString(3280) + PreferredAddressType.ColumnName.ToUpper();
                string triggerColumn = TriggerField.TableName.ToUpper() + GetString(3280) + TriggerField.ColumnName.ToUpper();
                if (currentcontact == null)
                {
                    return;
                }
                CustomEntityList<CustomSubEntity> addresses;
                string changedField = fieldName.ToUpper();
                // A change to a name suffix, or to the field keyed 3286, rebuilds the name label.
                // The same fields also fall into the full rewrite below.
                if (changedField == GetString(3286) || changedField == suffixColumn || changedField == secondSuffixColumn)
                {
                    UpdateNameLabel(currentcontact);
                }
                if (changedField == GetString(238) || changedField == GetString(294) || changedField == GetString(350)
                    || changedField == GetString(406) || changedField == GetString(460) || changedField == GetString(516)
                    || changedField == GetString(584) || changedField == GetString(700) || changedField == GetString(748)
                    || changedField == GetString(796) || changedField == GetString(844) || changedField == GetString(890)
                    || changedField == GetString(938) || changedField == GetString(998) || changedField == GetString(3286)
                    || changedField == triggerColumn || changedField == suffixColumn || changedField == secondSuffixColumn
                    || changedField == addressTypeColumn)
                {
                    // Same rewrite as the list command, except that the settings, not a dialog,
                    // decide whether business or home records become active.
                    ClearActiveAddresses(currentcontact);
                    addresses = GetBusinessAddresses(currentcontact);
                    ApplyBusinessAddresses(addresses, currentcontact, defConfig.UseBusinessAddress, defConfig.UseHomeAddress);
                    addresses = GetHomeAddresses(currentcontact);
                    ApplyHomeAddresses(addresses, currentcontact, defConfig.UseBusinessAddress, defConfig.UseHomeAddress);

                    string addressType = GetAddress(currentcontact, PreferredAddressType);
                    // With no preferred type yet, the default from the settings is stored on the
                    // contact and saved, and ActivateAddress is skipped for this pass.
                    if (string.IsNullOrEmpty(addressType))
                    {
                        if (defConfig.UseBusinessAddress)
                        {
                            PreferredAddressType.SetValue(currentcontact, GetString(3156));
                            addressType = GetString(3156);
                        }
                        else
                        {
                            PreferredAddressType.SetValue(currentcontact, GetString(3176));
                            addressType = GetString(3176);
                        }
                        currentcontact.Update();
                    }
                    else
                    {
                        // An existing preferred type overrides the activation done by the Apply
                        // calls: all flags are cleared, and the first record of that type becomes
                        // active.
                        ActivateAddress(currentcontact, addressType);
                    }
                    UpdateAddressLabel(addressType, currentcontact);
                    // When the user switches the preferred type to the special type, the contact
                    // is marked for a manual label. After this label is built, later
                    // UpdateAddressLabel calls leave it alone.
                    if (changedField == addressTypeColumn && addressType.ToLower() == GetString(3194))
                    {
                        ManualLabel.SetValue(currentcontact, true);
                    }
                }
            } catch(Exception e)
            {
                // Any failure is passed to Alert, which shows it only in debug mode.
                Alert(e.ToString());
            }
        }

        /// <summary>
        /// Marks the first address record of the given type as the active one
        /// </summary>
        private void ActivateAddress(Contact contact, string addressType)
        {
            // Clears every active flag first, so at most the one record chosen below stays active.
            // When no record has the requested type, the contact is left with none active.
            ClearActiveAddresses(contact);
            CustomSubEntity address = null;
            CustomEntityList<CustomSubEntity> addresses = customSubEntityManager.GetCustomSubEntities(contact, new SortCriteria[0],
                new IFilterCriteria[]{
                    new ComparisonFilterCriteria(this.AddressTypeField, ComparisonFilterCriteria.Operation.Equals, addressType)
                });
            if (addresses is null || addresses.Count == 0)
            {
                return;
            }
            address = addresses[0];
            AddressTypeField.SetValue(address, addressType);
            IsActiveField.SetValue(address, true);
            address.Update();
        }

        /// <summary>
        /// Builds the name label of a contact
        /// </summary>
        private void UpdateNameLabel(Contact contact)
        {
            // A locked name label is left as is. A null lock value counts as unlocked.
            object locked = NameLabelLocked.GetValue(contact);
            bool isLocked = locked != null && (bool)locked;
            if (isLocked)
            {
                return;
            }
            string suffix = GetAddress(contact, NameSuffix);
            string label;
            // First name wins over last name. A name with no suffix is used alone. With neither
            // name, the label is just the suffix, possibly empty. For example, LastName "Lee" with
            // suffix "Jr" gives Lee, separator 3214, Jr.
            if (contact.FirstName != null)
            {
                if (suffix == "")
                {
                    label = contact.FirstName;
                }
                else
                {
                    label = contact.FirstName + GetString(3214) + suffix;
                }
            }
            else if (contact.LastName != null)
            {
                if (suffix == "")
                {
                    label = contact.LastName;
                }
                else
                {
                    label = contact.LastName + GetString(3214) + suffix;
                }
            }
            else
            {
                label = suffix;
            }
            NameLabel.SetValue(contact, label);
            contact.Update();
        }

        /// <summary>
        /// Sets every active address record of the contact to inactive
        /// </summary>
        private void ClearActiveAddresses(Contact contact)
        {
            // Saves each record right after clearing its flag. Any query or save failure is
            // swallowed, which can leave some records still active.
            CustomEntityList<CustomSubEntity> addresses = null;
            try
            {
                addresses = customSubEntityManager.GetCustomSubEntities(contact, new SortCriteria[0],
                    new IFilterCriteria[]{
                        new ComparisonFilterCriteria(this.IsActiveField, ComparisonFilterCriteria.Operation.Equals, true)
                    });
                if (addresses != null)
                {
                    foreach (CustomSubEntity address in addresses)
                    {
                        IsActiveField.SetValue(address, false);
                        address.Update();
                    }
                }
            }
            catch
            {
            }
        }

        private bool HasActiveAddress(CustomEntityList<CustomSubEntity> addresses)
        {
            // True as soon as one record holds a true active flag. A null or empty list gives
            // false.
            if (addresses != null && addresses.Count > 0)
            {
                foreach (CustomSubEntity address in addresses)
                {
                    if ((bool)IsActiveField.GetValue(address))
                    {
                        return true;
                    }
                }
                return false;
            }
            return false;
        }

        private void ApplyHomeAddresses(CustomEntityList<CustomSubEntity> addresses, Contact contact, bool businessChecked, bool homeChecked)
        {
            // When the contact has home records, each one is rewritten. Otherwise a single new
            // record is created, linked to the contact and flagged as a home record. A null list,
            // including a failed query in GetHomeAddresses, counts as empty.
            if (addresses != null && addresses.Count > 0)
            {
                foreach (CustomEntity address in addresses)
                {
                    ApplyHomeAddress(address, contact, businessChecked, homeChecked);
                }
            }
            else
            {
                // A new contact is saved first so that it exists before the address record is
                // linked to it.
                if (contact.IsNew)
                {
                    contact.Update();
                }
                CustomSubEntity newAddress = customSubEntityManager.CreateCustomEntity();
                ContactList contacts = ActApp.ActFramework.Contacts.GetContactAsContactList(contact);
                newAddress.SetContacts(contacts);
                IsHomeRecordField.SetValue(newAddress, true);
                ApplyHomeAddress(newAddress, contact, businessChecked, homeChecked);
            }
        }

        private void ApplyBusinessAddresses(CustomEntityList<CustomSubEntity> addresses, Contact contact, bool businessChecked, bool homeChecked)
        {
            // Same pattern as ApplyHomeAddresses for business records. A null result from the
            // query leads to one new record linked to the contact.
            if (addresses != null && addresses.Count > 0)
            {
                foreach (CustomEntity address in addresses)
                {
                    ApplyBusinessAddress(address, contact, businessChecked, homeChecked);
                }
            }
            else
            {
                if (contact.IsNew)
                {
                    contact.Update();
                }
                CustomSubEntity newAddress = customSubEntityManager.CreateCustomEntity();
                newAddress.SetContacts(ActApp.ActFramework.Contacts.GetContactAsContactList(contact));
                IsBusinessRecordField.SetValue(newAddress, true);
                ApplyBusinessAddress(newAddress, contact, businessChecked, homeChecked);
            }
        }

        /// <summary>
        /// Business address to address table
        /// </summary>
        private void ApplyBusinessAddress(CustomEntity address, Contact contact, bool businessChecked, bool homeChecked)
        {
            // Copies every business field into the record and stamps it with the business type
            // key. An empty or unreadable field is written as an empty string.
            Line1Field.SetValue(address, GetAddress(contact, BusinessLine1));
            Line2Field.SetValue(address, GetAddress(contact, BusinessLine2));
            Line3Field.SetValue(address, GetAddress(contact, BusinessLine3));
            CityField.SetValue(address, GetAddress(contact, BusinessCity));
            CountryField.SetValue(address, GetAddress(contact, BusinessCountry));
            StateField.SetValue(address, GetAddress(contact, BusinessState));
            ZipField.SetValue(address, GetAddress(contact, BusinessZip));
            AddressTypeField.SetValue(address, GetString(3156));
            // When business is the chosen type, this record becomes active and every home record
            // is deactivated and saved. Otherwise the active flags are left as they were.
            if (businessChecked)
            {
                IsActiveField.SetValue(address, true);
                CustomEntityList<CustomSubEntity> others = GetHomeAddresses(contact);
                if (others != null)
                {
                    foreach (CustomSubEntity other in others)
                    {
                        IsActiveField.SetValue(other, false);
                        other.Update();
                    }
                }
            }
            address.Update();
        }

        /// <summary>
        /// Home address to address table
        /// </summary>
        private void ApplyHomeAddress(CustomEntity address, Contact contact, bool businessChecked, bool homeChecked)
        {
            // Mirrors ApplyBusinessAddress with the home fields and the home type key. When home
            // is chosen, the business records are deactivated.
            Line1Field.SetValue(address, GetAddress(contact, HomeLine1));
            Line2Field.SetValue(address, GetAddress(contact, HomeLine2));
            Line3Field.SetValue(address, GetAddress(contact, HomeLine3));
            CityField.SetValue(address, GetAddress(contact, HomeCity));
            CountryField.SetValue(address, GetAddress(contact, HomeCountry));
            StateField.SetValue(address, GetAddress(contact, HomeState));
            ZipField.SetValue(address, GetAddress(contact, HomeZip));
            AddressTypeField.SetValue(address, GetString(3176));
            if (homeChecked)
            {
                IsActiveField.SetValue(address, true);
                CustomEntityList<CustomSubEntity> others = GetBusinessAddresses(contact);
                if (others != null)
                {
                    foreach (CustomSubEntity other in others)
                    {
                        IsActiveField.SetValue(other, false);
                        other.Update();
                    }
                }
            }
            address.Update();
        }

        private CustomEntityList<CustomSubEntity> GetBusinessAddresses(Contact contact)
        {
            // Unlike GetHomeAddresses, a query failure here is not caught and reaches the caller.
            return customSubEntityManager.GetCustomSubEntities(contact, new SortCriteria[0],
                new IFilterCriteria[]{
                    new ComparisonFilterCriteria(this.AddressTypeField, ComparisonFilterCriteria.Operation.Equals, GetString(3156))
                });
        }

        private CustomEntityList<CustomSubEntity> GetHomeAddresses(Contact contact)
        {
            CustomEntityList<CustomSubEntity> addresses = null;
            try
            {
                // A failed query is swallowed and yields null, which callers treat as having no
                // home records.
                addresses = customSubEntityManager.GetCustomSubEntities(contact, new SortCriteria[0],
                    new IFilterCriteria[]{
                        new ComparisonFilterCriteria(this.AddressTypeField, ComparisonFilterCriteria.Operation.Equals, GetString(3176))
                    });
            }
            catch
            {
            }
            return addresses;
        }

        /// <summary>
        /// Takes an entity object and returns the field value as a string
        /// </summary>
        /// <param name="entity"> An entity object</param>
        /// <param name="field"> A  MutableEntityFieldDescriptor</param>
        /// <returns>string value</returns>
        private string GetAddress(Entity entity, MutableEntityFieldDescriptor field)
        {
            // Used for both contact fields and address-record fields. A null value or any
            // exception while reading gives an empty string, so callers never get null.
            try
            {
                object res = field.GetValue(entity);
                if (!(res is null))
                {
                    return res.ToString();
                }
                else
                {
                    return "";
                }
            }
            catch (Exception)
            {
            }

            return "";
        }

        /// <summary>
        /// Check if existing Address table is present in your act database
        /// </summary>
        private void AddressTableSetup()
        {
            // Looks the table up by the name read in the constructor. Both a missing descriptor
            // and a missing manager leave EntityExists false.
            customEntityDescriptor = (CustomEntityDescriptor)ActApp.ActFramework.CustomEntities.GetEntityDescriptor(AddressTableName);

            if (customEntityDescriptor == null)
            {
                EntityExists = false;
                return;
            }
            customSubEntityManager = ActApp.ActFramework.CustomEntities.GetSubEntityManager<CustomSubEntity>(customEntityDescriptor);
            if (customSubEntityManager == null)
            {
                EntityExists = false;
                return;
            }
            EntityExists = true;
        }

        /// <summary>
        /// Find a field on the contactfielddescriptor table
        /// The string is case insensitive
        /// </summary>
        /// <param name="fieldName">The string parameter that the method searches for</param>
        /// <returns>Returns the ContactFieldDescriptor object with the same name as the search string parameter fieldName</returns>
        private ContactFieldDescriptor FindContactField(string fieldName)
        {
            // Linear scan comparing lower-cased display names. The first match wins, and null is
            // returned when none matches.
            ContactFieldDescriptor[] descriptors = (ContactFieldDescriptor[])ActApp.ActFramework.Contacts.GetContactFieldDescriptors();
            for (int i = 0; i < descriptors.Length; i++)
            {
                ContactFieldDescriptor next = descriptors[i];
                if (next.DisplayName.ToLower().Equals(fieldName.ToLower()))
                {
                    return next;
                }
            }
            return null;
        }

        /// <summary>
        /// Find a field in the customentityfielddescriptor table
        /// The string is case insensitive
        /// </summary>
        /// <param name="fieldName">The string parameter that the method searches for </param>
        /// <returns> Returns the MutableEntity object with the same name as the search string parameter fieldName</returns>
        private MutableEntityFieldDescriptor FindCustomEntityField(string fieldName)
        {
            // Returns null until AddressTableSetup has set the manager, so this must be called
            // after it.
            if (customSubEntityManager == null)
            {
                return null;
            }
            MutableEntityFieldDescriptor[] descriptors = 
                (MutableEntityFieldDescriptor[])customSubEntityManager.GetCustomEntityFieldDescriptors();
            for (int i = 0; i < descriptors.Length; i++)
            {
                MutableEntityFieldDescriptor next = descriptors[i];
                // Case-insensitive display-name match. The first matching descriptor is returned,
                // or null when none matches.
                if (next.DisplayName.ToLower().Equals(fieldName.ToLower()))
                    return next;
            }
            return null;
        }
        #endregion
    }
    
}
