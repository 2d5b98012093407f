using System;
using System.Collections.Generic;
using System.IO;

namespace LR.IO
{
  // Finds the files that path patterns match; only the last part of a pattern may hold * and ?.
  public class DirectoryScanner
  {
  private List<string> m_files = new List<string>();

  public DirectoryScanner(string[] patterns)
    {
    EnumerationOptions options = new EnumerationOptions();
    options.MatchType        = MatchType.Simple;
    options.AttributesToSkip = 0;
    foreach (string pattern in patterns)
      {
      string dir = Path.GetDirectoryName(pattern);
      string[] files = Directory.GetFiles(dir == "" ? "." : dir, Path.GetFileName(pattern), options);
      Array.Sort(files, StringComparer.Ordinal);
      foreach (string fname in files)
        {
        m_files.Add(Path.GetFullPath(fname));
        }
      }
    }

  public string[] FileNames
    {
    get { return m_files.ToArray(); }
    }
  }
}
