/*
 * Builds a tabular export of worksites as one header list plus rows of strings. The columns come
 * in this order: eleven worksite system fields, one column per worksite custom field setting,
 * seven configuration system fields, one column per configuration custom field setting, then eight
 * rerouting fields only when rerouting is active. A worksite gives one row per configuration, or
 * one row with blank configuration columns if it has none. When rerouting is active it also gives
 * one row per rerouting. Every row repeats the worksite columns and blanks the sections it does
 * not fill, so rows line up with the headers.
 */
using Lordetro.Aquadvanced.Worksites.Domain;
using Lordetro.Aquadvanced.Worksites.Shared.Services;
using Lordetro.Aquadvanced.Worksites.Shared.Resources;
using Lordetro.Aquadvanced.Worksites.Shared.ExtensionMethods;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases
{
    internal class GetWorksitesForExportOutputBuilder
    {
        private readonly IEnumerable<Worksite> worksites;
        private readonly IResourceLocalizer<WorksiteResource> localizer;
        private readonly IEnumerable<CustomFieldSetting> worksiteCustomFieldsSettings;
        private readonly IEnumerable<CustomFieldSetting> configurationCustomFieldsSettings;
        /// <summary>
        /// This flag controls both the rerouting headers and the rerouting cells in every row. The
        /// header and row methods must check it the same way, or the column counts drift apart.
        /// </summary>
        private bool reroutingIsActive;

        public GetWorksitesForExportOutputBuilder(
            IEnumerable<Worksite> worksites,
            IResourceLocalizer<WorksiteResource> localizer,
            IEnumerable<CustomFieldSetting> worksiteCustomFieldsSettings,
            IEnumerable<CustomFieldSetting> configurationCustomFieldsSettings,
            bool reroutingIsActive)
        {
            this.worksites = worksites;
            this.localizer = localizer;
            this.worksiteCustomFieldsSettings = worksiteCustomFieldsSettings;
            this.configurationCustomFieldsSettings = configurationCustomFieldsSettings;
            this.reroutingIsActive = reroutingIsActive;

        }

        public GetWorksitesForExportOutput Build()
        {
            return new GetWorksitesForExportOutput
            {
                Headers = CreateHeaders(),
                Rows = CreateRows()
            };
        }

        /// <summary>
        /// Returns exactly one string per setting, in settings order. For settings [A, B] and
        /// fields holding only B, the result is ["", formatted B]. List.Find returns the first
        /// match, so a second field with the same setting id is ignored.
        /// </summary>
        private static List<string> GetCustomFieldsData(IEnumerable<CustomFieldSetting> customFieldSettings, List<CustomField> customFields)
        {
            List<string> customFieldsData = new List<string>();
            foreach (CustomFieldSetting customFieldSetting in customFieldSettings)
            {
                CustomField? customField = customFields
                .Find(x => x.CustomFieldSetting.Id == customFieldSetting.Id);
                if (customField != null)
                {
                    customFieldsData.Add(GetCustomFieldData(customField));
                }
                else
                {
                    customFieldsData.Add(string.Empty);
                }
            }
            return customFieldsData;
        }

        private static string GetCustomFieldData(CustomField customField)
        {
            // The formatter is chosen from the setting's Type. If the factory returns null, the
            // cell is left empty rather than failing.
            CustomFieldType customFieldType = CustomFieldTypeFactory.Construct(customField.CustomFieldSetting.Type);
            if (customFieldType == null)
            {
                return string.Empty;
            }
            return customFieldType.GetValueFormatted(customField);
        }

        /// <summary>
        /// This order must match the order in which CreateWorksiteRow and the Add*Fields methods
        /// append cells.
        /// </summary>
        private List<string> CreateHeaders()
        {
            List<string> headers = new List<string>();
            headers.AddRange(CreateHeadersForWorksiteSystemFields());
            headers.AddRange(CreateHeadersForWorksiteCustomFields());
            headers.AddRange(CreateHeadersForConfigurationSystemFields());
            headers.AddRange(CreateHeadersForConfigurationCustomFields());
            headers.AddRange(CreateHeadersForReroutingFields());
            return headers;
        }

        /// <summary>
        /// These eleven headers line up one to one with the eleven system values appended in
        /// CreateWorksiteRow.
        /// </summary>
        private List<string> CreateHeadersForWorksiteSystemFields()
        {
            return new List<string>
            {
                localizer.GetValue(nameof(Worksite.Name)),
                localizer.GetValue(nameof(Worksite.Code)),
                localizer.GetValue(nameof(Worksite.Operator)),
                localizer.GetValue(nameof(Worksite.Reason)),
                localizer.GetValue(nameof(Worksite.CustomReason)),
                localizer.GetValue(nameof(Worksite.StartDate)),
                localizer.GetValue(nameof(Worksite.EndDate)),
                localizer.GetValue(nameof(Worksite.Status)),
                localizer.GetValue(nameof(Worksite.Description)),
                localizer.GetValue(nameof(Worksite.ExternApplication)),
                localizer.GetValue(nameof(Worksite.ExternId)),
            };
        }

        /// <summary>
        /// These seven headers match the seven values in AddConfigurationFields and the seven
        /// blanks in AddEmptyConfigurationFields.
        /// </summary>
        private List<string> CreateHeadersForConfigurationSystemFields()
        {
            return new List<string>
            {
                localizer.GetValue("ConfigurationStartDate"),
                localizer.GetValue("ConfigurationEndDate"),
                localizer.GetValue("ConfigurationAsset"),
                localizer.GetValue("ConfigurationLabel"),
                localizer.GetValue("ConfigurationConstraint"),
                localizer.GetValue("ConfigurationValue"),
                localizer.GetValue("ConfigurationUnit"),
            };
        }

        private List<string> CreateHeadersForWorksiteCustomFields()
        {
            return worksiteCustomFieldsSettings.Select(x => x.Label).ToList();
        }

        private List<string> CreateHeadersForConfigurationCustomFields()
        {
            return configurationCustomFieldsSettings.Select(x => x.Label).ToList();
        }

        private IEnumerable<string> CreateHeadersForReroutingFields()
        {
            if (!reroutingIsActive)
            {
                // An empty collection expression, so when rerouting is inactive no rerouting
                // columns appear.
                return [];
            }
            return new List<string>
            {
                localizer.GetValue("ReroutingStartDate"),
                localizer.GetValue("ReroutingEndDate"),
                localizer.GetValue("ReroutingSourceSubModel"),
                localizer.GetValue("ReroutingSourceNode"),
                localizer.GetValue("ReroutingDestinationSubModel"),
                localizer.GetValue("ReroutingDestinationNode"),
                localizer.GetValue("ReroutingMode"),
                localizer.GetValue("ReroutingValue"),
            };
        }

        private IEnumerable<GetWorksitesForExportRowOutput> CreateRows()
        {
            // Flattens the per-worksite row lists in worksite order into one materialized
            // collection.
            return [.. worksites.Select(CreateRowsForWorksite).ToList().SelectMany(x => x)];
        }

        /// <summary>
        /// For example, with rerouting active, a worksite with no configurations and two reroutings
        /// gives three rows: one blank-configuration row and two rerouting rows. With rerouting
        /// inactive, a worksite with two configurations gives two rows and its reroutings are
        /// skipped.
        /// </summary>
        private IEnumerable<GetWorksitesForExportRowOutput> CreateRowsForWorksite(Worksite worksite)
        {
            List<GetWorksitesForExportRowOutput> rows = [];

            if (!worksite.Configurations.Any())
            {
                rows.Add(CreateRowForWorksiteWithoutConfiguration(worksite));
            }
            else
            {
                foreach (Configuration configuration in worksite.Configurations)
                {
                    rows.Add(CreateRowForWorksiteWithConfiguration(worksite, configuration));
                }
            }
            if (reroutingIsActive)
            {
                foreach (Rerouting rerouting in worksite.Reroutings)
                {
                    rows.Add(CreateRowForWorksiteWithRerouting(worksite, rerouting));
                }
            }

            return rows;
        }

        private GetWorksitesForExportRowOutput CreateRowForWorksiteWithoutConfiguration(Worksite worksite)
        {
            List<string> data = CreateWorksiteRow(worksite);
            AddEmptyConfigurationFields(data);
            AddEmptyReroutingFields(data);
            return new GetWorksitesForExportRowOutput
            {
                RowData = data
            };
        }

        private GetWorksitesForExportRowOutput CreateRowForWorksiteWithConfiguration(Worksite worksite, Configuration configuration)
        {
            List<string> data = CreateWorksiteRow(worksite);
            AddConfigurationFields(data, configuration);
            AddEmptyReroutingFields(data);
            return new GetWorksitesForExportRowOutput
            {
                RowData = data
            };
        }

        private GetWorksitesForExportRowOutput CreateRowForWorksiteWithRerouting(Worksite worksite, Rerouting rerouting)
        {
            List<string> data = CreateWorksiteRow(worksite);
            AddEmptyConfigurationFields(data);
            AddReroutingFields(data, rerouting);
            return new GetWorksitesForExportRowOutput
            {
                RowData = data
            };
        }

        /// <summary>
        /// Name and Status.Label are used as they are. The other optional values fall back to empty
        /// strings. Dates go through ToUtcIsoString.
        /// </summary>
        private List<string> CreateWorksiteRow(Worksite worksite)
        {
            List<string> data = [worksite.Name];
            data.Add(worksite.Code ?? string.Empty);
            data.Add(worksite.Operator == null ? string.Empty : worksite.Operator.Label);
            data.Add(worksite.Reason == null ? string.Empty : worksite.Reason.Label);
            data.Add(worksite.CustomReason ?? string.Empty);
            data.Add(worksite.StartDate.ToUtcIsoString());
            data.Add(worksite.EndDate.ToUtcIsoString());
            data.Add(worksite.Status.Label);
            data.Add(worksite.Description ?? string.Empty);
            data.Add(worksite.ExternApplication ?? string.Empty);
            data.Add(worksite.ExternId ?? string.Empty);
            // Worksite custom field cells come right after the system fields, to match the header
            // order.
            data.AddRange(GetCustomFieldsData(worksiteCustomFieldsSettings.ToList(), worksite.CustomFields));
            return data;
        }

        private void AddEmptyReroutingFields(List<string> data)
        {
            if (reroutingIsActive)
            {
                // Eight blanks equal the eight rerouting headers, so the two counts must change
                // together.
                data.AddRange(Enumerable.Repeat(string.Empty, 8));
            }

        }

        /// <summary>
        /// The seven blanks match the configuration system headers. Passing an empty field list
        /// yields one empty string per configuration custom field setting.
        /// </summary>
        private void AddEmptyConfigurationFields(List<string> data)
        {
            data.Add(string.Empty);
            data.Add(string.Empty);
            data.Add(string.Empty);
            data.Add(string.Empty);
            data.Add(string.Empty);
            data.Add(string.Empty);
            data.Add(string.Empty);
            data.AddRange(GetCustomFieldsData(configurationCustomFieldsSettings.ToList(), new List<CustomField>()));

        }

        private void AddConfigurationFields(List<string> data, Configuration configuration)
        {
            data.Add(configuration.StartDate.ToUtcIsoString());
            data.Add(configuration.EndDate.ToUtcIsoString());
            data.Add(configuration.Asset.Label);
            data.Add(configuration.Label);
            data.Add(configuration.Constraint.Label);
            // A null Value gives an empty cell. Otherwise the decimal is formatted with the
            // current UI culture, so 1.5 appears as "1,5" under a comma-decimal culture.
            data.Add(!configuration.Value.HasValue ? string.Empty : configuration.Value.Value.ToString(Thread.CurrentThread.CurrentUICulture));
            data.Add(configuration.Unit == null ? string.Empty : configuration.Unit.Label);
            data.AddRange(GetCustomFieldsData(configurationCustomFieldsSettings.ToList(), configuration.CustomFields));
        }

        private void AddReroutingFields(List<string> data, Rerouting rerouting)
        {
            // When rerouting is inactive this adds nothing. The row for a rerouting is only built
            // when the flag is on.
            if (reroutingIsActive)
            {
                data.Add(rerouting.StartDate.ToUtcIsoString());
                data.Add(rerouting.EndDate.ToUtcIsoString());
                data.Add(rerouting.ReroutedSubModel);
                data.Add(rerouting.ReroutedNode);
                data.Add(rerouting.DestinationSubModel);
                data.Add(rerouting.DestinationNode);
                data.Add(rerouting.Mode.ToString());
                data.Add(rerouting.Value.ToString(Thread.CurrentThread.CurrentUICulture));
            }
        }
    }
}
