using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Elstep_4_Editor.DataSources
{
  /// <summary>
  /// Implementiert einen G-Funktions Template eintrag
  /// </summary>
  public class GFunctionTemplateItem
  {
    /// <summary>
    /// ctor
    /// </summary>
    /// <param name="line"></param>
    public GFunctionTemplateItem(string line)
    {
      // A line not matching "Gnn = ..." leaves every property at its default: GFunction 0, and
      // Description, Mask and Parameters null.
      Parse(line);
    }

    /// <summary>
    /// G-Funktion Wert (zwischen 0 und 99)
    /// </summary>
    public int GFunction { get; private set; }

    /// <summary>
    /// Beschreibung
    /// </summary>
    public string Description { get; private set; }

    /// <summary>
    /// Masken String
    /// </summary>
    public string Mask { get; private set; }

    /// <summary>
    /// Parameter Array
    /// </summary>
    public TemplateValueItem[] Parameters { get; private set; }

    /// <summary>
    /// Default-Text. Wird durch zusammensetzen der Maske und den Default-Werten der Parameter gebildet.
    /// </summary>
    public string DefaultText
    {
      get
      {
        return EL4Helper.CreateMaskValue(Mask, Parameters);
      }
    }

    /// <summary>
    /// Interpretieren einer Zeile aus der Datei
    /// </summary>
    /// <param name="line"></param>
    private void Parse(string line)
    {
      //G-Funktion = Beschreibung; Wert; (1/2/3/4/5);(01/100.00/1) 
      Match m1 = Regex.Match(line, @"G([0-9]{2})\s*\=\s*(.+)");
      if (m1.Success)
      {
        // Exactly two digits follow the G, so GFunction is 0 to 99; "G05 = ..." gives 5.
        this.GFunction = Convert.ToInt32(m1.Groups[1].Value);
        line = m1.Groups[2].Value;
      }
      else
      {
        return; //Funktion kann nicht interpretiert werden -> ignorieren
      }

      //restliche Funktion tokenisieren
      string[] items = line.Split(';');
      if (items != null)
      {
        // With a single field, Description and Mask stay null; without a third field Parameters
        // stays null, and DefaultText passes that on to CreateMaskValue.
        if (items.Length >= 2)
        {
          this.Description = items[0];
          this.Mask = items[1];
        }
        if (items.Length >= 3)
        {
          //Parameter
          List<TemplateValueItem> paramList = new List<TemplateValueItem>();
          // Each lazily matched "(...)" group is one parameter, so "(1/2/3)(4/5/6)" yields two
          // entries in order.
          MatchCollection ms = Regex.Matches(items[2], @"\(.+?\)", RegexOptions.IgnoreCase);
          foreach (Match mx in ms)
          {
            string param = mx.Value;
            string param2 = param.Trim(new char[] { '(', ')' });
            string[] paramvals = param2.Split(new char[] { '/' });
            // Groups without exactly three slash-separated values are skipped silently:
            // "(1/2/3/4/5)" is dropped, "(01/100.00/1)" gives 1, 100.0 and 1. Invariant culture
            // makes the dot the decimal separator on every locale; a non-numeric value throws out
            // of the constructor.
            if (paramvals != null && paramvals.Length == 3)
            {
              paramList.Add(
                new TemplateValueItem(Convert.ToDouble(paramvals[0], CultureInfo.InvariantCulture), Convert.ToDouble(paramvals[1], CultureInfo.InvariantCulture), Convert.ToDouble(paramvals[2], CultureInfo.InvariantCulture)));
            }
          }
          this.Parameters = paramList.ToArray();
        }
      }
    }
  }
}
