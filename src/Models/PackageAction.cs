/*
 * Three possible actions for a package; Nenhuma is the default value.
 */
namespace PlantSuite_Installer.Models
{
  public enum PackageAction
  {
    Nenhuma,
    Instalar,
    Atualizar
  }
}
