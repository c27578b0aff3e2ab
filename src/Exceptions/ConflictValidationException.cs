using Lordetro.Aquadvanced.Worksites.Domain.Exceptions;

namespace Lordetro.Aquadvanced.Worksites.Application.Exceptions
{
    /// <summary>
    /// Thrown when a change would leave blocking conflicts; ExceptionData describes them.
    /// </summary>
    public class ConflictValidationException : Exception
    {
        public ConflictValidationException(string message, IExceptionData exceptionData)
            : base(message)
        {
            ExceptionData = exceptionData;
        }

        public IExceptionData ExceptionData { get; }
    }
}
