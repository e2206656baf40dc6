using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SQLite;
using System.Reflection;

namespace Honeywell.EVVOTRO.Tools.DataAccess
{
    public class DataPersistence : IDisposable
    {
        /// <summary>
        /// mDataModels drives CreateTable in Initialize; mDataAccess is the set PerformOperation
        /// checks before creating an access object.
        /// </summary>
        HashSet<Type> mDataModels;
        HashSet<Type> mDataAccess;
        SQLiteConnection mDBConnection;
        /// <summary>
        /// Set only at the end of a successful Initialize; PerformOperation refuses to run until
        /// then.
        /// </summary>
        bool mIsInitialized;
        public string PersistencePath { get; set; }
        public string MasterInsertQuery { get; set; }
        /// <summary>
        /// Both shared-instance properties lock on this one object, so their first creations are
        /// serialized against each other.
        /// </summary>
        private static readonly object synclock = new object();

        private static DataPersistence _Hydrainstance;

        private static DataPersistence _Plutoinstance;

        Dictionary<Type, Type> ModelAccessDictionary = new Dictionary<Type, Type>();

        public static DataPersistence HydraPersistenceInstance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once an instance exists,
                // and the inner test stops two threads that both saw null from each creating one.
                if (_Hydrainstance == null)
                {
                    lock (synclock)
                    {
                        if (_Hydrainstance == null)
                        {
                            _Hydrainstance = new DataPersistence();
                        }
                    }
                }
                return _Hydrainstance;
            }
        }

        public static DataPersistence PersistenceInstance
        {
            get
            {
                if (_Plutoinstance == null)
                {
                    lock (synclock)
                    {
                        if (_Plutoinstance == null)
                        {
                            _Plutoinstance = new DataPersistence();
                        }
                    }
                }
                return _Plutoinstance;
            }
        }

        public DataPersistence()
        {
            mDataModels = new HashSet<Type>();
            mDataAccess = new HashSet<Type>();
        }

        public void AddDataModel(Type dataModel)
        {
            mDataModels.Add(dataModel);
        }

        public void AddDataAccess(Type dataAccess)
        {
            mDataAccess.Add(dataAccess);
        }

        public void RegisterModelAccess(Type TdataModel, Type TdataAccess)
        {
            AddDataModel(TdataModel);
            AddDataAccess(TdataAccess);
            // Dictionary.Add throws on a model type registered twice, while the two HashSet adds
            // ignore duplicates.
            ModelAccessDictionary.Add(TdataModel, TdataAccess);
        }
        public void Initialize(int version,Dictionary<int, string> upgradeScripts, bool checkforpluto = false)
        {
            if (PersistencePath == null)
            {
                throw new Exception("No Database name provided! Please provide PersistenceName before Initialize()");
            }
            if (mDataModels.Count <= 0)
            {
                throw new Exception("No DataModels to operate on! Please check and add IDataModel before Initialize()");
            }
            if (mDataAccess.Count <= 0)
            {
                throw new Exception("No DataAccess to operate on! Please check and add IDataAccess before Initialize()");
            }
            mDBConnection = new SQLiteConnection(PersistencePath);

            if (mDBConnection == null)
            {
                throw new Exception("No Database connection established.Please verify the path");
            }
            // Example: stored user_version 2, version 4 and upgradeScripts keys 1, 3 and 4 give
            // CreateTable for each model, then scripts 3 and 4 in that order, then user_version 4;
            // a stored 5 skips the whole block.
            int schemaVersion = GetDBVersion();
            if (schemaVersion <= version)
            {
                foreach (var dataModel in mDataModels)
                {
                    // Runs also when the stored version equals version, since the test above uses
                    // <=.
                    mDBConnection.CreateTable(dataModel);
                }

                if(checkforpluto)
                {
                    //Master Script files contains all pluto master tables and table data here
                    Assembly assm = typeof(DataPersistence).GetTypeInfo().Assembly;
                    var masterSqlscriptFiles = assm.GetManifestResourceNames().Where(arg => arg.Equals("Honeywell.EVVOTRO.Tools.DataAccess.FileUtils.MasterTables.sql", StringComparison.CurrentCulture));
                    if (masterSqlscriptFiles.Count() > 0)
                    {
                        string masterscript = string.Empty;

                        foreach (var file in masterSqlscriptFiles)
                        {
                            using (StreamReader reader = new StreamReader(assm.GetManifestResourceStream(file)))
                            {
                                masterscript = reader.ReadToEnd();
                            }
                        }
                        // Statements in this script are separated by '|' rather than ';', so a
                        // statement may hold semicolons; line breaks become spaces first, and all
                        // statements run inside one transaction.
                        List<string> Masterqueries = masterscript.Replace("\r\n", " ").Split('|').ToList();
                        mDBConnection.BeginTransaction();
                        Masterqueries.ForEach(query => mDBConnection.Execute(query));
                        mDBConnection.Commit();
                    }

                    //Trigger Script files contains triggers for plutoo tables
                    var triggerSqlscriptFiles = assm.GetManifestResourceNames().Where(arg => arg.Equals("Honeywell.EVVOTRO.Tools.DataAccess.FileUtils.pluto_trigger.sql", StringComparison.CurrentCulture));
                    if (triggerSqlscriptFiles.Count() > 0)
                    {
                        string triggerscript = string.Empty;
                        foreach (var file in triggerSqlscriptFiles)
                        {
                            using (StreamReader reader = new StreamReader(assm.GetManifestResourceStream(file)))
                            {
                                triggerscript = reader.ReadToEnd();
                            }
                        }
                        List<string> Triggerqueries = triggerscript.Replace("\r\n", " ").Split('|').ToList();
                        mDBConnection.BeginTransaction();
                        Triggerqueries.ForEach(query => mDBConnection.Execute(query));
                        mDBConnection.Commit();
                    }
                }

                //Database "upgrade" used here
                //Upgrade scripts contains scripts based on different versions
                foreach (var upgrade in upgradeScripts.Where(arg=>arg.Key > schemaVersion).OrderBy(arg=>arg.Key))
                {
                    IEnumerable<string> splittedQueries = SplitQueries(upgrade.Value);
                    foreach (var splittedquery in splittedQueries)
                    {
                        mDBConnection.Execute(splittedquery);
                    }
                }
                // Written even when no script ran, so the next start compares against this
                // version.
                mDBConnection.Execute($"PRAGMA user_version = {version}");
            }

            // Seeding runs whether or not the schema block ran, but only when checkforpluto is
            // false, a query is set and MasterDeviceTypes is empty, so a seeded table is not
            // filled twice.
            if (!checkforpluto && MasterInsertQuery != null && mDBConnection.ExecuteScalar<int>("Select Count(*) from MasterDeviceTypes") == 0)
            {
                mDBConnection.Execute(MasterInsertQuery);
            }
            mIsInitialized = true;
        }

        /// <summary>
        /// Here tables are created only when the stored version is strictly below version, and no
        /// upgrade or seed scripts run.
        /// </summary>
        public void Initialize(int version)
        {
            if (PersistencePath == null)
            {
                throw new Exception("No Database name provided! Please provide PersistenceName before Initialize()");
            }
            if (mDataModels.Count <= 0)
            {
                throw new Exception("No DataModels to operate on! Please check and add IDataModel before Initialize()");
            }
            if (mDataAccess.Count <= 0)
            {
                throw new Exception("No DataAccess to operate on! Please check and add IDataAccess before Initialize()");
            }
            mDBConnection = new SQLiteConnection(PersistencePath);

            if (GetDBVersion() < version)
            {
                foreach (var dataModel in mDataModels)
                {
                    mDBConnection.CreateTable(dataModel);
                }
                mDBConnection.BeginTransaction();
                mDBConnection.Commit();
                mDBConnection.Execute($"PRAGMA user_version = {version}");
            }

            mIsInitialized = true;
        }

        public object PerformOperation<T>(Type dataAccess, string method, params object[] Data)
        {
            if (!mIsInitialized)
            {
                throw new Exception("Please call Initialize() before this operation!");
            }

            if (!mDataAccess.Contains(dataAccess))
            {
                throw new Exception("This " + dataAccess + " is not registered!");
            }

            // A new instance per call, so the type needs a public parameterless constructor and
            // must derive from BaseDataAccess.
            BaseDataAccess dataAccessObject = Activator.CreateInstance(dataAccess) as BaseDataAccess;
            // The lookup signature is the connection's type followed by each argument's runtime
            // type, e.g. PerformOperation(typeof(X), "Get", 5) seeks Get(SQLiteConnection, Int32);
            // a null argument throws because GetType is called on it.
            Type[] types = new Type[Data.Length + 1];
            int index = 0;
            //Add connection object in first index
            types[index++] = mDBConnection.GetType();
            foreach (var arg in Data)
            {
                types[index++] = arg.GetType();
            }

            MethodInfo methodInfo = dataAccess.GetRuntimeMethod(method, types);

            if (methodInfo == null)
            {
                throw new Exception("No such method");
            }

            index = 0;
            object[] parameters = new object[Data.Length + 1];
            parameters[index++] = mDBConnection;
            foreach (var arg in Data)
            {
                parameters[index++] = arg;
            }
            // The connection is always passed first, matching the first parameter of the
            // BaseDataAccess methods; the method's return value comes back as object.
            return methodInfo.Invoke(dataAccessObject, parameters);
        }

        /// <summary>
        /// The same operation for callers that name no model type; T is not used by the lookup.
        /// </summary>
        public object PerformOperation(Type dataAccess, string method, params object[] Data)
        {
            return PerformOperation<object>(dataAccess, method, Data);
        }

        /// <summary>
        /// Compares counts only: a table of 3 rows and a list of 5 is emptied and refilled with the
        /// 5, equal counts leave differing contents alone, and a null list does nothing. Needs the
        /// connection Initialize opens.
        /// </summary>
        public void LoadMasterdata<T>(IEnumerable<T> masterData) where T : new()
        {
            var recordCount = mDBConnection.Table<T>().Count();

            if ((masterData != null) && (recordCount != masterData.Count()))
            {
                mDBConnection.DeleteAll<T>();
                mDBConnection.InsertAll(masterData);
            }
        }

        public void ReleaseConnection()
        {
            if (mDBConnection != null)
            {
                mDBConnection.Close();
            }
        }

        public int GetDBVersion()
        {
            if (mDBConnection == null)
            {
                throw new Exception("Database connection has not been initialized yet");
            }
            return mDBConnection.ExecuteScalar<int>("PRAGMA user_version");
        }

        /// <summary>
        /// These act on the shared connection, so a transaction begun here also covers
        /// PerformOperation calls made before the commit or rollback.
        /// </summary>
        public void BeginTransaction()
        {
            mDBConnection.BeginTransaction();
        }

        public void CommitTransaction()
        {
            mDBConnection.Commit();
        }

        public void RollbackTransaction()
        {
            mDBConnection.Rollback();
        }

        /// <summary>
        /// Splits on semicolons outside single- and double-quoted text, trimming each piece and
        /// dropping empty ones. Example: "INSERT INTO t VALUES('a;b'); SELECT 1" gives "INSERT INTO
        /// t VALUES('a;b')" and "SELECT 1".
        /// </summary>
        private List<String> SplitQueries(string code)
        {
            var statements = new List<string>();

            bool inQuotes = false;
            bool inDouble = false;
            int statementStart = 0;
            for (int i = 0; i < code.Length; i++)
            {
                if (code[i] == ';' && !inDouble && !inQuotes)
                {
                    // we found the end of a statement!
                    // note, we don't actually include the ";" in the
                    //  string that we store in the list. you can add that manually if you need.
                    string statement = code.Substring(statementStart, i - statementStart).Trim();

                    if (!string.IsNullOrEmpty(statement))
                    {
                        statements.Add(statement); // remember to trim whitespace!
                    }
                    statementStart = i + 1; // set the new statement start to just after this semicolon.
                }

                // if we find a delimiter (SQLite understands several) then toggle whether we are inside a string or not
                if (code[i] == '\"' && !inQuotes)
                {
                    inDouble = !inDouble;
                }

                if (code[i] == '\'' && !inDouble)
                {
                    inQuotes = !inQuotes;
                }
            }

            // Get any "tail" code.
            if (statementStart < code.Length - 1)
            {
                string statement = code.Substring(statementStart, code.Length - statementStart).Trim();
                if (!string.IsNullOrEmpty(statement))
                {
                    statements.Add(statement);
                }
            }

            return statements;
        }

        public void Dispose()
        {
            mDBConnection.Dispose();
        }

    }
}
