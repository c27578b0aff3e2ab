/*
 * Registers the worksite application services on the runtime initialization context.
 * ConfigureWorksiteApplication is the public entry point: it calls the private RegisterUseCases,
 * which maps each use-case interface to its class, then adds the managers, the conflicts service,
 * the localizer and the options binding. All registrations here are transient, so each resolution
 * builds a new instance. Both methods return the same context, so calls can be chained.
 */
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using FendaVia.Em2s.Runtime;
using Lordetro.Aquadvanced.Worksites.Application.Conflicts;
using Lordetro.Aquadvanced.Worksites.Application.Management;
using Lordetro.Aquadvanced.Worksites.Application.UseCases;
using Lordetro.Em2s.Application.BuildingBlocks;
using Lordetro.Aquadvanced.Worksites.Shared.Services;

namespace Lordetro.Aquadvanced.Worksites.Application;

public static class WorksiteApplicationExtensions
{
    /// <summary>
    /// Wires the worksite application layer: AutoMapper profiles from this assembly, every use
    /// case, the managers, the conflicts service, the resource localizer and the Worksite options
    /// section.
    /// </summary>
    public static RuntimeInitializationContext ConfigureWorksiteApplication(this RuntimeInitializationContext context)
    {
        // AddMaps scans this assembly, so any AutoMapper profile declared in it is picked up
        // without being listed here.
        context.Services.AddAutoMapper(cfg => { cfg.AddMaps(typeof(WorksiteApplicationExtensions).Assembly); });
        context.RegisterUseCases();

        // Resolution happens only after the container is built, so registering these after the use
        // cases does not affect use cases that depend on them.
        context.Services.AddTransient<IWorksiteManager, WorksiteManager>();
        context.Services.AddTransient<IWorksiteTemplateManager, WorksiteTemplateManager>();

        context.Services.AddTransient<IWorksiteConflictsService, WorksiteConflictsService>();
        // Open generic registration: a request for IResourceLocalizer<T> for any T resolves
        // ResourceLocalizer<T>.
        context.Services.AddTransient(typeof(IResourceLocalizer<>), typeof(ResourceLocalizer<>));

        // Binds the "Worksite" section, including its nested DataSeeder object, to
        // WorksiteOptions; keys absent from configuration keep the property defaults.
        context.Services.Configure<WorksiteOptions>(context.Configuration.GetSection(WorksiteOptions.Key));

        return context;
    }

    /// <summary>
    /// AddTransient appends a registration even when one already exists, and resolving a single
    /// service returns the last one added. A second line for the same interface would therefore
    /// replace the earlier mapping.
    /// </summary>
    private static RuntimeInitializationContext RegisterUseCases(this RuntimeInitializationContext context)
    {
        context.Services.AddTransient<IGetWorksiteRerouting, GetWorksiteRerouting>();
        context.Services.AddTransient<IUpdateWorksiteRerouting, UpdateWorksiteRerouting>();
        context.Services.AddTransient<IDeleteWorksiteReroutings, DeleteWorksiteReroutings>();
        context.Services.AddTransient<IAddWorksiteRerouting, AddWorksiteRerouting>();
        context.Services.AddTransient<ISynchronizeWorksitesAndConfigurations, SynchronizeWorksitesAndConfigurations>();
        context.Services.AddTransient<ISynchronizeWorksite, SynchronizeWorksite>();
        context.Services.AddTransient<IGetWorksitesExtended, GetWorksitesExtended>();
        context.Services.AddTransient<IGetWorksiteConflicts, GetWorksiteConflicts>();
        context.Services.AddTransient<IUpdateConstraints, UpdateConstraints>();
        // UpdateAssetTypes is exposed only as IUpdateAssetTypes here; its
        // IUpdateReferentialData<AssetTypeModel, int> interface gets no registration in this
        // method.
        context.Services.AddTransient<IUpdateAssetTypes, UpdateAssetTypes>();
        context.Services.AddTransient<IUpdateUnits, UpdateUnits>();
        context.Services.AddTransient<IUpdateReasons, UpdateReasons>();
        context.Services.AddTransient<IUpdateOperators, UpdateOperators>();
        context.Services.AddTransient<IUpdateStatus, UpdateStatus>();
        context.Services.AddTransient<IGetWorksitesForExport, GetWorksitesForExport>();
        context.Services.AddTransient<ICloneWorksite, CloneWorksite>();
        context.Services.AddTransient<IGetWorksiteHistories, GetWorksiteHistories>();
        context.Services.AddTransient<IGetWorksites, GetWorksites>();
        context.Services.AddTransient<IGetAssetTypes, GetAssetTypes>();
        context.Services.AddTransient<IUpdateConfigurationCustomFieldsSettings, UpdateConfigurationCustomFieldsSettings>();
        context.Services.AddTransient<IGetConfigurationCustomFieldsSettings, GetConfigurationCustomFieldSetting>();
        context.Services.AddTransient<IGetWorksiteCustomFieldsSettings, GetWorksiteCustomFieldsSettings>();
        context.Services.AddTransient<IUpdateWorksiteCustomFieldsSettings, UpdateWorksiteCustomFieldsSettings>();
        context.Services.AddTransient<IDeleteWorksite, DeleteWorksite>();
        context.Services.AddTransient<IDeleteWorksiteConfigurations, DeleteWorksiteConfigurations>();
        context.Services.AddTransient<IDeleteWorksiteConfiguration, DeleteWorksiteConfiguration>();
        context.Services.AddTransient<IUpdateWorksiteConfiguration, UpdateWorksiteConfiguration>();
        context.Services.AddTransient<IGetWorksiteConfiguration, GetWorksiteConfiguration>();
        context.Services.AddTransient<IAddWorksiteConfiguration, AddWorksiteConfiguration>();
        context.Services.AddTransient<IUpdateWorksite, UpdateWorksite>();
        context.Services.AddTransient<IGetConstraintsByAssetTypeId, GetConstraintsByAssetTypeId>();
        // TryAddTransient adds nothing if IGetConstraintsByAssetId is already registered, so a
        // registration made earlier on the same collection takes precedence over
        // GetConstraintsByAssetId.
        context.Services.TryAddTransient<IGetConstraintsByAssetId, GetConstraintsByAssetId>();
        context.Services.AddTransient<IGetSelectableAssets, GetSelectableAssets>();
        context.Services.AddTransient<IGetUnits, GetUnits>();
        context.Services.AddTransient<IGetReasons, GetReasons>();
        context.Services.AddTransient<IGetOperators, GetOperators>();
        context.Services.AddTransient<IGetStatus, GetStatus>();
        context.Services.AddTransient<IGetWorksite, GetWorksite>();
        context.Services.AddTransient<ICreateWorksite, CreateWorksite>();

        return context;
    }
}
