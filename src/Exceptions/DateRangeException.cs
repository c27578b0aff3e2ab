namespace Lordetro.Aquadvanced.Worksites.Application.Exceptions
{
    /// <summary>
    /// Thrown when a requested period starts after it ends.
    /// </summary>
    public class DateRangeException : Exception
    {
        public DateRangeException(string message)
            : base(message)
        {
        }
    }
}
