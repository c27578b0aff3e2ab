/*
 * Validates worksite requests and passes reads, data-container cloning and deletion, asset imports
 * and custom-field settings updates to injected repositories and use cases. Container-scoped
 * operations use the container from the optional context getter, or the default container when no
 * getter was injected. Custom-field settings are translated into update inputs carrying string
 * type codes. They are then merged with the stored settings, so stored fields the input does not
 * mention are sent back as they are. Worksite results are mapped to output models through
 * AutoMapper.
 */
using AutoMapper;
using FendaVia.Em2s;
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;
using Lordetro.Aquadvanced.Worksites.Application.Ports;
using Lordetro.Aquadvanced.Worksites.Application.UseCases;
using Lordetro.Aquadvanced.Worksites.Domain;
using System.Linq;

namespace Lordetro.Aquadvanced.Worksites.Application.Management
{
    internal class WorksiteManager : IWorksiteManager
    {
        private readonly IWorksiteRepository worksiteRepository;
        private readonly IWorksiteCustomFieldSettingRepository worksiteCustomFieldSettingRepository;
        private readonly IConfigurationCustomFieldSettingRepository configurationCustomFieldSettingRepository;
        private readonly IUpdateWorksiteCustomFieldsSettings updateWorksiteCustomFieldsSettings;
        private readonly IUpdateConfigurationCustomFieldsSettings updateConfigurationCustomFieldsSettings;
        private readonly IAssetTypeRepository assetTypeRepository;
        private readonly IAssetRepository assetRepository;
        private readonly IMapper mapper;
        /// <summary>
        /// Stays null when the eight-argument constructor is used; DataContainerId covers that case
        /// with the default container.
        /// </summary>
        private readonly IWorksiteContextGetter worksiteContextGetter;
        /// <summary>
        /// Turns the domain setting type into the string code sent to the update use cases; a type
        /// missing from this table becomes an empty string in Translate.
        /// </summary>
        private readonly Dictionary<CustomFieldsSettingType, string> mappingCustomFieldSettingType = new()
        {
            [CustomFieldsSettingType.Boolean] = "boolean",
            [CustomFieldsSettingType.Date] = "date",
            [CustomFieldsSettingType.DateHours] = "dateHours",
            [CustomFieldsSettingType.Input] = "input",
            [CustomFieldsSettingType.List] = "list",
            [CustomFieldsSettingType.Number] = "number",
            [CustomFieldsSettingType.TextArea] = "textArea"
        };

        public WorksiteManager(IWorksiteRepository worksiteRepository,
                               IWorksiteCustomFieldSettingRepository worksiteCustomFieldSettingRepository,
                               IConfigurationCustomFieldSettingRepository configurationCustomFieldSettingRepository,
                               IUpdateWorksiteCustomFieldsSettings updateWorksiteCustomFieldsSettings,
                               IUpdateConfigurationCustomFieldsSettings updateConfigurationCustomFieldsSettings,
                               IAssetTypeRepository assetTypeRepository,
                               IAssetRepository assetRepository,
                               IMapper mapper)
        {
            this.worksiteRepository = worksiteRepository;
            this.worksiteCustomFieldSettingRepository = worksiteCustomFieldSettingRepository;
            this.configurationCustomFieldSettingRepository = configurationCustomFieldSettingRepository;
            this.updateWorksiteCustomFieldsSettings = updateWorksiteCustomFieldsSettings;
            this.updateConfigurationCustomFieldsSettings = updateConfigurationCustomFieldsSettings;
            this.assetTypeRepository = assetTypeRepository;
            this.assetRepository = assetRepository;
            this.mapper = mapper;
        }

        /// <summary>
        /// Same dependencies plus the context getter, so container-scoped operations run against
        /// the caller's data container instead of the default one.
        /// </summary>
        public WorksiteManager(IWorksiteRepository worksiteRepository,
                               IWorksiteCustomFieldSettingRepository worksiteCustomFieldSettingRepository,
                               IConfigurationCustomFieldSettingRepository configurationCustomFieldSettingRepository,
                               IUpdateWorksiteCustomFieldsSettings updateWorksiteCustomFieldsSettings,
                               IUpdateConfigurationCustomFieldsSettings updateConfigurationCustomFieldsSettings,
                               IAssetTypeRepository assetTypeRepository,
                               IAssetRepository assetRepository,
                               IMapper mapper,
                               IWorksiteContextGetter worksiteContextGetter) : this(worksiteRepository,
                                                                                    worksiteCustomFieldSettingRepository,
                                                                                    configurationCustomFieldSettingRepository,
                                                                                    updateWorksiteCustomFieldsSettings,
                                                                                    updateConfigurationCustomFieldsSettings,
                                                                                    assetTypeRepository,
                                                                                    assetRepository,
                                                                                    mapper)
        {
            this.worksiteContextGetter = worksiteContextGetter;
        }

        /// <summary>
        /// Resolved on every access, never cached; with no context getter injected it yields the
        /// default container id.
        /// </summary>
        private int DataContainerId => worksiteContextGetter?.DataContainerId ?? WorksiteConstants.DefaultDataContainerId;

        public async Task<IReadOnlyCollection<WorksiteDetails>> GetWorksitesAsync(WorksiteQueryCriteria request)
        {
            request.IsNotNull(nameof(request));
            // The range check runs only when both bounds are given, so an open range on either
            // side passes. Equal dates also pass; a start one day after the end throws.
            if (request.StartDate != null && request.EndDate != null)
            {
                if (request.StartDate > request.EndDate)
                {
                    throw new DateRangeException("The startDate is greater than the endDate");
                }
            }
            // The repository applies the criteria within the resolved container, and the result is
            // mapped to the output model.
            var worksites = await this.worksiteRepository.GetWorksitesWithCustomFields(request, DataContainerId);
            return this.mapper.Map<IReadOnlyCollection<WorksiteDetails>>(worksites);
        }

        public Task CloneDataContainerAsync(int sourceDataContainerId, int newDataContainerId, DateTime? minDate = null, DateTime? maxDate = null)
        {
            // Cloning a container onto itself is rejected before the repository is reached.
            if (sourceDataContainerId == newDataContainerId)
            {
                throw new ArgumentException("The ids are identical");
            }
            // The default container is the source that CreateDataContainerAsync clones from, so it
            // is refused as a target.
            if (newDataContainerId == WorksiteConstants.DefaultDataContainerId)
            {
                throw new ArgumentException("You cannot target default data container with id 1");
            }
            return worksiteRepository.CreateDataContainer(sourceDataContainerId, newDataContainerId, minDate, maxDate);
        }

        public Task CreateDataContainerAsync(int newDataContainerId, DateTime? minDate = null,  DateTime? maxDate = null)
        {
            // Creating a container means cloning the default one. The same checks apply, so a new
            // id equal to the default throws ArgumentException.
            return CloneDataContainerAsync(WorksiteConstants.DefaultDataContainerId, newDataContainerId, minDate, maxDate);
        }

        public async Task InjectConfiguration(WorksiteConfiguration configuration)
        {
            configuration.IsNotNull(nameof(configuration));
            // Each settings group is optional, and a null group leaves its stored settings
            // untouched. Worksite settings are written and awaited before configuration settings.
            if(configuration.WorksiteCustomFieldsSettings != null)
            {
                await UpdateWorksiteCustomFieldsSettingsAsync(configuration.WorksiteCustomFieldsSettings);
            }

            if (configuration.ConfigurationCustomFieldsSettings != null)
            {
                await UpdateConfigurationCustomFieldsSettingsAsync(configuration.ConfigurationCustomFieldsSettings);
            }
        }

        public async Task InjectPatrimony(IReadOnlyCollection<AssetModel> assets)
        {
            // Asset types are loaded once and handed to AssetsBuilder together with the incoming
            // assets. Its output, not the raw input, is what the repository stores in the current
            // container.
            var assetTypes = (await assetTypeRepository.GetAssetTypes()).ToList();
            var assetsBuilder = new AssetsBuilder(assets.ToList(), assetTypes);
            var finalAssets = assetsBuilder.Build();
            await assetRepository.Update(finalAssets, DataContainerId);
        }

        public Task DeleteDataContainerAsync(int dataContainerId) 
        {
            // The default container cannot be deleted; any other id goes straight to the
            // repository.
            if (dataContainerId == WorksiteConstants.DefaultDataContainerId)
            {
                throw new ArgumentException("You cannot delete default data container with id 1");
            }
            return worksiteRepository.DeleteDataContainer(dataContainerId);
        }

        private async Task UpdateWorksiteCustomFieldsSettingsAsync(IReadOnlyCollection<BaseCustomFieldsSetting> customFieldSettings)
        {
            // Stored settings are read first so that the merge can carry over the ones the input
            // does not mention.
            var existingFields = await this.worksiteCustomFieldSettingRepository.Get();
            var inputCustomFieldSettings = customFieldSettings.Select(Translate).ToArray();
            var inputs = MergeCustomFields(inputCustomFieldSettings, existingFields.ToArray());
            await this.updateWorksiteCustomFieldsSettings.Execute(inputs);
        }

        private async Task UpdateConfigurationCustomFieldsSettingsAsync(IReadOnlyCollection<BaseCustomFieldsSetting> customFieldSettings)
        {
            var existingFields = (await this.configurationCustomFieldSettingRepository.Get()).ToList();
            var inputCustomFieldSettings = customFieldSettings.Select(Translate).ToArray();
            var inputs = MergeCustomFields(inputCustomFieldSettings, existingFields.ToArray());
            await this.updateConfigurationCustomFieldsSettings.Execute(inputs);
        }

        /// <summary>
        /// A null setting becomes a null input instead of throwing.
        /// </summary>
        private UpdateCustomFieldsSettingsInput Translate(BaseCustomFieldsSetting setting)
        {
            if (setting != null)
            {
                return new UpdateCustomFieldsSettingsInput
                {
                    Id = setting.Id,
                    Type = this.mappingCustomFieldSettingType.TryGetValue(setting.Type, out string value) ? value : string.Empty,
                    Size = setting.Size,
                    Label = setting.Label,
                    Value = setting.GetJsonValue()
                };
            }

            return null;
        }

        /// <summary>
        /// Matches stored and input settings by Id and returns three groups in this order: stored
        /// fields absent from the input, mapped back into inputs; input fields whose Id is already
        /// stored; input fields with new Ids. Example: stored ids {A, B} and input ids {B, C} give
        /// stored A, then input B, then input C.
        /// </summary>
        private IEnumerable<UpdateCustomFieldsSettingsInput> MergeCustomFields(IReadOnlyCollection<UpdateCustomFieldsSettingsInput> customFieldSettings,
                                                                              IReadOnlyCollection<CustomFieldSetting> existingFields)
        {
            var needToKeepFields = existingFields
                .Where(ef => customFieldSettings.TrueForAll(nf => nf.Id != ef.Id));

            // Only the input side of each match is kept, so for an existing Id the incoming values
            // replace the stored ones. Duplicate Ids on either side yield one output per matching
            // pair.
            var needToUpdateFields = existingFields.Join(customFieldSettings,
                e => e.Id,
                n => n.Id,
                (_, n) => n);

            var needToAddFields = customFieldSettings
                .Where(nf => existingFields.TrueForAll(ef => ef.Id != nf.Id));

            // The result is a deferred LINQ sequence. It is evaluated only when the update use
            // case enumerates it.
            return needToKeepFields.Select(f => mapper.Map<UpdateCustomFieldsSettingsInput>(f))
                .Concat(needToUpdateFields)
                .Concat(needToAddFields);
        }
    }
}
