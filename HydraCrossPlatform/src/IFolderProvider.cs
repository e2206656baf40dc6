/*
 * Platform contract returning the app's storage folders as XamStorage IFolder objects: app and
 * database folders with internal variants, and export, backup and log folders.
 */
using XamStorage;

namespace HydraCrossPlatform
{
    /// <summary>
    /// Platform contract for the app's folders.
    /// </summary>
    public interface IFolderProvider
    {
        IFolder AppFolder();

        IFolder InternalAppFolder();

        IFolder DatabaseFolder();

        IFolder InternalDatabaseFolder();

        IFolder ExportFolder();

        IFolder BackupFolder();

        IFolder LogsFolder();

        IFolder CommunicationLogsFolder();
    }
}
