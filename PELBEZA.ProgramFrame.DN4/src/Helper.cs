/*
 * Two small WPF helpers: copying the startup arguments into a new array, and wrapping a single key
 * gesture in an InputGestureCollection, for example for a command's shortcut.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PELBEZA.ProgramFrame.DN4
{
    public static class Helper
    {
        public static String[] ParseStartupArgs(StartupEventArgs e)
        {
            // Null or empty Args yields an empty array rather than null, so callers can iterate
            // without checks.
            String[] args = new String[0];
            if (e.Args != null && e.Args.Length > 0)
            {
                args = new string[e.Args.Length];
                for (int i = 0; i < e.Args.Length; i++)
                {
                    args[i] = e.Args[i];
                }
            }

            return args;
        }

        public static InputGestureCollection CreateInputGestureCollection(Key key, ModifierKeys modifiers, String displayString)
        {
            InputGestureCollection ICG = new InputGestureCollection();
            ICG.Add(new KeyGesture(key,modifiers,displayString));
            return ICG;
        }
    }
}
