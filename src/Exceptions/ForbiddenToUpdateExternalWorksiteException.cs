/*
 * A ForbiddenException with a fixed message refusing updates to a worksite that came from an
 * external application.
 */
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;

namespace Lordetro.Aquadvanced.Worksites.Application.Exceptions
{
    public class ForbiddenToUpdateExternalWorksiteException : ForbiddenException
    {
        public ForbiddenToUpdateExternalWorksiteException()
            : base("You cannot update a worksite coming from an external application")
        {
        }
    }
}
