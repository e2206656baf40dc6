/*
 * Exercises DataPersistence against a real SQLite file. Open creates this instance's folder,
 * points PersistencePath at Test.db3 in it, registers NoteAccess for Note and calls Initialize;
 * every operation is then named by access type and method name for PerformOperation to dispatch.
 * One test reopens the file to show saved rows survive disposal, one rolls back a delete inside a
 * transaction, and one checks the exception messages for the guards. Dispose removes the folder,
 * and xUnit creates a new instance for each test, so each test gets its own folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Honeywell.EVVOTRO.Tools.DataAccess;
using SQLite;
using Xunit;

namespace Hydra.Tests
{
    /// <summary>
    /// DataPersistence on a SQLite file in a temporary folder: the reflection routing every store
    /// call goes through, and its guards.
    /// </summary>
    public class DataPersistenceTests : IDisposable
    {
        public class Note : BaseDataModel
        {
            public string Text { get; set; }
        }

        public class NoteAccess : BaseDataAccess
        {
            public override BaseDataModel Get(SQLiteConnection dbConnection, int modelId) =>
                dbConnection.Find<Note>(modelId);

            public override List<BaseDataModel> GetAll(SQLiteConnection dbConnection) =>
                dbConnection.Table<Note>().ToList<BaseDataModel>();
        }

        /// <summary>
        /// A new GUID per instance keeps the database files of different tests apart.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "hydra-dp-" + Guid.NewGuid().ToString("N"));

        DataPersistence Open()
        {
            // CreateDirectory does nothing when the folder exists, so Open can be called twice on
            // the same file.
            Directory.CreateDirectory(folder);
            var store = new DataPersistence { PersistencePath = Path.Combine(folder, "Test.db3") };
            store.RegisterModelAccess(typeof(Note), typeof(NoteAccess));
            store.Initialize(1, new Dictionary<int, string>());
            return store;
        }

        [Fact]
        public void OperationsReachTheRegisteredAccessClassAndPersist()
        {
            int id;
            using (var store = Open())
            {
                // SAVE returns the new row's id boxed as object.
                id = (int)store.PerformOperation<Note>(typeof(NoteAccess), BaseDataAccess.SAVE, new Note { Text = "first" });
                store.PerformOperation<Note>(typeof(NoteAccess), BaseDataAccess.SAVE, new Note { Text = "second" });
                var note = (Note)store.PerformOperation<Note>(typeof(NoteAccess), BaseDataAccess.GET, id);
                note.Text = "changed";
                store.PerformOperation<Note>(typeof(NoteAccess), BaseDataAccess.UPDATE, note);
            }
            // A second Open on the same file shows the changes outlived the first store's
            // disposal.
            using (var store = Open())
            {
                var all = (List<BaseDataModel>)store.PerformOperation<Note>(typeof(NoteAccess), BaseDataAccess.GET_ALL);
                // Ordering by Id makes the check independent of the order GET_ALL returns rows in.
                Assert.Equal(new[] { "changed", "second" }, all.Cast<Note>().OrderBy(n => n.Id).Select(n => n.Text));
                // Whichever row all[0] is, exactly one row remains, which is all the next line
                // checks.
                store.PerformOperation<Note>(typeof(NoteAccess), BaseDataAccess.DELETE, all[0]);
                Assert.Single((List<BaseDataModel>)store.PerformOperation<Note>(typeof(NoteAccess), BaseDataAccess.GET_ALL));
            }
        }

        [Fact]
        public void ARollbackUndoesADeleteMadeInsideTheTransaction()
        {
            using var store = Open();
            var note = new Note { Text = "kept" };
            store.PerformOperation<Note>(typeof(NoteAccess), BaseDataAccess.SAVE, note);

            store.BeginTransaction();
            store.PerformOperation<Note>(typeof(NoteAccess), BaseDataAccess.DELETE, note);
            store.RollbackTransaction();

            // After the rollback, the deleted row is back.
            Assert.Equal(new[] { "kept" }, ((List<BaseDataModel>)store.PerformOperation<Note>(typeof(NoteAccess), BaseDataAccess.GET_ALL)).Cast<Note>().Select(n => n.Text));
        }

        [Fact]
        public void OperationsAreRefusedBeforeInitializeForUnregisteredAccessAndUnknownMethods()
        {
            // This store is registered but never initialised, so every operation on it must be
            // refused.
            var fresh = new DataPersistence { PersistencePath = Path.Combine(folder, "Fresh.db3") };
            fresh.RegisterModelAccess(typeof(Note), typeof(NoteAccess));
            Assert.Contains("Initialize", Assert.Throws<Exception>(() => fresh.PerformOperation<Note>(typeof(NoteAccess), BaseDataAccess.GET_ALL)).Message);
            // PersistencePath is left unset here.
            Assert.Contains("No Database name", Assert.Throws<Exception>(() => new DataPersistence().Initialize(1, new Dictionary<int, string>())).Message);

            using var store = Open();
            // BaseDataAccess itself was never registered; only NoteAccess was.
            Assert.Contains("not registered", Assert.Throws<Exception>(() => store.PerformOperation<Note>(typeof(BaseDataAccess), BaseDataAccess.GET_ALL)).Message);
            // The message must match exactly here, unlike the Contains checks above.
            Assert.Equal("No such method", Assert.Throws<Exception>(() => store.PerformOperation<Note>(typeof(NoteAccess), "Purge")).Message);
        }

        public void Dispose()
        {
            // The folder may not exist if a test failed before reaching Open.
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
