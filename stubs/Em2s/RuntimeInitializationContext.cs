// Stand-in for the framework's FendaVia.Em2s.Runtime context, which the host runtime hands to a
// module when it loads it.
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace FendaVia.Em2s.Runtime;

/// <summary>
/// The services and configuration a module registers itself into.
/// </summary>
public class RuntimeInitializationContext
{
    public RuntimeInitializationContext(IServiceCollection services, IConfiguration configuration)
    {
        Services = services;
        Configuration = configuration;
    }

    public IServiceCollection Services { get; }

    public IConfiguration Configuration { get; }
}
