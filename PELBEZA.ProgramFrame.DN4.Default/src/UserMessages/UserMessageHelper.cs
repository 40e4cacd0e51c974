/*
 * Converts a WPF MessageBoxImage value into an ImageSource built from the matching Windows system
 * icon, so the question and system error handlers can set their message window icon.
 */
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Interop;

namespace PELBEZA.ProgramFrame.DN4.Default.UserMessages {
  static class UserMessageHelper {
    /// <summary>
    /// The method converts a MessageBoxImage into a image source.
    /// </summary>
    /// <param name="icon">Icon to translate.</param>
    /// <returns>Image source type.</returns>
    public static System.Windows.Media.ImageSource GetSystemImage(MessageBoxImage icon) {
      System.Drawing.Icon sysIcon = null;

      //Analyze kind of icon
      switch (icon) {
        case MessageBoxImage.Error:
          sysIcon = System.Drawing.SystemIcons.Error;
          break;

        case MessageBoxImage.Warning:
          // Warning is shown with the exclamation system icon.
          sysIcon = System.Drawing.SystemIcons.Exclamation;
          break;

        case MessageBoxImage.Information:
          sysIcon = System.Drawing.SystemIcons.Information;
          break;

        case MessageBoxImage.Question:
          sysIcon = System.Drawing.SystemIcons.Question;
          break;

        // None or an undefined value leaves the icon null, so the method returns null.
        default:
          break;
      }
      if (sysIcon == null)
        return null;

      // An empty rect converts the whole icon, with default sizing options.
      return Imaging.CreateBitmapSourceFromHIcon(sysIcon.Handle, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
    }
  }
}
