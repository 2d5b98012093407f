using System.IO;

namespace LR.IO
{
  public class FileLib
  {
  // The name of fname relative to the current folder.
  public static string RelativeName(string fname)
    {
    return Path.GetRelativePath(Directory.GetCurrentDirectory(), fname);
    }
  }
}
