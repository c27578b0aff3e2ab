/*
 * Immutable bus message naming the worksite that changed and the data container it was read from.
 */
using System;
using Lordetro.Aquadvanced.Worksites.Application.Ports;

namespace Lordetro.Aquadvanced.Worksites.Application;

public class UpdateWorksiteMessage : IWorksitesBusMessage
{
    public UpdateWorksiteMessage(int dataContainerId, Guid worksiteId)
    {
        DataContainerId = dataContainerId;
        WorksiteId = worksiteId;
    }

    public int DataContainerId { get; }
    public Guid WorksiteId { get; }
}
