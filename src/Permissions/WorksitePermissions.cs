/*
 * Declares the worksite permissions under one scope and wraps each access check in an assertion.
 * Each permission pairs the scope, its field name through nameof, and a label built from a lambda
 * over the matching AuthorizationResources property. The extension methods map each use case to
 * one permission and throw ForbiddenException with a use-case-specific message when the user's
 * profile lacks it. Several use cases share a permission: adding, updating and deleting
 * configurations and reroutings all require ConfigurationEditionDeletion.
 */
using Lordetro.Em2s.Application.Authorization;
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;
using RallavikSystems.Em2s;

namespace Lordetro.Aquadvanced.Worksites.Application.Permissions
{
    public static class WorksitePermissions
    {
        /// <summary>
        /// Scope string passed to every Create call below, so all six permissions share it.
        /// </summary>
        private const string PermissionScope = "aqdvud.worksites";
        /// <summary>
        /// nameof ties the permission name to the field name, so renaming a field also changes the
        /// permission's name.
        /// </summary>
        public static readonly ProfilePermission WorksiteEdition =
            ProfilePermission.Create(PermissionScope, nameof(WorksiteEdition), LocalizableString.FromResource(() => AuthorizationResources.WorksiteEdition));

        public static readonly ProfilePermission WorksiteDeletion =
            ProfilePermission.Create(PermissionScope, nameof(WorksiteDeletion), LocalizableString.FromResource(() => AuthorizationResources.WorksiteDeletion));

        public static readonly ProfilePermission ConfigurationEditionDeletion =
            ProfilePermission.Create(PermissionScope, nameof(ConfigurationEditionDeletion), LocalizableString.FromResource(() => AuthorizationResources.ConfigurationEditionDeletion));

        public static readonly ProfilePermission ChangeStatus =
            ProfilePermission.Create(PermissionScope, nameof(ChangeStatus), LocalizableString.FromResource(() => AuthorizationResources.ChangeStatus));

        public static readonly ProfilePermission Export =
            ProfilePermission.Create(PermissionScope, nameof(Export), LocalizableString.FromResource(() => AuthorizationResources.Export));

        public static readonly ProfilePermission DisplayTemplatesLibrary =
            ProfilePermission.Create(PermissionScope, nameof(DisplayTemplatesLibrary), LocalizableString.FromResource(() => AuthorizationResources.DisplayTemplatesLibrary));

        /// <summary>
        /// Static initializers run in textual order, so this array must stay below the six fields;
        /// placed above them it would hold nulls. A new permission must also be added here to
        /// appear in the array.
        /// </summary>
        public static readonly ProfilePermission[] AllPermissions = [WorksiteEdition, WorksiteDeletion, ConfigurationEditionDeletion, ChangeStatus, Export, DisplayTemplatesLibrary];
    }

    /// <summary>
    /// Extension methods on IAuthorizationChecker; each awaits one permission check and returns
    /// normally only when the permission is held.
    /// </summary>
    public static class AuthorizationCheckerExtensions
    {
        /// <summary>
        /// Same permission as the rerouting and other configuration checks; only the error message
        /// differs.
        /// </summary>
        public static async Task AssertThatUserCanAddWorksiteConfiguration(this IAuthorizationChecker authorizationChecker)
        {
            await AssertThatUserHasPermission(authorizationChecker, WorksitePermissions.ConfigurationEditionDeletion, "User doesn't have permission to add worksite configuration");
        }

        public static async Task AssertThatUserCanAddWorksiteRerouting(this IAuthorizationChecker authorizationChecker)
        {
            await AssertThatUserHasPermission(authorizationChecker, WorksitePermissions.ConfigurationEditionDeletion, "User doesn't have permission to add worksite rerouting");
        }

        /// <summary>
        /// ChangeStatus also backs AssertThatUserCanSelectOtherStatusThanDefault, so one grant
        /// covers both.
        /// </summary>
        public static async Task AssertThatUserCanChangeStatus(this IAuthorizationChecker authorizationChecker)
        {
            await AssertThatUserHasPermission(authorizationChecker, WorksitePermissions.ChangeStatus, "User doesn't have permission to change worksite status");
        }

        /// <summary>
        /// Clone, create and update all require WorksiteEdition.
        /// </summary>
        public static async Task AssertThatUserCanCloneWorksite(this IAuthorizationChecker authorizationChecker)
        {
            await AssertThatUserHasPermission(authorizationChecker, WorksitePermissions.WorksiteEdition, "User doesn't have permission to clone worksite");
        }

        public static async Task AssertThatUserCanCreateWorksite(this IAuthorizationChecker authorizationChecker)
        {
            await AssertThatUserHasPermission(authorizationChecker, WorksitePermissions.WorksiteEdition, "User doesn't have permission to create worksite");
        }

        public static async Task AssertThatUserCanDeleteWorksite(this IAuthorizationChecker authorizationChecker)
        {
            await AssertThatUserHasPermission(authorizationChecker, WorksitePermissions.WorksiteDeletion, "User doesn't have permission to delete worksite");
        }

        public static async Task AssertThatUserCanDeleteWorksiteConfiguration(this IAuthorizationChecker authorizationChecker)
        {
            await AssertThatUserHasPermission(authorizationChecker, WorksitePermissions.ConfigurationEditionDeletion, "User doesn't have permission to delete worksite configuration");
        }

        public static async Task AssertThatUserCanDeleteWorksiteRerouting(this IAuthorizationChecker authorizationChecker)
        {
            await AssertThatUserHasPermission(authorizationChecker, WorksitePermissions.ConfigurationEditionDeletion, "User doesn't have permission to delete worksite rerouting");
        }

        public static async Task AssertThatUserCanExportWorksite(this IAuthorizationChecker authorizationChecker)
        {
            await AssertThatUserHasPermission(authorizationChecker, WorksitePermissions.Export, "User doesn't have permission to export worksites");
        }

        /// <summary>
        /// The message mentions Provisional, but the check itself tests only ChangeStatus and does
        /// not look at any status value.
        /// </summary>
        public static async Task AssertThatUserCanSelectOtherStatusThanDefault(this IAuthorizationChecker authorizationChecker)
        {
            await AssertThatUserHasPermission(authorizationChecker, WorksitePermissions.ChangeStatus, "User doesn't have permission to set status to other value than Provisional");
        }

        public static async Task AssertThatUserCanUpdateWorksite(this IAuthorizationChecker authorizationChecker)
        {
            await AssertThatUserHasPermission(authorizationChecker, WorksitePermissions.WorksiteEdition, "User doesn't have permission to update worksite");
        }

        public static async Task AssertThatUserCanUpdateWorksiteConfiguration(this IAuthorizationChecker authorizationChecker)
        {
            await AssertThatUserHasPermission(authorizationChecker, WorksitePermissions.ConfigurationEditionDeletion, "User doesn't have permission to update worksite configuration");
        }

        public static async Task AssertThatUserCanUpdateWorksiteRerouting(this IAuthorizationChecker authorizationChecker)
        {
            await AssertThatUserHasPermission(authorizationChecker, WorksitePermissions.ConfigurationEditionDeletion, "User doesn't have permission to update worksite rerouting");
        }

        public static async Task AssertThatUserCanAccessWorksiteTemplates(this IAuthorizationChecker authorizationChecker)
        {
            await AssertThatUserHasPermission(authorizationChecker, WorksitePermissions.DisplayTemplatesLibrary,
                "User doesn't have permission to retrieve templates library");
        }

        /// <summary>
        /// Awaits HasProfilePermission and throws ForbiddenException with the caller's message when
        /// it yields false; any exception from the checker itself propagates unchanged.
        /// </summary>
        private static async Task AssertThatUserHasPermission(this IAuthorizationChecker authorizationChecker, ProfilePermission permission, string errorMessage)
        {
            if (!(await authorizationChecker.HasProfilePermission(permission)))
            {
                throw new ForbiddenException(errorMessage);
            }
        }
    }
}
