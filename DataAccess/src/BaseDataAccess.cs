using System;
using SQLite;
using System.Collections.Generic;

namespace DataAccess
{
    /**
     * 
     * Class    : BaseDataAccess
     * Type     : BaseClass
     * Why      : To handle Database access and queries, update and delete operation.
     * 
     * Description : This class acts as Data Access layer for apps and helps to decouple the logic from Data Base queries and returns polymorphic BaseDataModel objects
     *  
     *          
     * 
     **/ 
    public abstract class BaseDataAccess
    {
         
        /*
         * Query constants
         * 
         * Note : Names of the operations that can be requested through DataPersistence
         * 
         * */ 
        public static readonly string SAVE = "Save";
        /// <summary>
        /// Each name is matched by reflection against a public method of a registered accessor, so
        /// it must equal that method's name exactly.
        /// </summary>
        public static readonly string UPDATE = "Update";
        public static readonly string GET = "Get";
        public static readonly string GET_ALL = "GetAll";
        public static readonly string DELETE = "Delete";

        /**
         * 
         * abstract method : Get
         * 
         * Provides a Model Data object from a model ID
         * 
         * @dbconnection : DataPersistence passes the DBconnection
         * @modelId      : Specific Model object's ID
         * 
         * @return   
         * */ 
        public abstract BaseDataModel Get(SQLiteConnection dbConnection, int modelId);

        /**
         * 
         * abstract method : GetAll
         * 
         * Provides a List of all Model Data objects
         * 
         * @dbconnection : DataPersistence passes the DBconnection
         * 
         * @return   
         * */
        public abstract List<BaseDataModel> GetAll(SQLiteConnection dbConnection);

        /**
         * 
         * virtual method : Save
         * 
         * Inserts a Model Data object in Database - use Update to change an existing one
         * 
         * @dbconnection : DataPersistence passes the DBconnection
         * @model      : Model Data object to be Inserted
         * 
         * @return  int : number of rows inserted.
         * */
        public virtual int Save(SQLiteConnection dbConnection, BaseDataModel model)
        {
            // Insert always adds a new row; the auto-increment Id of the model is assigned by
            // SQLite, so passing an existing record creates a duplicate.
            return dbConnection.Insert(model);
        }

        /**
         * 
         * virtual method : Update
         * 
         * Updates an existing Model Data object in Database
         * 
         * @dbconnection : DataPersistence passes the DBconnection
         * @model      : Model Data object to be Updated
         * 
         * @return  int : number of rows updated.
         * */
        public virtual int Update(SQLiteConnection dbConnection, BaseDataModel model)
        {
            // Rows are matched on the primary key Id; a model whose Id has no row updates nothing
            // and returns 0.
            return dbConnection.Update(model);
        }

        /**
         * 
         * virtual method : Delete
         * 
         * Deletes a Model Data object's record based on the Model id
         * 
         * @dbconnection : DataPersistence passes the DBconnection
         * @type         : Type of model to operate on, for delete query
         * @model        : Model Data ID whose object is to be Deleted
         * 
         * @return  int : value depending on the SQLite Query, returns >0 if one or more rows were deleted or 0 if no rows were deleted.
         * */
        public virtual int Delete<T>(SQLiteConnection dbConnection, int modelId)
        {
            // A modelId with no matching row deletes nothing and returns 0.
            int i = dbConnection.Delete<T>(modelId);

            return i;
        }
    }
}
