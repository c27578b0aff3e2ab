// Plain stand-ins for services the host hands in: the authorization checker, the identity service
// and the entity store, each set from configuration.
using FendaVia.Em2s;
using FendaVia.Em2s.Execution;
using Lordetro.Em2s.Application.Authorization;
using Lordetro.Em2s.Application.Web.API.Identity;
using Microsoft.Extensions.Configuration;

namespace Lordetro.Aquadvanced.Worksites.Infrastructure;

/// <summary>
/// Grants the permissions whose names the Authorization:Permissions section lists.
/// </summary>
public class ConfiguredAuthorizationChecker(IConfiguration configuration) : IAuthorizationChecker
{
    public Task<bool> HasProfilePermission(ProfilePermission permission) =>
        Task.FromResult(configuration.GetSection("Authorization:Permissions").Get<string[]>()?.Contains(permission.Name) ?? false);
}

/// <summary>
/// The user named by Identity:CurrentUserId.
/// </summary>
public class ConfiguredIdentityService(IConfiguration configuration) : IIdentityService
{
    public string CurrentUserId => configuration["Identity:CurrentUserId"] ?? string.Empty;
}

/// <summary>
/// Holds the quantities that the EntityStore:Quantities section lists.
/// </summary>
public class ConfiguredEntityStore(IConfiguration configuration) : IEntityStore
{
    public IEnumerable<object> Entities { get; } = configuration.GetSection("EntityStore:Quantities").Get<Quantity[]>() ?? [];
}
