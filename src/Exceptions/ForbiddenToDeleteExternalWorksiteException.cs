/*
 * A ForbiddenException with a fixed message refusing deletion of a worksite that came from an
 * external application.
 */
using Lordetro.Aquadvanced.Worksites.Application.Exceptions;

namespace Lordetro.Aquadvanced.Worksites.Application.Exceptions
{
    public class ForbiddenToDeleteExternalWorksiteException : ForbiddenException
    {
        public ForbiddenToDeleteExternalWorksiteException()
            : base("You cannot delete a worksite coming from an external application")
        {
        }
    }
}
