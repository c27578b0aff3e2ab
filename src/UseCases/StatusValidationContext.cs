/*
 * Two-value context, Creation or Update, imported statically by the create and update worksite
 * contracts.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public enum StatusValidationContext
{
    Creation, Update
}
