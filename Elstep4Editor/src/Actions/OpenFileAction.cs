/*
 * Loads a saved editor file, chosen in the open-file dialog, into the grids of the "Main"
 * document. Execute takes the dialog's result and reads the selected path as an INI file. A *.k
 * file fills the channel rows, a *.nc file fills the NC-program rows, and both then fill the
 * parameter rows, the terminal rows and the grid column widths. Afterwards the device and the user
 * options are switched to the matching control mode, and the matching document content is shown.
 * Each loader writes into rows fetched by name from the document, so those rows must already
 * exist; only the NC loader sets its own row count.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using PELBEZA.ProgramFrame.DN4;
using PELBEZA.ProgramFrame.DN4.Default.Actions;
using PELBEZA.ProgramFrame.DN4.Actions;
using Elstep4.Driver;
using Elstep_4_Editor.DataSources;

namespace Elstep_4_Editor.Actions
{
  public class OpenFileAction : BaseAction, IAction
  {
    public OpenFileAction() : base("OpenFile", false, false)
    {
    }

    /// <summary>
    /// Expects an OpenFileDlgAction.OpenFileDlgActionResult. Any other parameter, a cancelled
    /// dialog, or a filter other than *.k or *.nc ends with a failed result and no message. The
    /// result value is null in every case.
    /// </summary>
    public override ActionResult Execute(object parameter)
    {
      bool success = false;
      object value = null;
      string shortName = string.Empty;
      ActionResult actionResult = null;
      try
      {
        // OnBeginExecute is raised first, and the finally block always raises OnEndExecute, so
        // listeners see a matching pair even when loading throws.
        OnBeginExecute(new ActionEventArgs(this));
        if (parameter is OpenFileDlgAction.OpenFileDlgActionResult)
        {
          var ofdlgar = (OpenFileDlgAction.OpenFileDlgActionResult)parameter;	// cast to result
          // Filters are compared case-insensitively. For *.k the channel rows load before the
          // shared parameter, terminal and column-width sections.
          if (ofdlgar.IsSuccess)
          {
            // *.k
            if (string.Compare(ofdlgar.SelectedFilter, "*.k", true) == 0)
            {
              var iniFile = new IniFile(ofdlgar.SelectedPath);
              LoadChannelList(iniFile);
              LoadParameters(iniFile);
              LoadTerminalList(iniFile);
              LoadGridColumnWidth(iniFile);
              // The mode is set on both the device and the user options so they agree; NC-Program
              // is hidden before Channels is shown at index 0.
              Elstep4Globals.Device.ControlMode = ElstepControlMode.Channels;
              ((ProgramFrame.UserOptions)ProgramGlobals.UserOptions).ControlMode = ElstepControlMode.Channels;
              ProgramGlobals.DocumentManager["Main"].HideDocumentContent("NC-Program");
              ProgramGlobals.DocumentManager["Main"].ShowDocumentContent("Channels", 0);
              success = true;
            }
            // *.nc
            else if (string.Compare(ofdlgar.SelectedFilter, "*.nc", true) == 0)
            {
              var iniFile = new IniFile(ofdlgar.SelectedPath);
              // For *.nc, LoadNCProgram also resizes the NC-Program grid through its RowCount
              // property before its rows are filled.
              LoadNCProgram(iniFile);
              LoadParameters(iniFile);
              LoadTerminalList(iniFile);
              LoadGridColumnWidth(iniFile);
              Elstep4Globals.Device.ControlMode = ElstepControlMode.NCProgram;
              ((ProgramFrame.UserOptions)ProgramGlobals.UserOptions).ControlMode = ElstepControlMode.NCProgram;
              ProgramGlobals.DocumentManager["Main"].ShowDocumentContent("NC-Program", 0);
              ProgramGlobals.DocumentManager["Main"].HideDocumentContent("Channels");
              success = true;
            }
          }
        }
      }
      catch (UserException uex)
      {
        // UserException messages are shown as input errors; every other exception, including the
        // format error thrown by LoadNCProgram, goes to the system-error branch.
        ProgramGlobals.UserMessages.ShowInputError(uex.Message);
      }
      catch (Exception ex)
      {
        if (string.IsNullOrEmpty(shortName))
        {
          ProgramGlobals.UserMessages.ShowSystemError("OpenFileAction", ex, "Fehler beim öffnen einer Datei aufgetreten.");
        }
        else
        {
          ProgramGlobals.UserMessages.ShowSystemError("OpenFileAction", ex, string.Format("Fehler beim öffnen einer Datei {0} aufgetreten.", shortName));
        }
      }
      finally
      {
        actionResult = new ActionResult(this, success, value);
        OnEndExecute(new ActionEndEventArgs(this, actionResult));
      }
      return actionResult;
    }

    public override void Abort()
    {
      // Opening cannot be interrupted; Abort always throws NotSupportedException.
      throw new NotSupportedException();
    }

    /// <summary>
    /// Reads one [Parameter] key per parameter row, using the row's Code as the key. The number is
    /// the text after the first ':' in part 0 from GetTeiString. For example, a part "P:1.5;" gives
    /// "1.5;", which is trimmed to "1.5", becomes "1,5" and is read as 1.5.
    /// </summary>
    private void LoadParameters(IniFile f)
    {
      int count;
      // German number format expects a comma as decimal separator, hence the dot replacement; text
      // that still fails to parse throws FormatException, which is caught in Execute.
      IFormatProvider culture = CultureInfo.GetCultureInfo("de-DE").NumberFormat;
      {
        count = (int)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("Parameters", "RowCount");
        for (int i = 0; i < count; i++)
        {
          var item = (DocumentContent.ParameterEditorItem)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("Parameters", "row" + i);
          var entry = f.Read("Parameter", item.Code, string.Empty);
          var str = EL4Helper.GetTeiString(entry, 0);
          var namevalue = str.Split(':');
          // No colon, or nothing after it, marks the parameter as unset with NaN.
          if (namevalue.Length < 2 || string.IsNullOrEmpty(namevalue[1]))
          {
            item.ParameterValue = double.NaN;
          }
          else
          {
            var snum = namevalue[1].Trim(';').Replace('.', ',');
            item.ParameterValue = Convert.ToDouble(snum, culture);
          }
          // The comment follows the ';'; a missing comment keeps the row's previous comment.
          var parts = entry.Split(';');
          if (parts.Length >= 2)
          {
            item.Comment = parts[1];
          }
        }
      }
    }

    /// <summary>
    /// File keys S1..Sn are one-based while rows are zero-based, so S1 fills row0. A missing key
    /// gives an empty entry, which sets Data to empty and keeps the existing comment.
    /// </summary>
    private void LoadTerminalList(IniFile f)
    {
      var count = (int)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("TerminalList", "RowCount");
      for (int index = 1; index <= count; index++)
      {
        var entry = f.Read("StringListe", "S" + index, "");
        var item = (DocumentContent.TerminalListItem)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("TerminalList", "row" + (index - 1));
        var data = entry.Split(';');
        if (data.Length >= 1)
        {
          item.Data = data[0];
        }
        if (data.Length >= 2)
        {
          item.Comment = data[1];
        }
      }
    }

    /// <summary>
    /// Each [Spalten] key holds two ';'-separated widths for one grid: KL for channels, PL for
    /// parameters, TL for terminals. Empty parts are dropped before counting, and a key with fewer
    /// than two widths is ignored. Widths parse with the current culture, unlike parameter values.
    /// </summary>
    private void LoadGridColumnWidth(IniFile f)
    {
      var value = f.Read("Spalten", "KL", string.Empty);
      if (string.IsNullOrEmpty(value) == false)
      {
        var parts = value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length >= 2)
        {
          ProgramGlobals.DocumentManager["Main"].SetDocumentProperty("Channels", "DataGridColumnWidth_ChannelData", new DataGridLength(Convert.ToDouble(parts[0])));	// convert to double
          ProgramGlobals.DocumentManager["Main"].SetDocumentProperty("Channels", "DataGridColumnWidth_Comment", new DataGridLength(Convert.ToDouble(parts[1])));
        }
      }
      value = f.Read("Spalten", "PL", string.Empty);
      if (string.IsNullOrEmpty(value) == false)
      {
        var parts = value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length >= 2)
        {
          ProgramGlobals.DocumentManager["Main"].SetDocumentProperty("Parameters", "DataGridColumnWidth_ParameterValue", new DataGridLength(Convert.ToDouble(parts[0])));
          ProgramGlobals.DocumentManager["Main"].SetDocumentProperty("Parameters", "DataGridColumnWidth_Comment", new DataGridLength(Convert.ToDouble(parts[1])));
        }
      }
      value = f.Read("Spalten", "TL", string.Empty);
      if (string.IsNullOrEmpty(value) == false)
      {
        var parts = value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length >= 2)
        {
          ProgramGlobals.DocumentManager["Main"].SetDocumentProperty("TerminalList", "DataGridColumnWidth_Data", new DataGridLength(Convert.ToDouble(parts[0])));
          ProgramGlobals.DocumentManager["Main"].SetDocumentProperty("TerminalList", "DataGridColumnWidth_Comment", new DataGridLength(Convert.ToDouble(parts[1])));
        }
      }
    }

    /// <summary>
    /// Every channel row gets the mask of template item 0 from the "KFF" source before its data is
    /// converted with that mask. A missing K key falls back to the default entry text, so every row
    /// is overwritten even when the file lists fewer channels.
    /// </summary>
    private void LoadChannelList(IniFile f)
    {
      var sourceManager = ProgramGlobals.DataSources;
      var templateItem = (DataSources.ChannelTemplateItem)sourceManager.GetDataSourceItem("KFF", 0);
      var count = (int)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("Channels", "RowCount");
      for (int index = 1; index <= count; index++)
      {
        var entry = f.Read("KanalListe", "K" + index, "N:0 V:2000 M:0;");
        var item = (DocumentContent.ChannelEditorItem)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("Channels", "row" + (index - 1));
        var data = entry.Split(';');
        item.Mask = templateItem.Mask;
        if (data.Length >= 1)
        {
          item.ChannelData = EL4Helper.CreateMaskValue(item.Mask, data[0]);
        }
        if (data.Length >= 2)
        {
          item.Comment = data[1];
        }
      }
    }

    private void LoadNCProgram(IniFile f)
    {
      // vom Kernel werden uns leider beim Öffnen einer Datei
      // nicht automatisch die Anzahl RowCount aus der Datei
      // mitgeliefert.
      // wir müssen sie selber herausfinden.
      var list = f.GetKeys("NCProgramm", 16384);
      int rowCount;
      // Template 99 of the "GFF" source supplies the fallback mask and text for rows whose G
      // function has no template; if it is not a GFunctionTemplateItem, both stay empty.
      int rid = 99;
      object value;
      var defaultMask = string.Empty;
      var defaultValue = string.Empty;
      var ds = ProgramGlobals.DataSources["GFF"];
      value = ds.GetItem(rid);
      if (value is DataSources.GFunctionTemplateItem)
      {
        DataSources.GFunctionTemplateItem templateItem = (DataSources.GFunctionTemplateItem)value;
        defaultMask = templateItem.Mask;
        defaultValue = templateItem.DefaultText;
      }
      // The grid takes the smallest of 50, 150, 500 or 1000 rows that holds the key count; 120
      // keys give 150 rows, 600 give 1000. Beyond 1000 keys only the first 1000 are loaded.
      if (list.Length > 500)
      {
        ((ProgramFrame.UserOptions)ProgramGlobals.UserOptions).NCProgramRowCount = 1000;
      }
      else if (list.Length > 150)
      {
        ((ProgramFrame.UserOptions)ProgramGlobals.UserOptions).NCProgramRowCount = 500;
      }
      else if (list.Length > 50)
      {
        ((ProgramFrame.UserOptions)ProgramGlobals.UserOptions).NCProgramRowCount = 150;
      }
      else
      {
        ((ProgramFrame.UserOptions)ProgramGlobals.UserOptions).NCProgramRowCount = 50;
      }
      rowCount = ((ProgramFrame.UserOptions)ProgramGlobals.UserOptions).NCProgramRowCount;
      ProgramGlobals.DocumentManager["Main"].SetDocumentProperty("NC-Program", "RowCount", rowCount);
      // Row i takes key i in the order GetKeys returns them; rows past the key count keep their
      // previous content.
      for (int index = 0; index < rowCount && index < list.Length; index++)
      {
        var entry = f.Read("NCProgramm", list[index], string.Empty);
        var texts = entry.Split(';');
        // An entry needs at least three ';'-separated parts; otherwise loading stops with an
        // exception carrying the text ErrMsg_InvalidFileFormat, and rows already filled stay as
        // they are.
        if (texts == null || texts.Length < 3)
        {
          throw new Exception("ErrMsg_InvalidFileFormat");
        }
        var item = (DocumentContent.NCProgramEditorItem)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("NC-Program", "row" + index);
        // The G-function number comes from part 0 via GetTeiString and GetValue, the comment from
        // part 2, and the raw second ';' part holds the parameters.
        item.GFunction = Convert.ToInt32(EL4Helper.GetValue(EL4Helper.GetTeiString(entry, 0)));
        item.Comment = EL4Helper.GetTeiString(entry, 2);
        ds = ProgramGlobals.DataSources["GFF"];
        value = ds.GetItem(item.GFunction);
        // With a template for this number, the parameters are converted with its mask; otherwise
        // the row gets the fallback mask and text, and the file's parameters are not used.
        if (value is DataSources.GFunctionTemplateItem)
        {
          DataSources.GFunctionTemplateItem templateItem = (DataSources.GFunctionTemplateItem)value;
          item.Mask = templateItem.Mask;
          item.Parameter = EL4Helper.CreateMaskValue(item.Mask, texts[1]);
        }
        else
        {
          item.Mask = defaultMask;
          item.Parameter = defaultValue;
        }
      }
    }
  }
}
