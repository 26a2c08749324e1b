// Stand-in for Plugin.Permissions: the permission check MELRATOR makes. Permissions are the
// device's part, so the phone stand-in sets CrossPermissions.Current to its own implementation.
using System;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        static IPermissions _current;

        public static IPermissions Current
        {
            get => _current ?? throw new InvalidOperationException("Permissions have not been set up by the platform.");
            set => _current = value;
        }
    }
}

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { LocationWhenInUse }

    public enum PermissionStatus { Denied, Granted }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
    }
}
