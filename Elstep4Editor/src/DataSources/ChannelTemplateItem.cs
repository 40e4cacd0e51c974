/*
 * Parses one channel template line of the form mask;parameters into a mask string and an array of
 * numeric value triples. EL4Helper then builds the default text from both.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Elstep_4_Editor.DataSources
{
  public class ChannelTemplateItem
  {
    public string Mask { get; private set; }
    public TemplateValueItem[] Parameters { get; private set; }

    // create default value based on mask and parameters
    public string DefaultText
    {
      get
      {
        return EL4Helper.CreateMaskValue(Mask, Parameters);
      }
    }

    public ChannelTemplateItem(string line)
    {
      Parse(line);
    }

    private void Parse(string line)
    {
      // With fewer than two ';'-separated words nothing is assigned, so Mask and Parameters keep
      // their defaults; text after a second ';' is ignored.
      var words = line.Split(new[] { ';' }, StringSplitOptions.None);
      if (words != null && words.Length >= 2)
      {
        var list = new List<TemplateValueItem>();
        Mask = words[0]; // maske, immer vorhanden
        // The lazy match makes each parenthesised group a separate match: "(0/10/1)(2/5/1)" yields
        // two triples.
        var matches = Regex.Matches(words[1], "\\(.+?\\)", RegexOptions.IgnoreCase); // parameter teil, kann fehlen.
        foreach (Match match in matches)
        {
          var part = match.Value.Trim('(', ')');
          var splist = part.Split('/');
          // Groups that do not split into exactly three '/'-separated parts are skipped; a
          // non-numeric part throws FormatException out of the constructor.
          if (splist != null && splist.Length == 3)
          {
            // Numbers are written with a decimal point, whatever the user's culture.
            list.Add(new TemplateValueItem(Convert.ToDouble(splist[0], CultureInfo.InvariantCulture), Convert.ToDouble(splist[1], CultureInfo.InvariantCulture), Convert.ToDouble(splist[2], CultureInfo.InvariantCulture)));
          }
        }
        Parameters = list.ToArray();
      }
    }
  }
}
