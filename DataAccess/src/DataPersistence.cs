/*
 * Keeps one shared SQLite connection for the app's data layer and routes named operations to
 * registered BaseDataAccess subclasses by reflection. Callers set PersistencePath and
 * MasterInsertQuery, register model and access types, then call Initialize, which opens the
 * connection, creates tables and runs upgrade scripts whenever the stored user_version is below
 * the requested version. Only after that does PerformOperation work. It builds a fresh access
 * object for each call and passes the shared connection as the first argument. Transaction and
 * version helpers all act on that same connection.
 */
using System.Reflection;
using System.Collections.Generic;
using System;
using SQLite;
using SQLitePCL;
using System.Linq;

namespace DataAccess
{
    public class DataPersistence
    {
        /// <summary>
        /// Lock used only for the second check in PersistenceInstance, so concurrent first calls
        /// create a single instance.
        /// </summary>
        private static object synclock = new object();

        private static DataPersistence _instance;

        public string PersistencePath { get; set; }

        public string MasterInsertQuery { get; set; }

        /// <summary>
        /// Model types whose tables Initialize creates; a HashSet ignores repeated registration of
        /// the same type.
        /// </summary>
        private HashSet<Type> mDataModels;

        /// <summary>
        /// Access types that PerformOperation accepts; any type not added here is rejected before
        /// reflection runs.
        /// </summary>
        private HashSet<Type> mDataAccess;


        public static DataPersistence PersistenceInstance
        {
            get
            {
                if(_instance == null)
                {
                    lock(synclock)
                    {
                        if(_instance == null)
                        {
                            _instance = new DataPersistence();
                        }
                    }
                }
                return _instance;
            }
        }

        private SQLiteConnection mDBConnection;

        private bool mIsInitialized = false;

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

        /// <summary>
        /// Registration must happen first, because Initialize throws when PersistencePath is null
        /// or either set is empty.
        /// </summary>
        public void Initialize(int version, Dictionary<int, string> upgradeScripts)
        {
            if(PersistencePath == null)
            {
                throw new Exception("No Database name provided! Please provide PersistenceName before Initialize()");
            }

            if(mDataModels.Count <= 0)
            {
                throw new Exception("No DataModels to operate on! Please check and add IDataModel before Initialize()");
            }

            if (mDataAccess.Count <= 0)
            {
                throw new Exception("No DataAccess to operate on! Please check and add IDataAccess before Initialize()");
            }

            mDBConnection = new SQLiteConnection(PersistencePath, true);
            SQLitePCL.Batteries_V2.Init(); 
            mDBConnection.Query<int>("PRAGMA Key="+"YOUR_DATABASE_KEY");

            // A database with no user_version set reads as 0, so a first run with version 1 or
            // above takes the upgrade path.
            int schemaVersion = GetDBVersion();
            if (schemaVersion < version)
            {
                foreach (Type dataModel in mDataModels)
                {
                    mDBConnection.CreateTable(dataModel);
                }

                // Only scripts newer than the stored version run, in ascending key order. For
                // example, with stored version 1, requested version 3 and keys 1, 2 and 3, scripts
                // 2 and 3 run.
                var scripts = upgradeScripts.Where(arg => arg.Key > schemaVersion).OrderBy(arg => arg.Key);
                foreach (var script in scripts)
                {
                    var queries = SplitQueries(script.Value);
                    foreach (var query in queries)
                    {
                        mDBConnection.Execute(query);
                    }
                }
                // Stamping the version last means later starts with the same version skip table
                // creation and all scripts.
                mDBConnection.Execute(string.Format("PRAGMA user_version = {0}", version));
            }

			// Seed data is inserted only when the MasterDeviceTypes table has no rows, so it runs
			// at most once per empty table.
			if(mDBConnection.ExecuteScalar<int>("Select Count(*) from MasterDeviceTypes") == 0)
			{
                mDBConnection.Execute(MasterInsertQuery);
			}

            mIsInitialized = true;   
        }

        /// <summary>
        /// The method name is one of the BaseDataAccess constants, and Data holds the remaining
        /// arguments in order. The connection itself must not be passed.
        /// </summary>
        public object PerformOperation<T>(Type dataAccess, string method, params object[] Data)
        {
            if (!mIsInitialized)
            {
                throw new Exception("Please call Initialize() before this operation!");
            }

            if (!mDataAccess.Contains(dataAccess))
            {
                throw new Exception("This "+ dataAccess +" is not registered!");
            }

            // A new access object is created for each call, so subclasses keep no state between
            // operations.
            BaseDataAccess requestedDataAccessObject = Activator.CreateInstance(dataAccess) as BaseDataAccess;

            Type[] ParameterTypes = new Type[Data.Length + 1];
            int i = 0;
            ParameterTypes[i++] = mDBConnection.GetType();
            foreach (object obj in Data)
            {
                // The lookup signature uses each argument's runtime type, so every element of Data
                // must be non-null.
                ParameterTypes[i++] = obj.GetType();
            }
            // The method is found by name plus the exact list of parameter types, with the
            // connection type placed first.
            MethodInfo RequestedMethod = dataAccess.GetRuntimeMethod(method, ParameterTypes);

            if (RequestedMethod == null)
            {
                throw new Exception("No such method");
            }

            i = 0;
            object[] RequestedObjects = new object[Data.Length + 1];
            RequestedObjects[i++] = mDBConnection;
            foreach (object obj in Data)
            {
                RequestedObjects[i++] = obj;
            }

            // The result is returned boxed, for example an int row count for Save or a List of
            // models for GetAll, and the caller must cast it.
            return RequestedMethod.Invoke(requestedDataAccessObject, RequestedObjects);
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
                throw new Exception("Database connection has not been initialized yet");
            return mDBConnection.ExecuteScalar<int>("PRAGMA user_version");
        }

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
        /// Splits a script on semicolons that lie outside quotes, so each statement can be passed
        /// to Execute on its own.
        /// </summary>
        private List<string> SplitQueries(string code)
        {
            List<string> queries = new List<string>();

            // Despite their names, is_char tracks double quotes and is_string tracks single
            // quotes, and each is toggled only while the other is off.
            bool is_char = false;
            bool is_string = false;
            int start_ind = 0;

            for (int ind = 0; ind < code.Length; ind++)
            {
                if (code[ind] == ';')
                {
                    if (is_string == false && is_char == false)
                    {
                        // SQL query seperated by ';', so log the previous query once this is found                
                        string query = code.Substring(start_ind, ind - start_ind + 1).Trim();

                        if (!String.IsNullOrEmpty(query))
                        {
                            // if it is the keyword END alone, then it is not a single query, a trigger or function maybe, so add the part with the previous query else add as another query
                            if (queries.Count > 0 && System.Text.RegularExpressions.Regex.IsMatch(query, @"^END\s*;$", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                            {
                                string lastquery = queries.Last();
                                queries.RemoveAt(queries.Count() - 1);
                                lastquery = lastquery + " " + query;
                                queries.Add(lastquery);
                            }
                            else
                            {
                                queries.Add(query);
                            }
                        }
                        start_ind = ind + 1;
                    }
                }

                if (code[ind] == '"' && !is_string)
                {
                    is_char = !is_char;
                }

                if (code[ind] == '\'' && !is_char)
                {
                    is_string = !is_string;
                }
            }

            // Text after the last semicolon is kept as a final statement. A remainder of exactly
            // one character is not added.
            if (start_ind < code.Length - 1)
            {
                // log the remaining queries
                string query = code.Substring(start_ind, code.Length - start_ind).Trim();
                if (!String.IsNullOrEmpty(query))
                {
                    queries.Add(query);
                }
            }
            return queries;
        }
    }
}
