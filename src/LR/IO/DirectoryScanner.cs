/*
 * Expands each pattern to the full paths of its matching files. Matches are sorted ordinally
 * within each pattern and kept in pattern order, so a file matched by two patterns appears twice.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace LR.IO
{
  // Finds the files that path patterns match; only the last part of a pattern may hold * and ?.
  public class DirectoryScanner
  {
  private string[] m_files;

  public DirectoryScanner(string[] patterns)
    {
    List<string> found = new List<string>();
    EnumerationOptions options = new EnumerationOptions();
    options.MatchType        = MatchType.Simple;
    // Zero skips no attributes, so hidden and system files match too.
    options.AttributesToSkip = 0;
    foreach (string pattern in patterns)
      {
      string dir = Path.GetDirectoryName(pattern);
      // A bare pattern such as "*.cs" has an empty folder part, so the current folder is searched.
      string[] files = Directory.GetFiles(dir == "" ? "." : dir, Path.GetFileName(pattern), options);
      Array.Sort(files, StringComparer.Ordinal);
      foreach (string fname in files)
        {
        found.Add(Path.GetFullPath(fname));
        }
      }
    m_files = found.ToArray();
    }

  public string[] FileNames
    {
    get { return m_files; }
    }
  }
}
