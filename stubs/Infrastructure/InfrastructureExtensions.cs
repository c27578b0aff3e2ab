// Registers the stand-ins of stubs/Infrastructure in place of the host's services.
using FendaVia.Em2s.Execution;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Em2s.Application.Authorization;
using Lordetro.Em2s.Application.Web.API.Identity;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Lordetro.Aquadvanced.Worksites.Infrastructure;

public static class InfrastructureExtensions
{
    /// <summary>
    /// One store, bus and unit of work for the whole program; the repositories work on that store.
    /// </summary>
    public static IServiceCollection AddInMemoryWorksiteInfrastructure(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddSingleton<InMemoryStore>();
        services.AddSingleton<IUnitOfWork, InMemoryUnitOfWork>();
        services.AddSingleton<IWorksitesBusService, InProcessBus>();
        services.AddTransient<IWorksiteRepository, InMemoryWorksiteRepository>();
        services.AddTransient<IAssetRepository, InMemoryAssetRepository>();
        services.AddTransient<IAssetTypeRepository, InMemoryAssetTypeRepository>();
        services.AddTransient<IConstraintRepository, InMemoryConstraintRepository>();
        services.AddTransient<IOperatorRepository, InMemoryOperatorRepository>();
        services.AddTransient<IReasonRepository, InMemoryReasonRepository>();
        services.AddTransient<IStatusRepository, InMemoryStatusRepository>();
        services.AddTransient<IUnitRepository, InMemoryUnitRepository>();
        services.AddTransient<IWorksiteCustomFieldSettingRepository, InMemoryWorksiteCustomFieldSettingRepository>();
        services.AddTransient<IConfigurationCustomFieldSettingRepository, InMemoryConfigurationCustomFieldSettingRepository>();
        services.AddTransient<IWorksiteHistoryRepository, InMemoryWorksiteHistoryRepository>();
        services.AddTransient<IDataSeeder, JsonDataSeeder>();
        services.AddSingleton<IAuthorizationChecker>(new ConfiguredAuthorizationChecker(configuration));
        services.AddSingleton<IIdentityService>(new ConfiguredIdentityService(configuration));
        services.AddSingleton<IEntityStore>(new ConfiguredEntityStore(configuration));
        return services;
    }
}
