// Stands in for the platform part of Plugin.Permissions (its Android PermissionsImplementation, which the Android
// stand-in supplies and which hands the platform's answers on here with SetAnswer). A permission's status is the
// last answer for one of its manifest permissions, else DefaultStatus (Granted unless the platform says otherwise).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public class DevicePermissions : IPermissions
    {
        private static readonly Dictionary<Permission, string[]> ManifestNames = new Dictionary<Permission, string[]>
        {
            { Permission.Location, new[] { "android.permission.ACCESS_FINE_LOCATION", "android.permission.ACCESS_COARSE_LOCATION" } },
            { Permission.Sensors, new[] { "android.permission.BODY_SENSORS" } }
        };

        private readonly Dictionary<string, PermissionStatus> _answers = new Dictionary<string, PermissionStatus>();

        public static DevicePermissions Current { get; } = new DevicePermissions();

        /// <summary>The status of a permission the platform has given no answer for.</summary>
        public static Func<Permission, PermissionStatus> DefaultStatus { get; set; } = permission => PermissionStatus.Granted;

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            lock (_answers)
            {
                if (ManifestNames.TryGetValue(permission, out var names))
                {
                    var answered = names.Where(_answers.ContainsKey).Select(n => _answers[n]).ToList();
                    if (answered.Count > 0)
                        return Task.FromResult(answered.Contains(PermissionStatus.Granted) ? PermissionStatus.Granted : answered[0]);
                }
            }
            return Task.FromResult(DefaultStatus(permission));
        }

        /// <summary>The platform's answer for one manifest permission (e.g. "android.permission.ACCESS_FINE_LOCATION").</summary>
        public void SetAnswer(string manifestPermission, bool granted)
        {
            if (manifestPermission == null)
                return;
            lock (_answers)
                _answers[manifestPermission] = granted ? PermissionStatus.Granted : PermissionStatus.Denied;
        }
    }
}
