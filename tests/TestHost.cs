/*
 * Each test gets its own provider, and the order of steps here matters. Permission and setting
 * overrides are added after the JSON file so they take precedence, and replacements run after
 * every registration. Seeding and patrimony injection run only once the provider is built.
 * CreateWorksiteAsync and AddConfigurationAsync then create worksites and configurations with
 * dates relative to Day through the use cases.
 */
using FendaVia.Em2s.Runtime;
using Lordetro.Aquadvanced.Worksites.Application.Management;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Application.UseCases;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Lordetro.Aquadvanced.Worksites.Infrastructure;

namespace Lordetro.Aquadvanced.Worksites.Application.Tests;

/// <summary>
/// Builds the service provider as the example host does, from its appsettings.json and seed data;
/// the permissions granted can be narrowed, settings overridden and services replaced. It injects the example's small patrimony.
/// </summary>
internal static class TestHost
{
    /// <summary>
    /// Fixed asset ids; the valve and pump share the sector as parent, and only these two are
    /// injected as selectable.
    /// </summary>
    public static readonly Guid Sector = Guid.Parse("a1000000-0000-0000-0000-000000000001");
    public static readonly Guid Valve = Guid.Parse("a1000000-0000-0000-0000-000000000002");
    public static readonly Guid Pump = Guid.Parse("a1000000-0000-0000-0000-000000000003");

    public static async Task<ServiceProvider> StartAsync(string[]? permissions = null, Dictionary<string, string?>? settings = null, Action<IServiceCollection>? replace = null)
    {
        var builder = new ConfigurationBuilder().SetBasePath(AppContext.BaseDirectory).AddJsonFile("appsettings.json");
        // Six keys, indexes 0 to 5, replace the configured permission array entry by entry, and
        // unused slots get "none". For example ["WorksiteEdition"] gives WorksiteEdition then five
        // "none", and [] gives six "none". With null the file's permissions stand.
        if (permissions is not null)
        {
            builder.AddInMemoryCollection(Enumerable.Range(0, 6).Select(i =>
                new KeyValuePair<string, string?>($"Authorization:Permissions:{i}", i < permissions.Length ? permissions[i] : "none")));
        }

        // Added last, these settings override both the file and the permission keys.
        var configuration = builder.AddInMemoryCollection(settings ?? []).Build();
        var services = new ServiceCollection();
        services.AddLogging();
        new RuntimeInitializationContext(services, configuration).ConfigureWorksiteApplication();
        services.AddInMemoryWorksiteInfrastructure(configuration);
        // Runs after every registration so that a replacement added here is the one resolved.
        replace?.Invoke(services);
        var provider = services.BuildServiceProvider();
        // Both steps run on the built provider, so every test starts with reference data and the
        // three assets in place.
        await provider.GetRequiredService<IDataSeeder>().SeedReferentialDataAsync();
        await provider.GetRequiredService<IWorksiteManager>().InjectPatrimony(
        [
            new AssetModel { Id = Sector, Name = "North sector", AssetTypeCode = "SEC" },
            new AssetModel { Id = Valve, Name = "Valve V1", ParentId = Sector, AssetTypeCode = "VLV", IsSelectable = true },
            new AssetModel { Id = Pump, Name = "Pump P1", ParentId = Sector, AssetTypeCode = "PMP", IsSelectable = true }
        ]);
        return provider;
    }

    /// <summary>
    /// UTC midnight used as the origin of every date in the tests; all offsets from it are whole
    /// days.
    /// </summary>
    public static readonly DateTime Day = new(2026, 3, 2, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Creates through the use case as user "planner", from Day to five days later, in data
    /// container 1 unless another is given.
    /// </summary>
    public static Task<WorksiteOutput> CreateWorksiteAsync(this IServiceProvider provider, string name, int statusId = 1, bool isActive = true, int dataContainerId = 1) =>
        provider.GetRequiredService<ICreateWorksite>().Execute(new CreateWorksiteInput
        {
            Name = name,
            StartDate = Day,
            EndDate = Day.AddDays(5),
            StatusId = statusId,
            IsActive = isActive
        }, "planner", dataContainerId);

    /// <summary>
    /// The label is "Constraint" followed by the id, and only constraint 2 carries a value and
    /// unit. For example constraintId 2 gives Value 50 and UnitId 1, while any other id leaves both
    /// null.
    /// </summary>
    public static Task<AddWorksiteConfigurationOutput> AddConfigurationAsync(this IServiceProvider provider, Guid worksiteId, int constraintId, int fromDay = 1, int toDay = 2, Guid? assetId = null, int dataContainerId = 1) =>
        provider.GetRequiredService<IAddWorksiteConfiguration>().Execute(worksiteId, new WorksiteConfigurationInput
        {
            StartDate = Day.AddDays(fromDay),
            EndDate = Day.AddDays(toDay),
            AssetId = assetId ?? Valve,
            Label = $"Constraint {constraintId}",
            ConstraintId = constraintId,
            Value = constraintId == 2 ? 50 : null,
            UnitId = constraintId == 2 ? 1 : null
        }, dataContainerId);
}

/// <summary>
/// Keeps the warnings logged.
/// </summary>
internal sealed class LogCollector : ILoggerProvider, ILogger
{
    /// <summary>
    /// Only warning-level messages are kept, each one formatted with the formatter passed in.
    /// </summary>
    public List<string> Warnings { get; } = [];
    /// <summary>
    /// Every category shares this one instance, so warnings from all loggers land in a single list.
    /// </summary>
    public ILogger CreateLogger(string categoryName) => this;
    public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;
    public bool IsEnabled(LogLevel logLevel) => true;
    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
    {
        if (logLevel == LogLevel.Warning)
        {
            Warnings.Add(formatter(state, exception));
        }
    }

    public void Dispose()
    {
    }
}
