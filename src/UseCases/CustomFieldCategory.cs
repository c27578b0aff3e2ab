/*
 * Two-value category enum that tells worksite custom fields apart from configuration custom
 * fields.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public enum CustomFieldCategory
{
    Worksite,
    Configuration
}
