namespace Lordetro.Aquadvanced.Worksites.Domain.Exceptions;

/// <summary>
/// Data carried by an exception to its caller, named by an error code.
/// </summary>
public interface IExceptionData
{
    string ErrorCode { get; }
}
