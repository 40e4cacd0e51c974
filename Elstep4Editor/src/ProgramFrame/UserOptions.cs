using Elstep4.Driver;
using PELBEZA.ProgramFrame.DN4;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elstep_4_Editor.ProgramFrame
{
  /// <summary>
  /// Stellt die Einstellungen die der lokalen Maschine gehören bereit.
  /// </summary>
  /// <remarks>
  /// Ist zusätzlich serializierbar, um diese zwischenzuspeichern.
  /// </remarks>
  [Serializable()]
  public class UserOptions : PELBEZA.ProgramFrame.DN4.LocalUserOptions
  {
    /// <summary>
    /// ctor
    /// </summary>
    public UserOptions() : base() { }
    
    public string DefaultFileDirectory { get; set; }

    /// <summary>
    /// Beinhaltet die Liste der zuletzt verwendeten Dateien.
    /// </summary>
    public string[] RecentFiles { get; set; }

    /// <summary>
    /// Beinhaltet die maximale Länge der Liste der zuletzt verwendeten Dateien.
    /// </summary>
    public int RecentFileCount { get; set; }
    
    /// <summary>
    /// Fügt den Pfad einer Datei zur Liste der zuletzt verwendeten Dateien.
    /// </summary>
    /// <param name="path"></param>
    public void AddRecentFile(string path)
    {
      // Requires RecentFiles to be non-null; RestoreDefault and Assign always set an array.
      List<string> files = new List<string>(this.RecentFiles);
      // Matching ignores case, so "C:\A.txt" and "c:\a.txt" count as one file; the old entry is
      // removed and the new spelling goes to the front.
      int idx = IndexOfRecentFile(files, path);
      if (idx != -1)
      {
        files.RemoveAt(idx);
      }
      files.Insert(0, path);
      // Drops the oldest entries beyond RecentFileCount: with 10 entries and a count of 10, adding
      // a new path removes the last one. A count of 0 or less leaves the list empty.
      while (files.Count > this.RecentFileCount)
      {
        files.RemoveAt(files.Count - 1);
      }
      this.RecentFiles = files.ToArray();
    }

    /// <summary>
    /// Gibt den Index eines Dateipfades in der Liste der zuletzt verwendeten Dateien wieder.
    /// </summary>
    /// <param name="items"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    private int IndexOfRecentFile(List<string> items, string path)
    {
      for (int i = 0; i < items.Count; i++)
      {
        if (string.Compare(items[i], path, true) == 0)
        {
          return i;
        }
      }
      return -1;
    }

    public int NCProgramRowCount { get; set; }

    public string SelectedPortName { get; set; }

    public ElstepControlMode ControlMode { get; set; }

    #region --- public methods ---

    /// <summary>
    /// Laden der Einstellung mit Serialize
    /// </summary>
    public override void Load()
    {
      // Without a file the current values are saved, so the next start finds one. A malformed file
      // makes ReadObject throw out of Load.
      if (System.IO.File.Exists(ProgramGlobals.UserProgramOptionPath))
      {
        UserOptions options = null;

        using (System.IO.FileStream fs = new System.IO.FileStream(ProgramGlobals.UserProgramOptionPath,
          System.IO.FileMode.Open, System.IO.FileAccess.Read))
        {
          System.Runtime.Serialization.DataContractSerializer bf =
            new System.Runtime.Serialization.DataContractSerializer(typeof(UserOptions));
          options = (UserOptions)bf.ReadObject(fs);
          fs.Close();
        }
        // Values are copied into this instance rather than replacing it.
        Assign(options);
      }
      else
      {
        Save();
      }
    }

    public override void Assign(PELBEZA.ProgramFrame.DN4.LocalUserOptions other)
    {
      base.Assign(other);
      // Only a UserOptions carries the fields below; any other LocalUserOptions updates the base
      // values only.
      if (other is UserOptions)
      {
        UserOptions options = (UserOptions)other;
        // Null or empty becomes an empty array so AddRecentFile can build a list from it; a
        // non-empty array is cloned so both instances never share it.
        if (options.RecentFiles == null || options.RecentFiles.Length == 0)
        {
          this.RecentFiles = new string[0];
        }
        else
        {
          this.RecentFiles = (string[])options.RecentFiles.Clone();
        }
        this.RecentFileCount = options.RecentFileCount;
        this.NCProgramRowCount = options.NCProgramRowCount;
        this.ControlMode = options.ControlMode;
        this.SelectedPortName = options.SelectedPortName;
        
        this.DefaultFileDirectory = options.DefaultFileDirectory;
        // A missing or empty directory falls back to ProgramInfo.DefaultUserFilesDir.
        if (string.IsNullOrEmpty(this.DefaultFileDirectory))
        {
          this.DefaultFileDirectory = ProgramInfo.DefaultUserFilesDir;
        }
      }
    }

    /// <summary>
    /// Defaults: up to 10 recent files, 50 NC program rows, no control mode and no port.
    /// </summary>
    public override void RestoreDefault()
    {
      base.RestoreDefault();
      this.RecentFiles = new string[0];
      this.NCProgramRowCount = 50;
      this.ControlMode = ElstepControlMode.None;
      this.RecentFileCount = 10;
      this.SelectedPortName = string.Empty;
      this.DefaultFileDirectory = ProgramInfo.DefaultUserFilesDir;
    }
    #endregion
  }
}
