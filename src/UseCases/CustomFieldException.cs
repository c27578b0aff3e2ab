/*
 * Raised when a custom field input cannot be matched to a setting or converted; it is a
 * BusinessValidationException.
 */
using Lordetro.Aquadvanced.Worksites.Domain.Exceptions;

namespace Lordetro.Aquadvanced.Worksites.Application.UseCases;

public class CustomFieldException : BusinessValidationException
{
    public CustomFieldException(string message) : base(message) { }
}
