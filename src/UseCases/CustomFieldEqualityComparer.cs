/*
 * Compares two custom fields by setting id and by each typed value, and hashes the same five
 * values so that equal fields always produce equal hashes.
 */
using System.Collections.Generic;
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases
{
    public class CustomFieldEqualityComparer : IEqualityComparer<CustomField>
    {
        /// <summary>
        /// Both arguments and their CustomFieldSetting must be non-null. A missing DateTime
        /// compares equal only to another missing one.
        /// </summary>
        public bool Equals(CustomField customField, CustomField newCustomField)
        {
            return customField.CustomFieldSetting.Id == newCustomField.CustomFieldSetting.Id
                && customField.Boolean == newCustomField.Boolean
                && customField.DateTime?.Ticks == newCustomField.DateTime?.Ticks
                && customField.Number == newCustomField.Number
                && customField.Text == newCustomField.Text;
        }

        public int GetHashCode(CustomField customField)
        {
            return (
                    customField.CustomFieldSetting.Id,
                    customField.Boolean,
                    customField.DateTime?.Ticks,
                    customField.Number,
                    customField.Text
                ).GetHashCode();
        }
    }
}
