// Stands in for Xamarin.Essentials Permissions. The headless host has no permission prompts: a
// permission's status is Granted (a user who allows what the app asks for) unless the host or a
// test set another with Permissions.SetStatus. Requests are recorded in Permissions.Requested.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted
    }

    public static class Permissions
    {
        private static readonly Dictionary<Type, PermissionStatus> Statuses = new Dictionary<Type, PermissionStatus>();
        private static readonly List<Type> RequestedList = new List<Type>();

        /// <summary>The permission types that the app asked the user for, oldest first.</summary>
        public static IReadOnlyList<Type> Requested
        {
            get { lock (Statuses) return RequestedList.ToList(); }
        }

        /// <summary>Sets what the user has answered (or will answer) for permission TPermission.</summary>
        public static void SetStatus<TPermission>(PermissionStatus status)
            where TPermission : BasePermission
        {
            lock (Statuses) Statuses[typeof(TPermission)] = status;
        }

        /// <summary>Forgets every status set, so all permissions are Granted again.</summary>
        public static void ResetStatuses()
        {
            lock (Statuses)
            {
                Statuses.Clear();
                RequestedList.Clear();
            }
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>()
            where TPermission : BasePermission, new()
        {
            return new TPermission().CheckStatusAsync();
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>()
            where TPermission : BasePermission, new()
        {
            return new TPermission().RequestAsync();
        }

        internal static PermissionStatus StatusOf(Type permission)
        {
            lock (Statuses)
            {
                return Statuses.TryGetValue(permission, out var status) ? status : PermissionStatus.Granted;
            }
        }

        internal static PermissionStatus Request(Type permission)
        {
            lock (Statuses)
            {
                RequestedList.Add(permission);
                return StatusOf(permission);
            }
        }

        public abstract class BasePermission
        {
            public abstract Task<PermissionStatus> CheckStatusAsync();

            public abstract Task<PermissionStatus> RequestAsync();

            /// <summary>A rationale is due once the user has denied the permission.</summary>
            public abstract bool ShouldShowRationale();
        }

        public class BasePlatformPermission : BasePermission
        {
            public override Task<PermissionStatus> CheckStatusAsync()
            {
                return Task.FromResult(StatusOf(GetType()));
            }

            public override Task<PermissionStatus> RequestAsync()
            {
                return Task.FromResult(Request(GetType()));
            }

            public override bool ShouldShowRationale()
            {
                return StatusOf(GetType()) == PermissionStatus.Denied;
            }
        }

        public class Camera : BasePlatformPermission
        {
        }

        public class LocationWhenInUse : BasePlatformPermission
        {
        }

        public class Phone : BasePlatformPermission
        {
        }

        public class Photos : BasePlatformPermission
        {
        }

        public class StorageRead : BasePlatformPermission
        {
        }

        public class StorageWrite : BasePlatformPermission
        {
        }
    }
}
