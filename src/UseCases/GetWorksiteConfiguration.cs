using NotFoundException = Lordetro.Aquadvanced.Worksites.Application.Exceptions.NotFoundException;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

using System;
using System.Linq;
using System.Threading.Tasks;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Domain;

/// <inheritdoc cref="IGetWorksiteConfiguration"/>
internal class GetWorksiteConfiguration : IGetWorksiteConfiguration
{
    private readonly IWorksiteRepository worksiteRepository;

    /// <summary>
    /// Initializes a new instance of the <see cref="GetWorksiteConfiguration"/> class.
    /// </summary>
    /// <param name="worksiteRepository">The worksite repository.</param>
    public GetWorksiteConfiguration(IWorksiteRepository worksiteRepository)
    {
        this.worksiteRepository = worksiteRepository;
    }

    /// <summary>
    /// No permission check is made here, unlike update and delete.
    /// </summary>
    public async Task<GetWorksiteConfigurationOutput> Execute(Guid worksiteId, Guid configurationId, int dataContainerId = 1)
    {
        var worksite = await this.GetWorksiteById(worksiteId, dataContainerId);
        var configuration = FindConfigurationInWorksite(worksite, configurationId);
        return CreateOutput(configuration);
    }

    private static Configuration FindConfigurationInWorksite(Worksite worksite, Guid configurationId)
    {
        // An id that the worksite does not hold gives NotFoundException, even when the
        // configuration exists under another worksite.
        return worksite.Configurations.FirstOrDefault(c => c.Id == configurationId)
               ?? throw new NotFoundException($"Configuration with id {configurationId} not found");
    }

    private async Task<Worksite> GetWorksiteById(Guid worksiteId, int dataContainerId = 1) =>
        await this.worksiteRepository.GetById(worksiteId, dataContainerId)
        ?? throw new NotFoundException($"Worksite with id {worksiteId} not found");

    /// <summary>
    /// Id, Asset.Id and Constraint.Id are dereferenced with "!", so a configuration loaded without
    /// them throws here.
    /// </summary>
    private GetWorksiteConfigurationOutput CreateOutput(Configuration configuration) =>
        new()
        {
            Id = configuration.Id!.Value,
            StartDate = configuration.StartDate,
            EndDate = configuration.EndDate,
            Asset = new AssetOutput
            {
                Id = configuration.Asset.Id!.Value,
                AssetTypeId = configuration.Asset.AssetType?.Id ?? -1,
                Label = configuration.Asset.Parent?.Label + " - " + configuration.Asset.Label
            },
            Label = configuration.Label,
            Value = configuration.Value,
            UnitId = configuration.Unit?.Id,
            ConstraintId = configuration.Constraint.Id!.Value,
            CustomFields = CustomFieldOutputMapping.ToOutput(configuration.CustomFields)
        };
}

/// <summary>
/// Represents the output of a get worksite configuration use case.
/// </summary>
public class GetWorksiteConfigurationOutput
{
    /// <summary>
    /// Gets or sets the id.
    /// </summary>
    public Guid Id { get; set; }

    /// <summary>
    /// Gets or sets the start date.
    /// </summary>
    public DateTime StartDate { get; set; }

    /// <summary>
    /// Gets or sets the end date.
    /// </summary>
    public DateTime EndDate { get; set; }

    /// <summary>
    /// Gets or sets the asset.
    /// </summary>
    public AssetOutput Asset { get; set; }

    /// <summary>
    /// Gets or sets the label.
    /// </summary>
    public string? Label { get; set; }

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    public decimal? Value { get; set; }

    /// <summary>
    /// Gets or sets the unit id.
    /// </summary>
    public int? UnitId { get; set; }

    /// <summary>
    /// Gets or sets the constraint id.
    /// </summary>
    public int ConstraintId { get; set; }

    /// <summary>
    /// Gets or sets the custom fields.
    /// </summary>
    public System.Collections.Generic.IEnumerable<CustomFieldOutput> CustomFields { get; set; }
}
