namespace Lordetro.Aquadvanced.Worksites.Domain;

/// <summary>
/// A configuration of a worksite in conflict with a registered constraint.
/// </summary>
public class ConflictedConstraint
{
    public ConflictedConstraint(Guid worksiteId, Guid configurationId, RegisteredConstraint registeredConstraint, bool blockingConflict)
    {
        WorksiteId = worksiteId;
        ConfigurationId = configurationId;
        RegisteredConstraint = registeredConstraint;
        BlockingConflict = blockingConflict;
    }

    public Guid WorksiteId { get; }
    public Guid ConfigurationId { get; }
    public RegisteredConstraint RegisteredConstraint { get; }
    public bool BlockingConflict { get; }
}
