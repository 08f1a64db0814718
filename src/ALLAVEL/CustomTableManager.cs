/*
 * Wraps an Act framework connection to read contacts and custom-table records, centred on the
 * "Mortgage Details" custom table. The constructor stores the framework in a static field shared
 * by every instance. It then resolves that table and its Funded and MaturityDate field
 * descriptors, and the other queries depend on them. Callers can build filter lists from
 * CustomFilterCriteria, and GetContacts and GetRenewalRecords add a single-day date window to them
 * before querying. Two flags report whether loading found the table and every field it looked up.
 * Lookups mostly match fields by display name, ignoring case, and most failures end in null, an
 * empty list or a log entry rather than an exception.
 */
namespace ALLAVEL
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Act.Framework;
    using Act.Framework.Contacts;
    using Act.Framework.CustomEntities;
    using Act.Framework.MutableEntities;
    using Act.Shared.Collections;
    using Act.Framework.Users;
    using Act.Framework.PickLists;
    using Act.Framework.Entities;
    using Act.Framework.ComponentModel;
    using Norreren.Utilities.CTM;

  
    /// <summary>
    /// This Function should find and cache the custom table fields
    /// </summary>
	public class CustomTableManager
    {

        /// <summary>
        /// ACT Framework Reference
        /// </summary>
        private static ActFramework MyActFramework;
        /// <summary>
        /// Taken from Logger.GetInstance in the constructor and used by every method that reports
        /// progress or errors.
        /// </summary>
        private Logger Logger;
        /// <summary>
        /// Set by LoadCustomTable; stays null when no "Mortgage Details" table exists.
        /// </summary>
        public CustomEntityDescriptor cedMortgageCustomTable;
        /// <summary>
        /// Manager for the mortgage table; FindMortgageTableField, GetAllMortgageRecords and
        /// GetMortgageRecordByID all read through it, so it must be loaded before they are useful.
        /// </summary>
        public CustomSubEntityManager<CustomSubEntity> MortgageCustomTable;
        /// <summary>
        /// Resolved once at construction; null if no field named Funded is found, in which case
        /// LoadedFields is false.
        /// </summary>
        public MutableEntityFieldDescriptor cefdFunded;
        /// <summary>
        /// Resolved once at construction and used both as the date filter and the sort key in
        /// GetAllMortgageRecords.
        /// </summary>
        public MutableEntityFieldDescriptor cefdMaturityDate;

        /// <summary>
        /// Starts true in the constructor and is cleared only when the table or its manager cannot
        /// be obtained.
        /// </summary>
        private bool loadedCustomTable = false;
        public bool LoadedCustomTable
        {
            get { return loadedCustomTable;}
            private set { loadedCustomTable = value;}
        }

        /// <summary>
        /// Cleared by FindMortgageTableField or FindContactField whenever a name lookup fails, and
        /// never set back to true after construction.
        /// </summary>
        private bool loadedFields = false;
        public bool LoadedFields
        {
            get { return loadedFields; }
            private set { loadedFields = value; }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="CustomTableManager" /> class.
        /// </summary>
        /// <param name="MyActFramework">My ACT framework.</param>
        public CustomTableManager(ActFramework MyActFramework)
        {
            // Both flags are set true first so that LoadCustomTable and the field lookups can only
            // clear them; the result reflects every failure during loading.
            Logger = Logger.GetInstance;
            LoadedCustomTable = true;
            LoadedFields = true;
            // The framework is held in a static field, so constructing a second manager replaces
            // the framework used by all existing instances.
            CustomTableManager.MyActFramework = MyActFramework;
            LoadCustomTable();
        }

        /// <summary>
        /// Gets the Custom Table Fields
        /// </summary>
        /// <returns></returns>
        public List<String> GetCustomTableFields()
        {
            // Reads the mortgage table loaded at construction; throws if that table was not found,
            // because MortgageCustomTable is then null.
            return MortgageCustomTable.GetFieldDescriptors().Select(x => x.DisplayName).ToList();
        }

        /// <summary>
        /// Gets the Email Address
        /// </summary>
        /// <returns></returns>
        public string GetEmailAddress( Contact contact)
        {
            return contact.ValidEmailAddress;
        }

        /// <summary>
        /// Gets the date fields by table name.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <returns></returns>
        public List<string> GetDateFieldsByTableName(string tableName)
        {
            // A null or empty table name returns an empty list instead of querying the framework.
            if (string.IsNullOrEmpty(tableName))
                return new List<string>();

            var list = new List<string>();

            var cef = MyActFramework.CustomEntities.GetEntityDescriptor(tableName);

            foreach (var descriptor in MyActFramework.CustomEntities.GetSubEntityManager<CustomSubEntity>(cef).GetFieldDescriptors())
            {
                // Keeps date-like fields only, so the list covers all three Act date types: Date,
                // DateTime and ReverseDate.
                if (descriptor.ACTFieldType == Act.Framework.Database.FieldDataType.Date
                    || descriptor.ACTFieldType == Act.Framework.Database.FieldDataType.DateTime
                    || descriptor.ACTFieldType == Act.Framework.Database.FieldDataType.ReverseDate)
                {
                    list.Add(descriptor.DisplayName);
                }
            }

            return list;
        }

        /// <summary>
        /// Gets all field names by table name.
        /// </summary>
        /// <returns></returns>
        public List<String> GetAllFieldsByTableName(string tableName)
        {
            // Same lookup as GetDateFieldsByTableName without the type filter, so every field's
            // display name is returned in descriptor order.
            if (string.IsNullOrEmpty(tableName))
                return new List<string>();

            var list = new List<string>();

            var cef = MyActFramework.CustomEntities.GetEntityDescriptor(tableName);

            foreach (var descriptor in MyActFramework.CustomEntities.GetSubEntityManager<CustomSubEntity>(cef).GetFieldDescriptors())
            {
                list.Add(descriptor.DisplayName);
            }

            return list;
        }

        /// <summary>
        /// Gets the filter criteria.
        /// </summary>
        /// <param name="filterCriteria">The filter criteria.</param>
        /// <returns></returns>
        private List<IFilterCriteria> GetFilterCriteria(List<CustomFilterCriteria> filterCriteria)
        {
            // Converts caller criteria into Act filter criteria. Field names resolve only against
            // the mortgage table loaded at construction. A null list gives an empty result.
            var newList = new List<IFilterCriteria>();

            if (filterCriteria is null) return newList;

            foreach (var customFilterCriteria in filterCriteria)
            {
                ComparisonFilterCriteria filter = null;
                // The operator is lower-cased before comparison, so a null ComparisonOperator
                // throws here. The three pattern operators wrap the value in SQL-style wildcards:
                // with value "abc", CONTAINS gives "%abc%", ENDS_WITH "%abc" and BEGINS_WITH
                // "abc%". IS_BLANK tests equality with an empty string, and IS_NULL uses the
                // framework's IsNull operation.
                if (customFilterCriteria.ComparisonOperator.ToLower() == Models.ComparisonOperators.EQUAL_TO)
                    filter = new ComparisonFilterCriteria(FindMortgageTableField(customFilterCriteria.FieldName),
                        ComparisonFilterCriteria.Operation.EqualTo, customFilterCriteria.Value);
                else if (customFilterCriteria.ComparisonOperator.ToLower() == Models.ComparisonOperators.CONTAINS)
                    filter = new ComparisonFilterCriteria(FindMortgageTableField(customFilterCriteria.FieldName), ComparisonFilterCriteria.Operation.Like,
                        "%" + customFilterCriteria.Value + "%");
                else if (customFilterCriteria.ComparisonOperator.ToLower() == Models.ComparisonOperators.ENDS_WITH)
                    filter = new ComparisonFilterCriteria(FindMortgageTableField(customFilterCriteria.FieldName), ComparisonFilterCriteria.Operation.Like,
                        "%" + customFilterCriteria.Value);
                else if (customFilterCriteria.ComparisonOperator.ToLower() == Models.ComparisonOperators.BEGINS_WITH)
                    filter = new ComparisonFilterCriteria(FindMortgageTableField(customFilterCriteria.FieldName),
                        ComparisonFilterCriteria.Operation.Like, customFilterCriteria.Value + "%");
                else if (customFilterCriteria.ComparisonOperator.ToLower() == Models.ComparisonOperators.GREATER_THAN)
                    filter = new ComparisonFilterCriteria(FindMortgageTableField(customFilterCriteria.FieldName),
                        ComparisonFilterCriteria.Operation.GreaterThan, customFilterCriteria.Value);
                else if (customFilterCriteria.ComparisonOperator.ToLower() == Models.ComparisonOperators.IS_BLANK)
                    filter = new ComparisonFilterCriteria(FindMortgageTableField(customFilterCriteria.FieldName),
                        ComparisonFilterCriteria.Operation.EqualTo, "");
                else if (customFilterCriteria.ComparisonOperator.ToLower() == Models.ComparisonOperators.IS_NULL)
                    filter = new ComparisonFilterCriteria(FindMortgageTableField(customFilterCriteria.FieldName),
                        ComparisonFilterCriteria.Operation.IsNull, Act.Framework.ComparisonFilterCriteria.NULL);

                // An operator matching none of the branches leaves filter null, so that criterion
                // is silently dropped rather than failing the query.
                if((object)filter != null)
                    newList.Add(filter);
            }

            return newList;
        }

        /// <summary>
        /// figure out which contacts meet the criteria.
        /// </summary>
        /// <param name="daysBefore">The days before to search</param>
        /// <param name="field">The contact field like MortgageMaturityDate</param>
        /// <param name="criteria">filter criteria list</param>
        /// <returns></returns>
        public ContactList GetContacts(int daysBefore, string field, List<CustomFilterCriteria> criteria)
        {
            // The logged target date is today plus daysBefore, printed day first; for example,
            // daysBefore 30 on 1 March gives 31/03.
            Logger.Log("Reminder for contacts to receive letter about; " + (DateTime.Now.Date + (TimeSpan.FromDays(daysBefore))).ToString("dd/MM/yyyy"));

            var filterCriteria = GetFilterCriteria(criteria);

            // Start and end both evaluate to the calendar date daysBefore days ahead, so the
            // window covers that single day; it is combined with the caller's criteria before the
            // contacts query runs.
            filterCriteria.Add(
                new DateFilterCriteria(FindContactField(field), (DateTime.Now.Date + TimeSpan.FromDays(daysBefore)).Date, (DateTime.Now + TimeSpan.FromDays(daysBefore)).Date));

            // An empty SortCriteria array requests no particular ordering.
            ContactList conts = MyActFramework.Contacts.GetContacts(new SortCriteria[0], filterCriteria.ToArray());

            // Returns null, not an empty list, when nothing matches, so callers must check for
            // null.
            if (conts is null || conts.Count == 0)
            {
                Logger.Log("No Customers meeting the criteria were found");
                return null;
            }

            Logger.Log("Found " + conts.Count.ToString() + " contact/s.");
            return conts;
        }

        // Gets a Custom Entity By ID
        /// <summary>
        /// Gets a Custom Entity By ID
        /// </summary>
        public CustomSubEntity GetCustomEntityByID(Guid id, string tableName)
        {

            try
            {
                var entity = MyActFramework.CustomEntities.GetEntityDescriptor(tableName);
                // Takes the first record returned for the single id; any exception from resolving
                // the table or reading the result is logged and ends in null.
                return MyActFramework.CustomEntities.GetSubEntityManager<CustomSubEntity>(entity).GetCustomEntitiesByID(
                        new SortCriteria[0], new[] {id})[0];
            }
            catch (Exception exc)
            {
                Logger.Log("" + exc.Message, LogLevel.ERROR);
            }

            return null;

        }

        /// <summary>
        /// Get Contact Fields
        /// </summary>
        /// <returns></returns>
        public object GetContactFieldValue(string fieldName, Contact contact)
        {

            // FindContactField clears LoadedFields when the name is unknown, so a failed value
            // lookup also changes that flag.
            var descriptor = FindContactField(fieldName);

            if (descriptor is null) return null;

            return descriptor.GetValue(contact);
        }

        /// <summary>
        /// Get Custom Fields
        /// </summary>
        /// <returns></returns>
        public object GetCustomFieldValue(string fieldName, string tableName, CustomSubEntity entity)
        {

            // The descriptor is resolved from the named table on every call, not from the cached
            // mortgage fields.
            var descriptor = GetCEFDForTemplate(fieldName, tableName);

            if (descriptor is null) return null;

            return descriptor.GetValue(entity);
        }

        /// <summary>
        /// Get Custom Fields (CEFD)
        /// </summary>
        /// <returns></returns>
        public MutableEntityFieldDescriptor GetCEFDForTemplate(string fieldName, string tableName)
        {
            try
            {
                var entity = MyActFramework.CustomEntities.GetEntityDescriptor(tableName);
                // Uses custom-entity field descriptors so the returned item can read values from a
                // CustomSubEntity.
                var descriptors = MyActFramework.CustomEntities.GetSubEntityManager<CustomSubEntity>(entity).GetCustomEntityFieldDescriptors();

                for (int i = 0; i < descriptors.Length; i++)
                {
                    var item = descriptors[i];

                    // Display names are compared case-insensitively, and the first match wins; a
                    // null fieldName throws, which the catch below logs before returning null.
                    if (item.DisplayName.ToLower() == fieldName.ToLower())
                    {
                        return item;
                    }
                }

            }
            catch (System.Exception e)
            {
                // Logged without an explicit level, unlike most other failures in this class.
                Logger.Log("" + e.Message);
            }

            return null;
        }

        /// <summary>
        /// Gets the ticket status options.
        /// </summary>
        /// <returns>A List of Stages.</returns>
        public List<string> GetTicketStatusOptions()
        {
            var list = new List<string>();

            try
            {
                // Reads the pick list named "Opportunity Stage" and adds each item's text form.
                foreach (PickListItem item in MyActFramework.PickLists.GetPickListByName("Opportunity Stage").Items)
                {
                    list.Add(item.ToString());
                }
            }
            catch(Exception e)
            {
                // Invalid Pick List Option
                Logger.Log("Invalid Pick List Option; " + e.Message, LogLevel.ERROR);
            }


            // On an exception the list holds whatever items were added before it, which may be
            // none.
            return list;
        }

        /// <summary>
        /// Gets the contact field.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns></returns>
        public MutableEntityFieldDescriptor GetContactField(string fieldName)
        {

            // Public counterpart of FindContactField: same case-insensitive match, but a miss is
            // logged and LoadedFields is left unchanged.
            foreach (ContactFieldDescriptor cefd in MyActFramework.Contacts.GetContactFieldDescriptors())
            {

                if (cefd.DisplayName.ToLower() == fieldName.ToLower())
                {
                    return cefd;
                }
            }

            Logger.Log("Could not find " + fieldName, LogLevel.ERROR);

            return null;
        }

        /// <summary>
        /// Gets the name of the current user.
        /// </summary>
        /// <returns></returns>
        public string GetCurrentUserName()
        {
            User user = MyActFramework.CurrentUser;

            // Returns the text form of the contact record linked to the current user.
            return user.Contact.ToString();
        }

        /// <summary>
        /// Loads the custom table.
        /// </summary>
        private void LoadCustomTable()
        {
            // The table is looked up by its display name; a missing table stops loading and leaves
            // the field descriptors null.
            cedMortgageCustomTable = MyActFramework.CustomEntities.GetEntityDescriptor("Mortgage Details");

            if (cedMortgageCustomTable is null)
            {
                LoadedCustomTable = false;
                return;
            }

            // Only after both the descriptor and its manager exist are the two standard fields
            // looked up.
            MortgageCustomTable = MyActFramework.CustomEntities.GetSubEntityManager<CustomSubEntity>(cedMortgageCustomTable);

            if (MortgageCustomTable is null)
            {
                LoadedCustomTable = false;
                return;
            }

            Logger.Log("Custom Table Found");

            // Each lookup logs and clears LoadedFields on failure, but loading continues, so one
            // field can be set while the other is null.
            cefdFunded = FindMortgageTableField("Funded");

            cefdMaturityDate = FindMortgageTableField("MaturityDate");

            Logger.Log("Custom Table Loaded");
        }

        /// <summary>
        /// Gets the contact field.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns></returns>
        private ContactFieldDescriptor FindContactField(string fieldName)
        {

            // Same match rule as GetContactField, but a miss sets LoadedFields false and is not
            // logged.
            foreach (ContactFieldDescriptor cefd in MyActFramework.Contacts.GetContactFieldDescriptors())
            {

                if (cefd.DisplayName.ToLower() == fieldName.ToLower())
                {
                    return cefd;
                }
            }


            LoadedFields = false;

            return null;
        }

        /// <summary>
        /// Gets the contact of a mortgage record
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Contact GetMortgageContact(Guid id)
        {
            try
            {
                // Returns the first contact linked to the record. If the record is not found,
                // GetMortgageRecordByID returns null, and the call on it throws; the empty catch
                // turns that and any other failure into null.
                return GetMortgageRecordByID(id).GetContacts(null)[0];
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Gets all Mortgage records.
        /// </summary>
        /// <param name="funded">Funded / Not Funded / All</param>
        /// <param name="filter">Filter by Maturity Date?</param>
        /// <param name="maturityMonth">Month to filter by</param>
        /// <param name="maturityYear">Year to filter by</param>
        /// <returns></returns>
        public CustomEntityList<CustomSubEntity> GetAllMortgageRecords(string funded, bool filter, int maturityMonth, int maturityYear)
        {
            // Stays null when anything in the try block throws, so callers must handle null as
            // well as an empty list.
            CustomEntityList<CustomSubEntity> list = null;

            try
            {
                List<IFilterCriteria> filterCriteria = new List<IFilterCriteria>();
                // The funded value is compared in lower case against the EMPTY constant, but is
                // passed to the filter unchanged; a null funded throws and the method returns
                // null.
                if (funded.ToLower() != Models.ComparisonOperators.EMPTY)
                    filterCriteria.Add(
                        new ComparisonFilterCriteria(cefdFunded,
                            ComparisonFilterCriteria.Operation.EqualTo, funded));

                if (filter)
                {
                    // The range covers one whole calendar month: the first day through the day
                    // before the first of the next month. For example, maturityYear 2024 and
                    // maturityMonth 2 give 1 Feb to 29 Feb, and maturityMonth 4 gives 1 Apr to 30
                    // Apr. A month outside 1 to 12 throws, which is caught below, so the method
                    // returns null.
                    filterCriteria.Add(
                        new DateFilterCriteria(cefdMaturityDate,
                            new DateTime(maturityYear, maturityMonth, 1), (new DateTime(maturityYear, maturityMonth, 1)).AddMonths(1) - (TimeSpan.FromDays(1))));
                }

                // Results are sorted by maturity date, earliest first, whether or not the month
                // filter was added.
                list = MortgageCustomTable.GetCustomEntities(new[] { new SortCriteria(cefdMaturityDate, ListSortDirection.Ascending) }, filterCriteria.ToArray());
            }
            catch (Exception exception)
            {
                Logger.Log("Could not open and get contents of Custom Table; " + exception.Message, Norreren.Utilities.CTM.LogLevel.ERROR);
            }
            
            return list;
        }

        public Contact GetContactByContactID(Guid cId)
        {
            try
            {
                // Any exception, including a lookup for an id that returns no contact, yields
                // null.
                return MyActFramework.Contacts.GetContactsByID(new SortCriteria[0], new[] {cId})[0];
            }
            catch
            {
                return null;
            }
        }

        // Gets a Mortgage record By ID
        /// <summary>
        /// Gets a Mortgage record By ID
        /// </summary>
        public CustomSubEntity GetMortgageRecordByID(Guid cId)
        {

            try
            {
                // Searches the cached mortgage table; if that table was never loaded, the null
                // manager throws and the method returns null.
                return MortgageCustomTable.GetCustomEntitiesByID(new SortCriteria[0], new[] { cId })[0];
            }
            catch
            {
            }

            return null;

        }

        /// <summary>
        /// Gets the fields
        /// </summary>
        /// <returns></returns>
        public List<String> GetContactFields()
        {
            // Lists display names of all contact fields, in the order the framework returns them.
            return MyActFramework.Contacts.GetContactFieldDescriptors().Select(x => x.DisplayName).ToList();
        }

        /// <summary>
        /// Gets the field descriptors.
        /// </summary>
        /// <returns></returns>
        public List<MutableEntityFieldDescriptor> GetContactFieldDescriptors()
        {
            return MyActFramework.Contacts.GetMutableEntityFieldDescriptors().ToList();
        }

        /// <summary>
        /// Gets the custom field descriptors.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <returns></returns>
        public List<MutableEntityFieldDescriptor> GetCustomFieldDescriptors(string tableName)
        {
            try
            {
                // An unknown table name or any framework error yields an empty list rather than
                // null.
                var cet = MyActFramework.CustomEntities.GetEntityDescriptor(tableName);
                return MyActFramework.CustomEntities.GetSubEntityManager<CustomSubEntity>(cet).GetMutableEntityFieldDescriptors()
                    .ToList();
            }
            catch { }

            return new List<MutableEntityFieldDescriptor>();
        }

        /// <summary>
        /// Gets the custom table field.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        /// <returns></returns>
        private CustomEntityFieldDescriptor FindMortgageTableField(string fieldName)
        {

            try
            {
                // Matching is case-insensitive, the first hit is returned, and any exception
                // inside the loop falls through to the not-found path.
                foreach (CustomEntityFieldDescriptor cefd in MortgageCustomTable.GetCustomEntityFieldDescriptors())
                {

                    if (cefd.DisplayName.ToLower() == fieldName.ToLower())
                    {
                        return cefd;
                    }
                }
            }
            catch
            {
            }

            Logger.Log("Could not find " + fieldName, LogLevel.ERROR);

            // Every failed lookup, including the ones GetFilterCriteria makes for caller-supplied
            // names, clears LoadedFields.
            LoadedFields = false;

            return null;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="cefd">The cefd.</param>
        /// <param name="entity">Contact Entity</param>
        /// <returns></returns>
        public string GetValue(MutableEntityFieldDescriptor cefd, Entity entity)
        {
            object objValue = cefd.GetValue(entity);

            // A null field value becomes an empty string, so callers always get a string back.
            return objValue == null ? "" : objValue.ToString();

        }

        

        /// <summary>
        /// Gets the custom table records whose date field falls on the given day.
        /// </summary>
        /// <param name="daysBefore">The days before to search</param>
        /// <param name="field">The contact field like MortgageMaturityDate</param>
        /// <param name="criteria">Search Criteria List</param>
        /// <param name="tableName">Name of the table.</param>
        /// <returns></returns>
        public List<CustomSubEntity> GetRenewalRecords(int daysBefore, string field, List<CustomFilterCriteria> criteria, string tableName)
        {
            // Resolving the table happens outside the try block, so an error here propagates to
            // the caller instead of being logged.
            var cet = MyActFramework.CustomEntities.GetEntityDescriptor(tableName);
            var customTable = MyActFramework.CustomEntities.GetSubEntityManager<CustomSubEntity>(cet);

            List<CustomSubEntity> customSubEntityList = new List<CustomSubEntity>();

            Logger.Log("Reminder for contacts to receive letter about; " + (DateTime.Now.Date + (TimeSpan.FromDays(daysBefore))).ToString("dd/MM/yyyy"));

            // Caller criteria are resolved against the mortgage table's fields, while the date
            // field below is resolved against tableName.
            var criteriaFilter = GetFilterCriteria(criteria);

            // As in GetContacts, both bounds evaluate to the same date daysBefore days ahead, so
            // only records dated on that single day match.
            criteriaFilter.Add(
                new DateFilterCriteria(GetCEFDForTemplate(field, tableName),
                    (DateTime.Now.Date + (TimeSpan.FromDays(daysBefore))).Date,
                    (DateTime.Now + (TimeSpan.FromDays(daysBefore))).Date));

            try
            {
                var list = customTable.GetCustomEntities(new SortCriteria[0], criteriaFilter.ToArray());

                // A null or empty result falls through to the log message and returns the empty
                // list.
                if (list != null && list.Count > 0)
                {
                    Logger.Log("Found " + list.Count.ToString() + " contact/s.");

                    // Copies the framework list into a plain List so callers receive a standard
                    // collection.
                    foreach (CustomSubEntity entity in list)
                    {
                        customSubEntityList.Add(entity);
                    }

                    return customSubEntityList;
                }

                Logger.Log("No Customers meeting the criteria were found");
            }
            catch (Exception ex)
            {
                Logger.Log("Error getting custom subentities: " + ex.Message, LogLevel.ERROR);
            }
            
            // Unlike GetContacts, this returns an empty list rather than null both when nothing
            // matches and when the query throws.
            return customSubEntityList;
        }

    }
}
