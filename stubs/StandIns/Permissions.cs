// Stand-in for Plugin.Permissions (the device's permission prompt); no registry here serves it.
// The person answers the prompt through Prompt (the host asks); the answer is remembered.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Unknown, Calendar }

    public enum PermissionStatus { Denied, Disabled, Granted, Restricted, Unknown }
}

namespace Plugin.Permissions
{
    public class CrossPermissions
    {
        public static CrossPermissions Current { get; } = new CrossPermissions();

        readonly Dictionary<Permission, PermissionStatus> answers = new Dictionary<Permission, PermissionStatus>();

        /// <summary>
        /// Shows the device's prompt for a permission; true when the person allows it.
        /// </summary>
        public Func<Permission, Task<bool>> Prompt { get; set; } = permission => Task.FromResult(false);

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) =>
            Task.FromResult(answers.TryGetValue(permission, out var status) ? status : PermissionStatus.Unknown);

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) =>
            Task.FromResult(answers.TryGetValue(permission, out var status) && status == PermissionStatus.Denied);

        public async Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions)
            {
                if (await CheckPermissionStatusAsync(permission) != PermissionStatus.Granted)
                    answers[permission] = await Prompt(permission) ? PermissionStatus.Granted : PermissionStatus.Denied;
                results[permission] = answers[permission];
            }
            return results;
        }
    }
}
