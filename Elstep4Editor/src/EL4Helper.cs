using SK.Controls.TextBox.DNF4;
using PELBEZA.ProgramFrame.DN4;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Elstep_4_Editor
{
  /// <summary>
  /// Stellt diverse hilfreiche Funktionen zur verfügung
  /// </summary>
  class EL4Helper
  {
    public static readonly MaskedTextBox TempMaskedTextBox = new MaskedTextBox();
    
    /// <summary>
    /// Gibt einen String zurück
    /// </summary>
    /// <param name="s"></param>
    /// <param name="n"></param>
    /// <returns></returns>
    public static string GetTeiString(string s, int n)
    {
      string[] FunktionsString;
      FunktionsString = s.Split(';');
      if (n >= FunktionsString.Length)
        return string.Empty;
      else
        return FunktionsString[n];
    }

    /// <summary>
    /// Gibt einen Option-Wert zurück
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static string GetValue(string s)
    {
      string[] FunktionsString;
      FunktionsString = s.Split(':');
      if (FunktionsString.Length >= 2)
        return FunktionsString[1].Trim();
      else
        return string.Empty;
    }

    /// <summary>
    /// Übernimmt die für die Bewertung eines Commands wichtigen Werte
    /// </summary>
    /// <param name="Wert"> PReturnValue Wert </param>
    /// <param name="s"> PReturnValue FString </param>
    /// 
    public static void GetWertF(out double[] Wert, string s)
    {
      Match myMatch;
      List<double> wertlist = new List<double>();
      IFormatProvider ifp = CultureInfo.GetCultureInfo("en-GB").NumberFormat;

      for (myMatch = Regex.Match(s, @"([+-]??[0-9]+[\,|\.]?[0-9]*)"); myMatch.Success; myMatch = myMatch.NextMatch())
      {
        wertlist.Add(Convert.ToDouble(myMatch.Value.Replace(',', '.'), ifp));
      }

      Wert = wertlist.ToArray();
    }

    public static string CreateMaskValue(string Maske, string WerteString)
    {
      return ValueMaskTextBox.Parse(Maske, WerteString);
    }

    public static string CreateMaskValue(string Maske, Elstep_4_Editor.DataSources.TemplateValueItem[] Items)
    {
      // The default values, written as GetWertF reads them: '.' as decimal point, separated by spaces.
      StringBuilder sb = new StringBuilder();
      if (Items != null)
      {
        foreach (Elstep_4_Editor.DataSources.TemplateValueItem item in Items)
        {
          sb.Append(Convert.ToString(item.DefaultValue, CultureInfo.InvariantCulture)).Append(' ');
        }
      }
      return ValueMaskTextBox.Parse(Maske, sb.ToString());
    }

    public static string GetValueString(double value, int length)
    {
      StringBuilder sb = new StringBuilder();
      sb.Append(value);
      while (sb.Length < length)
      {
        sb.Insert(0, ' ');
      }
      return sb.ToString();
    }

  }
}
