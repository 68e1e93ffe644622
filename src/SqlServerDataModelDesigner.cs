/*
 * Builds a DataModel from a live SQL Server database by walking SMO collections and copying
 * filegroups, roles, users, tables, stored procedures, views and functions into the BOM types.
 * CreateDataModel wraps the open connection in an SMO Server and calls SetOptimizations, which
 * sets which properties SMO preloads and turns on scripting of program unit code. It then runs the
 * Load methods in a fixed order. Filegroups come before tables and indexes, which look up storage
 * by filegroup name. Roles come before users and permissions, which look roles up by name. Tables
 * load fully before their deferred foreign keys resolve. Objects are kept when their schema is
 * "dbo" or matches the environment pattern, and each walk stops at maxWalkCt items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data.SqlClient;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;

using BrariVan.Deployment.Common;
using BrariVan.Deployment.Database.BOM;
using BrariVan.Utility.Common;
using Stopwatch = BrariVan.Utility.Common.Stopwatch;
using Logging = BrariVan.Utility.Common.Logging;

namespace BrariVan.Deployment.Database.Design
{
    /// <summary>
    /// From a running SQL Server instance, gather metadata and construct within the DataModel framework
    /// 
    /// Reports the following Database objects
    /// - tables
    /// - program units
    /// - users
    /// - roles
    /// </summary>
    public class SqlServerDataModelDesigner : DataModelDesigner
    {
        protected SqlConnection _conn;                     //Sql connection needed by SMO Server
        protected string _schemaNamePattern;               //Matching String Schemas to import, String Representation
        protected string _schemaEnvironmentPattern;        //Matching Schemas used to determine environmental schemas
        protected Regex _schemaNameRegularExpression;      //Matching Schemas to import
        /// <summary>
        /// Used with a literal "dbo" check to filter users, triggers, procedures, views and
        /// functions; tables, indexes and columns are loaded whatever their schema.
        /// </summary>
        protected Regex _schemaEnvironmentRegularExpression;//Matching environmental schemas
        /// <summary>
        /// Static, so it is shared by all instances and is rebuilt with the same contents each time
        /// a designer is constructed.
        /// </summary>
        private static StringCollection _datatypesWithNoLength; //List of data types that have no length designation in SQL Server
        /// <summary>
        /// Stays null until SetOptimizations runs; it is only read when _punchCode is true, which
        /// SetOptimizations also sets.
        /// </summary>
        private ScriptingOptions smoScriptingOptions;      //Options used when scripting program units

        /// <summary>
        /// Collection settings
        /// </summary>
        private bool _punchCode;             //Script the code of program units
        /// <summary>
        /// Cap on each walk: tables, columns per table, triggers per table, procedures, views and
        /// functions each stop after 1000 items, with a "Truncated List" log line.
        /// </summary>
        private int maxWalkCt = 1000;        //How far do you want to go

        /// <summary>
        /// Constructor requires an open SQLConnection
        /// </summary>
        public SqlServerDataModelDesigner(SqlConnection openConn, string schemaNamePattern, string schemaEnvironmentPattern)
        {
            _conn = openConn;
            _schemaNamePattern = schemaNamePattern;
            // Both patterns are compiled here with IgnoreCase, so an invalid pattern makes the
            // constructor throw before any loading starts.
            _schemaNameRegularExpression = new Regex(schemaNamePattern, RegexOptions.IgnoreCase);
            _schemaEnvironmentPattern = schemaEnvironmentPattern;
            _schemaEnvironmentRegularExpression = new Regex(schemaEnvironmentPattern, RegexOptions.IgnoreCase);
            // The static list is filled only here, so DatatypeHasLength and DatatypesWithNoLength
            // need at least one designer to have been constructed first.
            InitDatatypesWithNoLength();
        }

        public static StringCollection DatatypesWithNoLength
        {
            // Returns null until a constructor has run InitDatatypesWithNoLength.
            get { return _datatypesWithNoLength; }
        }

        /// <summary>
        /// Limit the set of information retrieved to only what is needed
        /// </summary>
        /// <param name="smoServer"></param>
        public void SetOptimizations(Server smoServer)
        {
            // Default options plus NoCollation, so scripted procedures, views, functions and
            // triggers carry no COLLATE clauses.
            smoScriptingOptions = new ScriptingOptions(ScriptOption.Default);
            smoScriptingOptions.Add(ScriptOption.NoCollation);
            // Turns on code scripting for every later Load call; without SetOptimizations the
            // procedures, views, functions and triggers are still added, but with empty script
            // text.
            _punchCode = true;  //We're tired of waiting for this
            // SetDefaultInitFields tells SMO which properties to fetch for every object of a type
            // when the collection is first read, using the static name lists below, instead of
            // fetching each property on demand.
            smoServer.SetDefaultInitFields(typeof(Microsoft.SqlServer.Management.Smo.Table), _smoParmsTable);
            smoServer.SetDefaultInitFields(typeof(Microsoft.SqlServer.Management.Smo.Column), _smoParmsColumn);
            smoServer.SetDefaultInitFields(typeof(Microsoft.SqlServer.Management.Smo.StoredProcedure), SqlServerDataModelDesigner._smoParmsCode);
            smoServer.SetDefaultInitFields(typeof(Microsoft.SqlServer.Management.Smo.View), SqlServerDataModelDesigner._smoParmsCode);
            smoServer.SetDefaultInitFields(typeof(Microsoft.SqlServer.Management.Smo.UserDefinedFunction), SqlServerDataModelDesigner._smoParmsCode);
            smoServer.SetDefaultInitFields(typeof(Microsoft.SqlServer.Management.Smo.Index), _smoParmsIndex);
        }

        /// <summary>
        /// Create a memory of known datatypes that can exist without a length.  Used during casting.
        /// </summary>
        private void InitDatatypesWithNoLength()
        {
            _datatypesWithNoLength = new StringCollection();
            // Names are stored in lowercase, which matters because the lookup in DatatypeHasLength
            // is case-sensitive.
            _datatypesWithNoLength.AddRange(new string[] { "int", "datetime", "text", "ntext", "float", "money", "image", "bit", "tinyint", "uniqueidentifier" });
        }

        /// <summary>
        /// Returns true for any type name not in the list. For example "int" gives false and
        /// "varchar" gives true, while "INT" also gives true because StringCollection.Contains
        /// compares exactly.
        /// </summary>
        public static bool DatatypeHasLength(string dtype)
        {
            if (DatatypesWithNoLength.Contains(dtype))
            {
                return false;
            }
            return true;
        }

        #region  Load Model From Source
        /// <summary>
        /// Using SQL Server as the database, fill all the database objects with DeploymentObject.
        /// provided you can read the database and that it's schemas/users/roles match the given patterns
        /// </summary>
        /// <param name="databaseConnectionInfo">Information about the source server</param>
        /// <param name="productVersionInfo">Product details about the model ingested</param>
        /// <returns>Database Object Model</returns>
        public override DataModel CreateDataModel(DatabaseConnectionInfo databaseConnectionInfo, ProductVersionInfo productVersionInfo)
        {
            // The returned stopwatch is closed by TraceOut on both the success path and the
            // exception path.
            Stopwatch ls = Logging.Log.TraceIn("Starting DataModel Creation");
            // The source records the database name and target DBMS of the connection info, and the
            // model is built around it before any SMO work, so a failure still leaves the source
            // described in the log.
            DatabaseSource dbSource = new DatabaseSource() { Name = databaseConnectionInfo.DatabaseName, TargetDBMS = databaseConnectionInfo.TargetDBMS };//Where'd you get this model from
            DataModel dataModel = new DataModel(dbSource);//Our collection item to return
            try
            {
                Logging.Log.Info("Creating the SMO Server");
                ServerConnection sc = new ServerConnection();
                Logging.Log.Info("Server Connection Lock timeout <{0}>, PooledConnectionLifetime <{1}>, StatementTimeout<{2}>", sc.LockTimeout, sc.PooledConnectionLifetime, sc.StatementTimeout);
                // SMO runs on the existing _conn, which the constructor requires to be open, so no
                // new connection is made here.
                Server smoServer = new Microsoft.SqlServer.Management.Smo.Server(new Microsoft.SqlServer.Management.Common.ServerConnection(_conn));
                // Must run before the collections are touched so that the init fields and
                // scripting options apply to every Load step below.
                SetOptimizations(smoServer);    //Let's not do more work than needed
                Logging.Log.Info("SMO Configuration parms  Query Wait<{0}>,RemoteQueryTimeout<{1}>", smoServer.Configuration.QueryWait, smoServer.Configuration.RemoteQueryTimeout);
                //--
                //--Step 1,  Get the Attributes about the database (must be present)
                //--

                Logging.Log.Info("Locating the Database");
                // Looked up by the name in the connection info; every step after this works from
                // this one Database object.
                Microsoft.SqlServer.Management.Smo.Database db = smoServer.Databases[databaseConnectionInfo.DatabaseName];
                // Filegroups are loaded first because LoadTables resolves table and index storage
                // through dm.Storages by filegroup name.
                LoadFileGroups(dataModel.Storages, db.FileGroups);
                //--
                //--Step 2,  Gather the Members, matching schema's
                //--
                LoadRoles(dataModel.Roles, db.Roles, _schemaEnvironmentRegularExpression);
                // Runs after LoadRoles because each user's role membership is resolved through
                // dataModel.Roles by name.
                LoadUsers(dataModel.Roles, dataModel.Users, db.Users, _schemaEnvironmentRegularExpression);
                // Tables load before procedures, views and functions. The permission handling in
                // each of them relies on the roles already loaded.
                LoadTables(dataModel, db.Tables);
                LoadStoredProcs(dataModel, db.StoredProcedures);
                LoadViews(dataModel, db.Views);
                LoadFunctions(dataModel, db.UserDefinedFunctions);
                Logging.Log.TraceOut(ls);
            }
            catch (Exception E)
            {
                // Any failure in a step is logged and rethrown as a DeploymentException, so the
                // caller gets no partially filled model. Exceptions already wrapped by the Load
                // methods are wrapped again here.
                Logging.Log.Error(E);
                Logging.Log.TraceOut(ls, " by Exception");
                throw new DeploymentException(E);
            }
            return (dataModel);
        }

        private void LoadFileGroups(StorageCollection storages, FileGroupCollection smoFileGroups)
        {
            // Each SMO filegroup becomes a BOM Filegroup keyed by its name. LoadTables looks these
            // up later to set StorageOn.
            foreach (FileGroup sourceStorage in smoFileGroups)
            {
                storages.Add(new Filegroup(sourceStorage.Name));
            }
        }
        /// <summary>
        /// Add the role to the collections, performing no data adjustments
        /// </summary>
        /// <param name="roles"></param>
        /// <param name="smoRoles"></param>
        private void LoadRoles(RoleCollection roles, DatabaseRoleCollection smoRoles, Regex roleNameRegularExpression)
        {
            // Every database role is added, including fixed roles. No name filter is applied here,
            // so later lookups by role name can find any role SMO reports.
            foreach (DatabaseRole sourceRole in smoRoles)
            {
                roles.Add(new Role(sourceRole.Name));
            }
        }
        /// <summary>
        /// New consolidated user load1
        /// </summary>
        /// <param name="roles"></param>
        /// <param name="users"></param>
        /// <param name="smoUsers"></param>
        /// <param name="userNameRegularExpression"></param>
        public void LoadUsers(RoleCollection roles, BrariVan.Deployment.Database.BOM.UserCollection users, Microsoft.SqlServer.Management.Smo.UserCollection smoUsers, Regex userNameRegularExpression)
        {
            foreach (Microsoft.SqlServer.Management.Smo.User sourceUser in smoUsers)
            {
                Logging.Log.Info("User {0}", sourceUser);
                // A user is kept when its name matches the pattern or is exactly "dbo". All other
                // users are logged and skipped.
                if ((userNameRegularExpression.IsMatch(sourceUser.Name)) | (sourceUser.Name == "dbo"))
                {
                    Logging.Log.Info(String.Format("User={0}, Default Schema = {1}, Login({2}) = {3}", sourceUser.Name, sourceUser.DefaultSchema, sourceUser.LoginType, sourceUser.Login));
                    //--Let's process this SQL User
                    BrariVan.Deployment.Database.BOM.User newUser = new BrariVan.Deployment.Database.BOM.User(sourceUser.Name);
                    users.Add(newUser);
                    // Role names from EnumRoles are resolved against roles, which CreateDataModel
                    // fills before calling this method.
                    foreach (string sourceRole in sourceUser.EnumRoles())
                    {
                        newUser.AddRole(roles[sourceRole]);
                    }
                }
            }
        }

        /// <summary>
        /// Process the table for information
        /// </summary>
        /// <param name="dm">Data Model IO</param>
        /// <param name="smoTables">SMO Collection of tables</param>
        public void LoadTables(DataModel dm, Microsoft.SqlServer.Management.Smo.TableCollection smoTables)
        {
            BrariVan.Deployment.Database.BOM.Schema schema;
            BrariVan.Deployment.Database.BOM.Index dbIndex;
            BrariVan.Deployment.Database.BOM.SortOrder sortOrder;
            List<ForeignKeyHolder> foreignKeyHolders = new List<ForeignKeyHolder>();
            int tableCt = 0;
            Stopwatch ls = Logging.Log.TraceIn();
            // Tables are not filtered by schema. GetOrAddSchema creates a BOM schema the first
            // time a schema name is seen.
            foreach (Microsoft.SqlServer.Management.Smo.Table sourceTable in smoTables)
            {
                tableCt++;
                // tableCt is incremented before the check, so tables 1 to 1000 are loaded and the
                // 1001st causes the break.
                if (tableCt > maxWalkCt)
                { Logging.Log.Info("**** Truncated List"); break; }

                Logging.Log.Info(String.Format("--Table={0}.{1}, TBS={2}", sourceTable.Schema, sourceTable.Name, sourceTable.FileGroup));
                schema = dm.GetOrAddSchema(sourceTable.Schema);
                BrariVan.Deployment.Database.BOM.Table dbTable = schema.AddTable(sourceTable.Name);
                // Storage is resolved by filegroup name through dm.Storages, so LoadFileGroups
                // must already have run for this database.
                dbTable.StorageOn = dm.Storages[sourceTable.FileGroup].Identification;
                //-----------------------------
                //Add each of the column
                //-----------------------------
                int columnct = 0;
                foreach (Microsoft.SqlServer.Management.Smo.Column sourceColumn in sourceTable.Columns)
                {
                    // Checked before incrementing, so at most 1000 columns per table are loaded.
                    // Columns past the cap are missing for the index and foreign key lookups by
                    // name below.
                    if (columnct >= maxWalkCt)
                    { Logging.Log.Info("**** Truncated List"); break; }
                    LoadColumn(dbTable, sourceColumn);
                    columnct++;
                }

                //------------------------
                //Permissions on table objects
                //------------------------
                ProcessObjectPermissions(dm.Roles, dbTable, sourceTable.EnumObjectPermissions());
                //-----------------------------
                //Indexes are items
                //-----------------------------
                foreach (Microsoft.SqlServer.Management.Smo.Index sourceIndex in sourceTable.Indexes)
                {
                    // Every index is recorded with IsGenerated set, its clustering, its uniqueness
                    // and its filegroup storage looked up the same way as the table's.
                    dbIndex = dbTable.AddIndex(sourceIndex.Name);
                    if (sourceIndex.IsClustered)
                    {
                        dbIndex.ClusterOption = ClusterOption.Clustered;
                    }
                    else
                    {
                        dbIndex.ClusterOption = ClusterOption.NonClustered;
                    }
                    dbIndex.IsUnique = sourceIndex.IsUnique;
                    dbIndex.IsGenerated = true;
                    dbIndex.StorageOn = dm.Storages[sourceIndex.FileGroup].Identification;
                    // Key columns get 1-based positions in SMO order. For an index on (A, B DESC),
                    // A gets 1 Ascending and B gets 2 Descending.
                    int idxct = 0;
                    foreach (Microsoft.SqlServer.Management.Smo.IndexedColumn sourceIndexColumn in sourceIndex.IndexedColumns)
                    {
                        idxct++;
                        sortOrder = BrariVan.Deployment.Database.BOM.SortOrder.Ascending;
                        if (sourceIndexColumn.Descending)
                        {
                            sortOrder = BrariVan.Deployment.Database.BOM.SortOrder.Descending;
                        }
                        // The column is found by name among the columns loaded above, so every
                        // indexed column must have been added by LoadColumn.
                        dbIndex.AddColumn(dbTable.Columns[sourceIndexColumn.Name].Identification as TableOwnedMetadataIdentification, sortOrder, idxct);
                    }
                    //-----------------
                    //-Add as a constraint as well
                    switch (sourceIndex.IndexKeyType)
                    {
                        // Primary key and unique key indexes are also registered as constraints on
                        // the table. Any other key type stays a plain index.
                        case IndexKeyType.DriPrimaryKey:
                            dbTable.AddPrimaryKey(dbIndex);
                            break;
                        case IndexKeyType.DriUniqueKey:
                            dbTable.AddUniqueConstraint(dbIndex);
                            break;

                    }
                }
                //-----------------------------
                //-Foreign keys are resolved once all tables are loaded
                //-----------------------------
                if (sourceTable.ForeignKeys.Count > 0)
                {
                    // Foreign keys are only kept here, because the referenced table may not have
                    // been loaded yet. They are resolved after the table loop ends.
                    foreignKeyHolders.Add(new ForeignKeyHolder(schema, dbTable, sourceTable.ForeignKeys));
                }

                int triggerCt = 0;
                foreach (Microsoft.SqlServer.Management.Smo.Trigger sourceTrigger in sourceTable.Triggers)
                {
                    //---
                    //---Filter for how we wish to process this trigger
                    //---
                    string trigOwner = ((Microsoft.SqlServer.Management.Smo.Table)sourceTrigger.Parent).Schema;
                    // The trigger's schema comes from its parent table, and only dbo or
                    // environment schemas are kept. Only kept triggers count toward the per-table
                    // cap.
                    if ((trigOwner == "dbo") | _schemaEnvironmentRegularExpression.IsMatch(trigOwner))
                    {
                        triggerCt++;
                        if (triggerCt > maxWalkCt)
                        { Logging.Log.Info("**** Truncated List"); break; }
                        StringBuilder script = new StringBuilder();
                        // Each line returned by Script is appended with a line break. When
                        // _punchCode is false, the trigger is added with an empty body.
                        if (_punchCode)
                        {
                            foreach (string t in sourceTrigger.Script(smoScriptingOptions))
                            {
                                script.AppendLine(t);
                            }
                        }

                        dbTable.AddTrigger(sourceTrigger.Name, script.ToString());
                    }
                }
            }
            // The trace span closes here, so the time spent resolving foreign keys below is not
            // part of it.
            Logging.Log.TraceOut(ls);
            //---------------------------------------
            //Adjust the schema for foreign keys
            //---------------------------------------
            foreach (ForeignKeyHolder sourceForeignKeyHolder in foreignKeyHolders)
            {
                // Runs only after every table has been added, so references to tables later in the
                // SMO order can be resolved.
                foreach (Microsoft.SqlServer.Management.Smo.ForeignKey sourceForeignKey in sourceForeignKeyHolder.SmoForeignKeys)
                {
                    try
                    {
                        Logging.Log.Debug("Processing Foreign key holder Name {0} References {1}.{2}.{3} FK ParentName={4}", sourceForeignKey.Name, sourceForeignKey.ReferencedTableSchema, sourceForeignKey.ReferencedTable, sourceForeignKey.ReferencedKey, sourceForeignKey.Parent.Name);
                        // The referenced table is looked up in its own schema, ReferencedTableSchema,
                        // which may differ from the referencing table's. A reference to a table
                        // that was not loaded, including one cut off by the table cap, fails here.
                        BrariVan.Deployment.Database.BOM.Table dbTable = dm.Schemas[sourceForeignKey.ReferencedTableSchema].Tables[sourceForeignKey.ReferencedTable];
                        // The foreign key is added to the referencing table and points at the
                        // referenced table and its referenced key name. It is marked enabled as in
                        // SMO and as generated.
                        BrariVan.Deployment.Database.BOM.ForeignKeyConstraint fk = sourceForeignKeyHolder.Table.AddForeignKey(dbTable, sourceForeignKey.ReferencedKey, sourceForeignKey.Name);
                        fk.IsEnabled = sourceForeignKey.IsEnabled;
                        fk.IsGenerated = true;
                        // Foreign key columns get 1-based positions. The post-increment gives the
                        // first column 1, the second 2, and so on.
                        int dbIdxCt = 1;
                        foreach (Microsoft.SqlServer.Management.Smo.ForeignKeyColumn sourceForeignKeyItem in sourceForeignKey.Columns)
                        {
                            // Referencing columns are looked up by name on the owning table, so
                            // they must be among that table's loaded columns.
                            fk.AddColumn(sourceForeignKeyHolder.Table.Columns[sourceForeignKeyItem.Name].Identification as TableOwnedMetadataIdentification, dbIdxCt++);
                        }
                    }
                    catch (KeyNotFoundException KNFE)
                    {
                        // A missing schema, table or column name ends up here. The parent table
                        // name is logged before the exception is wrapped.
                        Logging.Log.Error(KNFE, "Bad key of {0}", sourceForeignKey.Parent.Name);
                        throw new DeploymentException(KNFE);
                    }
                    catch (Exception E)
                    {
                        // Other failures are wrapped without logging here. CreateDataModel logs
                        // them when it wraps them again.
                        throw new DeploymentException(E);
                    }
                }
            }
        }
        /// <summary>
        /// Process the Stored Procedures for information
        /// </summary>
        /// <param name="dm">Data Model IO</param>
        /// <param name="smoProcedures">SMO Collection of StoredProcedures</param>
        private void LoadStoredProcs(DataModel dm, StoredProcedureCollection smoProcedures)
        {
            int procu = 0;
            Stopwatch ls = Logging.Log.TraceIn();
            foreach (Microsoft.SqlServer.Management.Smo.StoredProcedure sourceProc in smoProcedures)
            {
                //---
                //Filter proc's
                //--
                if ((sourceProc.Schema == "dbo" && !sourceProc.IsSystemObject) | _schemaEnvironmentRegularExpression.IsMatch(sourceProc.Schema))
                {
                    // A procedure is kept when it is a non-system object in dbo or its schema
                    // matches the environment pattern. Only kept procedures count, so at most 1000
                    // are loaded.
                    procu++;
                    if (procu > maxWalkCt)
                    { Logging.Log.Info("**** Truncated List"); break; }
                    // The script is built before the schema is touched, so a scripting failure
                    // leaves no procedure entry for this object.
                    StringBuilder script = new StringBuilder();
                    if (_punchCode)
                    {
                        foreach (string i in sourceProc.Script(smoScriptingOptions))
                        {
                            script.AppendLine(i);
                        }
                    }
                    // Procedures may create schemas that no table used. Their grants are then
                    // recorded against the roles already loaded.
                    BrariVan.Deployment.Database.BOM.Schema schema = dm.GetOrAddSchema(sourceProc.Schema);
                    BrariVan.Deployment.Database.BOM.Procedure dbProc = schema.AddProcedure(sourceProc.Name, script.ToString());
                    ProcessObjectPermissions(dm.Roles, dbProc, sourceProc.EnumObjectPermissions());
                }
            }
            Logging.Log.TraceOut(ls);

        }
#endregion
        /// <summary>
        /// Loads views filtered like functions, with the script, schema and permissions of each
        /// view handled inside one try block, so any failure is logged as a view scripting problem
        /// and wrapped.
        /// </summary>
        private void LoadViews(DataModel dm, Microsoft.SqlServer.Management.Smo.ViewCollection smoViews)
        {
            Stopwatch ls = Logging.Log.TraceIn();
            int procu = 0;
            BrariVan.Deployment.Database.BOM.View dbView;
            BrariVan.Deployment.Database.BOM.Schema schema;
            StringBuilder script;

            foreach (Microsoft.SqlServer.Management.Smo.View sourceView in smoViews)
            {
                //---Filter on the owners
                if ((sourceView.Schema == "dbo") | _schemaEnvironmentRegularExpression.IsMatch(sourceView.Schema))
                {
                    // The post-increment compares the old count. The 1000th kept view sees 999, is
                    // processed, and leaves procu at 1000.
                    if (procu++ <= maxWalkCt)
                    {
                        Logging.Log.Info("Starting View {0}.{1}", sourceView.Schema, sourceView.Name);
                        script = new StringBuilder();
                        try
                        {
                            if (_punchCode)
                            {
                                foreach (string i in sourceView.Script(smoScriptingOptions))
                                {
                                    script.AppendLine(i);
                                }
                            }
                            schema = dm.GetOrAddSchema(sourceView.Schema);
                            dbView = schema.AddView(sourceView.Name, script.ToString());
                            ProcessObjectPermissions(dm.Roles, dbView, sourceView.EnumObjectPermissions());
                        }
                        catch (Exception E)
                        {   //Capture the failure for diagnostics
                            Logging.Log.Error(E, "Problem during view scripting");
                            throw new DeploymentException(E);
                        }
                    }
                }
                // Checked after every view, kept or not. Once procu reaches 1000 the loop stops,
                // so at most 1000 views are loaded.
                if (procu >= maxWalkCt)
                {
                    Logging.Log.Info("**** Truncated List at {0}", maxWalkCt);
                    break;
                }
            }
            Logging.Log.TraceOut(ls);
        }
        /// <summary>
        /// Load's all the functions from the source database to the target dataModel
        /// </summary>
        /// <param name="dm">Target Model</param>
        /// <param name="smoFunctions">Items found in the database</param>
        private void LoadFunctions(DataModel dm, UserDefinedFunctionCollection smoFunctions)
        {
            // Functions use the same counting as views: the check before processing compares the
            // count before the increment, and the check after it stops the loop once 1000 kept
            // functions have been loaded.
            int procu = 0;
            Stopwatch ls = Logging.Log.TraceIn();
            foreach (Microsoft.SqlServer.Management.Smo.UserDefinedFunction sourceFunction in smoFunctions)
            {

                if ((sourceFunction.Schema == "dbo") | _schemaEnvironmentRegularExpression.IsMatch(sourceFunction.Schema))
                {
                    // Unlike procedures, dbo functions are not checked for IsSystemObject.
                    if (procu++ <=maxWalkCt)
                    {
                        StringBuilder script = new StringBuilder();
                        if (_punchCode)
                        {
                            foreach (string i in sourceFunction.Script(smoScriptingOptions))
                            {
                                script.AppendLine(i);
                            }
                        }

                        BrariVan.Deployment.Database.BOM.Schema schema = dm.GetOrAddSchema(sourceFunction.Schema);
                        BrariVan.Deployment.Database.BOM.Function dbFun = schema.AddFunction(sourceFunction.Name, script.ToString());
                        ProcessObjectPermissions(dm.Roles, dbFun, sourceFunction.EnumObjectPermissions());
                    }
                }
                // Reached for filtered-out functions too, but procu only changes when a function
                // is kept.
                if (procu >= maxWalkCt)
                {
                    Logging.Log.Info("**** Truncated List at {0}", maxWalkCt);
                    break;
                }
            }
            Logging.Log.TraceOut(ls);
        }


        /// <summary>
        /// Translates SMO object permission entries into BOM grants on the given item. It is called
        /// for tables, procedures, views and functions after the item has been added to its schema.
        /// </summary>
        public void ProcessObjectPermissions(RoleCollection roles, MetadataItem mi, Microsoft.SqlServer.Management.Smo.ObjectPermissionInfo[] s)
        {
            //Only granted permissions are recorded; revoked and denied states are not represented

            foreach (Microsoft.SqlServer.Management.Smo.ObjectPermissionInfo p in s)
            {
                try
                {
                    // Grantees that are not loaded roles, such as users, are skipped without
                    // error.
                    if (roles.Contains(p.Grantee))
                    {
                        BrariVan.Deployment.Database.BOM.Role role = roles[p.Grantee];
                        // GrantWithGrant is recorded the same as Grant, so the grant option itself
                        // is not kept.
                        if (p.PermissionState == Microsoft.SqlServer.Management.Smo.PermissionState.Grant ||
                            p.PermissionState == Microsoft.SqlServer.Management.Smo.PermissionState.GrantWithGrant)
                        {
                            // Each permission flag is checked on its own, so one entry with both
                            // Select and Insert adds two grants to the item.
                            if (p.PermissionType.Delete)
                            {
                                mi.AddGrant(role, BrariVan.Deployment.Database.BOM.PermissionType.ObjectDelete);
                            }
                            if (p.PermissionType.Insert)
                            {
                                mi.AddGrant(role, BrariVan.Deployment.Database.BOM.PermissionType.ObjectInsert);
                            }
                            if (p.PermissionType.Update)
                            {
                                mi.AddGrant(role, BrariVan.Deployment.Database.BOM.PermissionType.ObjectUpdate);
                            }
                            if (p.PermissionType.Select)
                            {
                                mi.AddGrant(role, BrariVan.Deployment.Database.BOM.PermissionType.ObjectSelect);
                            }
                            if (p.PermissionType.Execute)
                            {
                                mi.AddGrant(role, BrariVan.Deployment.Database.BOM.PermissionType.ObjectExecute);
                            }
                        }

                   
                    }
                }
                catch (KeyNotFoundException KNFE)
                {
                    // A failed lookup is logged with the object name and then wrapped, which stops
                    // the whole load.
                    Logging.Log.Error(KNFE, "Key not found in Permissions for {0}", p.ObjectName);
                    throw new DeploymentException(KNFE);
                }
                catch (Exception E)
                {
                    // Logs the grantee, schema, object, permission type, state and BOM item type
                    // of the entry that failed before wrapping the exception.
                    Logging.Log.Error("----*{5} Perms:{0}- {4} {3} on object {1}.{2} to {0} ", p.Grantee, p.ObjectSchema, p.ObjectName, p.PermissionType, p.PermissionState, mi.GetType());
                    throw new DeploymentException(E);
                }
            }
        }

        /// <summary>
        /// Load Column information to dModel
        /// </summary>
        /// <param name="c"></param>
        public void LoadColumn(BrariVan.Deployment.Database.BOM.Table table, Microsoft.SqlServer.Management.Smo.Column c)
        {
            // Converts one SMO column into a BOM column with a type name, an optional length, an
            // optional scale value and a NULL or NOT NULL string. Any default constraint is
            // attached afterwards.
            short? CastLength;
            short? CastPrecision;
            string nullable;

            // Types outside the no-length list keep SMO's MaximumLength, narrowed to a short.
            // Convert.ToInt16 throws OverflowException above 32767, and a value of -1 is kept as
            // -1.
            if (DatatypeHasLength(c.DataType.Name))
            {
                CastLength = Convert.ToInt16(c.DataType.MaximumLength);
            }
            else
            {
                CastLength = null;
                if ((c.DataType.Name == "numeric") && (c.DataType.NumericScale == 0) && (c.DataType.NumericPrecision == 0))
                {
                    CastLength = 38;
                }
            }

            // CastPrecision carries NumericScale, and only when a length was set and the scale is
            // nonzero. A type with a length and scale 2 gets CastPrecision 2, while int gets null
            // for both values.
            if ((CastLength == null) || (c.DataType.NumericScale == 0))
            {
                CastPrecision = null;
            }
            else
            {
                CastPrecision = (short)c.DataType.NumericScale;

            }
            // The nullability is passed to AddColumn as SQL text rather than as a bool.
            nullable = "NOT NULL";
            if (c.Nullable)
            {
                nullable = "NULL";
            }
            // Columns are added in SMO order, which is also the order the index and foreign key
            // loops look them up by name.
            BrariVan.Deployment.Database.BOM.Column column = table.AddColumn(c.Name, c.DataType.Name, CastLength, CastPrecision, nullable);
            // A default constraint is recorded with its value and name. A default object bound to
            // the column (c.Default) has no default constraint and is not recorded.
            if (c.DefaultConstraint != null)
            {
                column.AddDefaultConstraint(c.DefaultConstraint.Text, c.DefaultConstraint.Name);
            }
        }
#region Not a Load routine
        /// <summary>
        /// Appends a one-line text description of a column to the given builder. It uses the same
        /// length rules as LoadColumn but builds no model objects.
        /// </summary>
        public void formatColumn(StringBuilder log, Microsoft.SqlServer.Management.Smo.Column c)
        {

            short? CastLength;

            if (DatatypeHasLength(c.DataType.Name))
            {
                CastLength = Convert.ToInt16(c.DataType.MaximumLength);
            }
            else
            {
                CastLength = null;
                if ((c.DataType.Name == "numeric") && (c.DataType.NumericScale == 0) && (c.DataType.NumericPrecision == 0))
                {
                    CastLength = 38;
                }
            }

            // Without a length, the line holds only the name and type, for example "----Id int ".
            // String.Format ignores arguments that have no placeholder.
            if (CastLength == null)
            {
                log.Append(String.Format("----{0} {1} ", c.Name, c.DataType.Name, CastLength, c.DataType.NumericScale));
            }
            else
            {
                if (c.DataType.NumericScale == 0)
                {
                    // With a length of 50 and scale 0, the line reads "----Name nvarchar (50) ".
                    // When the scale is nonzero, the scale and the column's Default text are also
                    // written.
                    log.Append(String.Format("----{0} {1} ({2}) ", c.Name, c.DataType.Name, CastLength, c.DataType.NumericScale, c.Default.ToString()));
                }
                else
                {
                    log.Append(String.Format("----{0} {1} ({2},{3}) d<{4}>", c.Name, c.DataType.Name, CastLength, c.DataType.NumericScale, c.Default.ToString()));
                }
            }

            // A column without a default constraint ends the line. Otherwise the constraint name
            // and value are appended.
            if (c.DefaultConstraint == null)
            {
                log.AppendLine();
            }
            else
            {
                log.AppendLine(String.Format(" Default Name {0} Value <{1}>", c.DefaultConstraint.Name, c.DefaultConstraint.Text));
            }
            return;
        }


#endregion

        /// <summary>
        /// Property names passed to SetDefaultInitFields. The code and index lists name the
        /// properties the Load methods read, so SMO fetches them with the collection.
        /// </summary>
        private static string[] _smoParmsTable = new string[] { "FileGroup", "IsSystemObject" };
        private static string[] _smoParmsColumn = new string[] { "Name", "DataType", "SystemType", "Length", "NumericPrecision", "NumericScale", "Default", "Nullable" };
        private static string[] _smoParmsCode = new string[] { "Name", "Schema", "Text" };
        private static string[] _smoParmsIndex = new string[] { "Name", "IsUnique", "FileGroup", "IndexKeyType", "IsClustered" };

        /// <summary>
        /// Holds the foreign keys of a table until all tables are loaded
        /// </summary>
        internal class ForeignKeyHolder
        {
            private BrariVan.Deployment.Database.BOM.Schema _schema;
            private BrariVan.Deployment.Database.BOM.Table _table;
            private Microsoft.SqlServer.Management.Smo.ForeignKeyCollection _smoForeignKeys;

            public BrariVan.Deployment.Database.BOM.Schema Schema
            {
                get { return _schema; }
                set { _schema = value; }
            }

            public BrariVan.Deployment.Database.BOM.Table Table
            {
                get { return _table; }
                set { _table = value; }
            }

            public Microsoft.SqlServer.Management.Smo.ForeignKeyCollection SmoForeignKeys
            {
                get { return _smoForeignKeys; }
                set { _smoForeignKeys = value; }
            }

            /// <summary>
            /// Pairs a loaded BOM table with its SMO foreign key collection so that LoadTables can
            /// add the constraints once all tables exist.
            /// </summary>
            public ForeignKeyHolder(BrariVan.Deployment.Database.BOM.Schema schema, BrariVan.Deployment.Database.BOM.Table table, Microsoft.SqlServer.Management.Smo.ForeignKeyCollection smoForeignKeys)
            {
                _schema = schema;
                _table = table;
                _smoForeignKeys = smoForeignKeys;
            }
        }
    }}
