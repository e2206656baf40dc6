/*
 * Base class for each stored record, supplying the auto-increment key, an updated flag, a user
 * field and a UTC modification time, plus static helpers that stamp those fields before a save,
 * update or delete.
 */
using System;
using System.Collections.Generic;
using SQLite;

namespace Honeywell.EVVOTRO.Tools.DataAccess
{
    public abstract class BaseDataModel
    {
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }
     
        public bool IsUpdated { get; set; }
 
        public string User { get; set; } = "1";

        public DateTime LastModifiedDate { get; set; } = System.DateTime.UtcNow;

        /// <summary>
        /// Changes and returns the same instance: Save only refreshes LastModifiedDate, while
        /// Update and Delete also set IsUpdated to true, and any other type leaves the model
        /// untouched.
        /// </summary>
        public static BaseDataModel SetTransactionDetails (BaseDataModel baseDataModel, TransactionType type)
        {
            switch (type)
            {
                case TransactionType.Save:
                    baseDataModel.LastModifiedDate = System.DateTime.UtcNow;
                    break;

                case TransactionType.Update:
                case TransactionType.Delete:
                    baseDataModel.IsUpdated = true;
                    baseDataModel.LastModifiedDate = System.DateTime.UtcNow;
                    break;
            }
            return baseDataModel;
        }

        public static List<BaseDataModel> SetBulkTransactionDetails (List<BaseDataModel> baseDataModel, TransactionType type)
        {
            switch (type)
            {
                case TransactionType.Save:
                    // Each item reads UtcNow separately, so items in one list can carry slightly
                    // different times; only Save and Update change the list.
                    baseDataModel.ForEach(i => i.LastModifiedDate = System.DateTime.UtcNow);
                    break;

                case TransactionType.Update:
                    baseDataModel.ForEach(i => i.IsUpdated = true);
                    baseDataModel.ForEach(i => i.LastModifiedDate = System.DateTime.UtcNow);
                    break;
            }
            return baseDataModel;
        }
    }
}
