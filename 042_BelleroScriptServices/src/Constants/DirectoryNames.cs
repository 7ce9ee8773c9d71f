/*
 * Defines the shared directory name constant for layout objects.
 */
namespace Bellero.ScriptServices.Constants
{
  public static class DirectoryNames
  {    
    public const string LayoutObjects = "LayoutObjects";
  }
}
