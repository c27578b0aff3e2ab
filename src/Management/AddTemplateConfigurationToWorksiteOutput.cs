/*
 * Output of adding a template configuration, holding one flag about forcing the worksite inactive.
 */
namespace Lordetro.Aquadvanced.Worksites.Application.Management;

public class AddTemplateConfigurationToWorksiteOutput
{
    public bool ForceWorksiteToInactive { get; set; }
}
