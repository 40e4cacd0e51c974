/*
 * One row of the terminal string list, holding a number, data and a comment as strings. Every set
 * raises PropertyChanged, so bound views refresh.
 */
using System;
using System.ComponentModel;

namespace Elstep_4_Editor.DocumentContent
{
  /// <summary>
  /// Element der Terminal-String-Liste
  /// </summary>
  public class TerminalListItem : INotifyPropertyChanged
  {
    private string pNumber;
    private string pData;
    private string pComment;

    /// <summary>
    /// ctor
    /// </summary>
    public TerminalListItem()
    {
      // A new row starts with empty strings rather than null.
      Number = string.Empty;
      Data = string.Empty;
      Comment = string.Empty;
    }

    #region --- Properties ---

    public string Number
    {
      get { return pNumber; }
      set
      {
        pNumber = value;
        // Raised on every assignment, even when the value is unchanged, and likewise for Data and
        // Comment.
        OnPropertyChanged("Number");
      }
    }

    public string Data
    {
      get { return pData; }
      set
      {
        pData = value;
        OnPropertyChanged("Data");
      }
    }

    public string Comment
    {
      get { return pComment; }
      set
      {
        pComment = value;
        OnPropertyChanged("Comment");
      }
    }
    #endregion

    #region --- Events ---

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Propertychanged for Notifyservice
    /// </summary>
    /// <param name="name"></param>
    private void OnPropertyChanged(string name)
    {
      // The event is raised only when at least one handler is subscribed.
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(name));
    }
    #endregion
  }
}
