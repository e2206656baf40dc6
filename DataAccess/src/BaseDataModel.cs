using SQLite;

namespace DataAccess
{
    /**
     * Base Model for all the data that can be persited 
     * Has the Id
     * */
    public abstract class BaseDataModel
    {
        /// <summary>
        /// Every persisted model inherits this key, so the Delete and Get calls by integer id work
        /// on any subclass.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
    }
}
