/*
 * Three kinds of deployment target.
 */
namespace PlantSuite_Installer.Models
{
  public enum DeployType
  {
    IIS,
    WindowsService,

    InstallerUpdate
  }
}
