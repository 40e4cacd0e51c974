namespace PELBEZA.ProgramFrame.DN4.Default.UserMessages {
  /// <summary>
  /// Kind of user message buttons.
  /// </summary>
  public static class UserMessageButtons {
    /// <summary>
    /// Message buttons OK.
    /// </summary>
    public const int OK = 0x0001;
    /// <summary>
    /// Message buttons Cancel.
    /// </summary>
    public const int Cancel = 0x0002;
    /// <summary>
    /// Message buttons Yes.
    /// </summary>
    public const int Yes = 0x0004;
    /// <summary>
    /// Message buttons No.
    /// </summary>
    public const int No = 0x0008;
    /// <summary>
    /// Message buttons Repeat.
    /// </summary>
    public const int Repeat = 0x0010;
    /// <summary>
    /// Message buttons Ignore.
    /// </summary>
    public const int Ignore = 0x0020;
    //Combinations
    /// <summary>
    /// Combinations of message buttons OK and Cancel.
    /// </summary>
    public const int OKCancel = OK | Cancel;
    /// <summary>
    /// Combinations of message buttons Yes and No.
    /// </summary>
    public const int YesNo = Yes | No;
    /// <summary>
    /// Combinations of message buttons Yes, No and Cancel.
    /// </summary>
    public const int YesNoCancel = Yes | No | Cancel;
    /// <summary>
    /// Combinations of message buttons Repeat and Cancel.
    /// </summary>
    public const int RepeatCancel = Repeat | Cancel;
    /// <summary>
    /// Combinations of message buttons Ignore and Cancel.
    /// </summary>
    public const int IgnoreCancel = Ignore | Cancel;
  }
}
