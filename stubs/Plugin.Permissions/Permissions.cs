// Stand-in for Plugin.Permissions: a permission group is the Android permissions behind it;
// it is granted when all of them are, and a request asks the phone's user for them.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    /// <summary>
    /// This enum has only four members; the library's enum also names groups such as Contacts,
    /// Microphone and Sms.
    /// </summary>
    public enum Permission
    {
        Unknown,
        Camera,
        Location,
        Storage,
    }

    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown,
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission, new();

        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);

        Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new();
    }
}

namespace Plugin.Permissions
{
    public abstract class BasePermission
    {
        protected BasePermission(Permission permission)
        {
            Permission = permission;
        }

        public Permission Permission { get; }
    }

    public class StoragePermission : BasePermission
    {
        public StoragePermission() : base(Permission.Storage)
        {
        }
    }

    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new PermissionsImplementation();
    }

    class PermissionsImplementation : IPermissions
    {
        static string[] AndroidPermissions(Permission permission)
        {
            switch (permission)
            {
                case Permission.Camera:
                    return new[] { Android.Manifest.Permission.Camera };
                case Permission.Location:
                    return new[] { Android.Manifest.Permission.AccessCoarseLocation, Android.Manifest.Permission.AccessFineLocation };
                case Permission.Storage:
                    return new[] { Android.Manifest.Permission.ReadExternalStorage, Android.Manifest.Permission.WriteExternalStorage };
                default:
                    return new string[0];
            }
        }

        static PermissionStatus Status(Permission permission)
        {
            return AndroidPermissions(permission).All(p => Application.Context.CheckSelfPermission(p) == Android.Content.PM.Permission.Granted)
                ? PermissionStatus.Granted
                : PermissionStatus.Denied;
        }

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            return Task.FromResult(Status(permission));
        }

        public Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission, new()
        {
            return CheckPermissionStatusAsync(new T().Permission);
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            // The returned task is already complete, unlike the library, whose task completes only
            // after Android reports the user's answer.
            AndroidHost.AskUser(permissions.SelectMany(AndroidPermissions).ToArray());
            return Task.FromResult(permissions.Distinct().ToDictionary(p => p, Status));
        }

        public async Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new()
        {
            var permission = new T().Permission;
            return (await RequestPermissionsAsync(permission))[permission];
        }
    }
}
