/*
 * Three severity levels for a message.
 */
namespace PlantSuite_Installer
{
  enum MessageType
  {
    Information,
    Warning,
    Error
  }
}
