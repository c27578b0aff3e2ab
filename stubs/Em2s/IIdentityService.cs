// Stand-in for the framework's Lordetro.Em2s.Application.Web.API.Identity service; the host hands
// in the real one.
namespace Lordetro.Em2s.Application.Web.API.Identity;

/// <summary>
/// The identity of the user making the current call.
/// </summary>
public interface IIdentityService
{
    string CurrentUserId { get; }
}
