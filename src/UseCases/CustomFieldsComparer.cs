/*
 * Compares two custom field lists as sets under CustomFieldEqualityComparer, so order and repeated
 * entries are ignored and a null list counts as empty; for example, {A, B} equals {B, A, A}.
 */
using Lordetro.Aquadvanced.Worksites.Domain;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class CustomFieldsComparer
{
    public bool Equals(List<CustomField>? existingCustomFields, List<CustomField> newCustomFields)
    {
        var comparer = new CustomFieldEqualityComparer();
        var existingCustomFieldSet = new HashSet<CustomField>(existingCustomFields ?? new List<CustomField>(), comparer);
        var newCustomFieldSet = new HashSet<CustomField>(newCustomFields ?? new List<CustomField>(), comparer);
        return existingCustomFieldSet.SetEquals(newCustomFieldSet);
    }
}
