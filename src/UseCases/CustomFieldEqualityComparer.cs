using System.Collections.Generic;
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases
{
    /// <summary>
    /// Compares custom fields by setting id and every value slot. Dates are compared by Ticks, so
    /// DateTimeKind is ignored.
    /// </summary>
    public class CustomFieldEqualityComparer : IEqualityComparer<CustomField>
    {
        public bool Equals(CustomField customField, CustomField newCustomFiel1)
        {
            return customField.CustomFieldSetting.Id == newCustomFiel1.CustomFieldSetting.Id
                && customField.Boolean == newCustomFiel1.Boolean
                && customField.DateTime?.Ticks == newCustomFiel1.DateTime?.Ticks
                && customField.Number == newCustomFiel1.Number
                && customField.Text == newCustomFiel1.Text;
        }

        public int GetHashCode(CustomField customField)
        {
            // The hash uses exactly the same fields as Equals, so values that are equal always
            // hash alike.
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
