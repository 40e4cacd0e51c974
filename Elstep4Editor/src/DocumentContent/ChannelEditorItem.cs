/*
 * Holds one channel row (number, data, comment, mask) for binding. Each setter stores the value
 * and raises PropertyChanged with the property's name, even when the value has not changed, so
 * bound views refresh. A new item starts with number 0 and empty strings.
 */
using System;
using System.ComponentModel;

namespace Elstep_4_Editor.DocumentContent
{
  public class ChannelEditorItem : INotifyPropertyChanged
  {

    public ChannelEditorItem()
    {
      this.ChannelNumber = 0;
      this.ChannelData = String.Empty;
      this.Comment = String.Empty;
      // Mask is set through its field, so no PropertyChanged is raised for it during construction.
      this.pMask = String.Empty;
    }

    private int pChannelNumber;
    public int ChannelNumber
    {
      get { return this.pChannelNumber; }
      set 
      { 
        this.pChannelNumber = value;
        this.OnPropertyChanged("ChannelNumber");
      }
    }

    private string pChannelData;
    public string ChannelData
    {
      get { return this.pChannelData; }
      set 
      { 
        this.pChannelData = value;
        this.OnPropertyChanged("ChannelData");
      }
    }
    
    private string pComment;
    public string Comment
    {
      get { return this.pComment; }
      set 
      { 
        this.pComment = value;
        this.OnPropertyChanged("Comment");
      }
    }

    private string pMask;
    public string Mask
    {
      get { return this.pMask; }
      set 
      {
        this.pMask = value;
        this.OnPropertyChanged("Mask");
      }
    }

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// The event is raised only when at least one handler is attached. The name passed must match
    /// the property so that bindings pick it up.
    /// </summary>
    private void OnPropertyChanged(String name)
    {
      if (this.PropertyChanged != null)
      {
        this.PropertyChanged(this, new PropertyChangedEventArgs(name));
      }
    }
    #endregion

  }
}
