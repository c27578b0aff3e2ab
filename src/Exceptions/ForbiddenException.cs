namespace Lordetro.Aquadvanced.Worksites.Application.Exceptions
{
    /// <summary>
    /// Thrown when the user may not do what was asked.
    /// </summary>
    public class ForbiddenException : Exception
    {
        public ForbiddenException(string message)
            : base(message)
        {
        }
    }
}
