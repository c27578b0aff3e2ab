namespace Lordetro.Aquadvanced.Worksites.Application.Exceptions
{
    /// <summary>
    /// Thrown when a requested worksite, configuration or reference is missing.
    /// </summary>
    public class NotFoundException : Exception
    {
        public NotFoundException()
        {
        }

        public NotFoundException(string message)
            : base(message)
        {
        }
    }
}
