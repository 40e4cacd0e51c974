/*
 * Saves the editor's current document to an INI-style file and picks the content by file
 * extension. A .k file gets the channel list and a .nc file gets the NC program; both then get the
 * parameters, the terminal list and the grid column widths. Execute accepts either the save
 * dialog's result or a plain path, deletes any existing file and passes one IniFile through the
 * Save helpers in a fixed order. Each helper reads rows from the "Main" document through
 * GetDocumentProperty, using the keys "RowCount" and "row0", "row1" and so on. Errors are shown to
 * the user, and the call still ends in an ActionResult.
 */
using System;
using System.Text;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using PELBEZA.ProgramFrame.DN4;
using PELBEZA.ProgramFrame.DN4.Actions;
using PELBEZA.ProgramFrame.DN4.Default.Actions;
using PELBEZA.ProgramFrame.DN4.Data;
using Elstep_4_Editor.DataSources;
using Elstep_4_Editor.DocumentContent;
using Elstep_4_Editor.Converter;

namespace Elstep_4_Editor.Actions
{
    public class SaveFileAction : BaseAction
    {
        #region " Konstruktor "

        /// <summary>
        /// 
        /// </summary>
        public SaveFileAction()
            : base("SaveFile", false, false)
        {
        }

        #endregion " Konstruktor "

        #region " Methoden "

        /// <summary>
        /// 
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override ActionResult Execute(object parameter)
        {
            // Success stays false unless a write branch runs to its end. erg is never assigned
            // here, so the returned result always carries null as its value.
            bool Success = false;
            object erg = null;
            string FileName = string.Empty;
            ActionResult ar = null;

            try
            {
                this.OnBeginExecute(new ActionEventArgs(this));

                // Any other parameter type writes nothing and yields an unsuccessful result.
                if (parameter is SaveFileDlgAction.ActionResult || parameter is string)
                {
                    bool SS = false;
                    // Both branches below overwrite these defaults. A dialog result that is not a
                    // success leaves SS false, so nothing is written.
                    string SelectedFilter = "*.k";
                    string SelectedPath = string.Empty;

                    if (parameter is SaveFileDlgAction.ActionResult)
                    {
                        SaveFileDlgAction.ActionResult sr = (SaveFileDlgAction.ActionResult)parameter;
                        SS = sr.IsSuccess;
                        SelectedFilter = sr.SelectedFilter;
                        SelectedPath = sr.SelectedPath;
                    }
                    else
                    {
                        SS = true;
                        // For a plain path the filter is rebuilt from the extension. For example,
                        // "A1.NC" gives "*.NC", which the case-insensitive compare below still
                        // sends to the NC branch; a path without an extension gives "*" and saves
                        // nothing.
                        SelectedFilter = "*" + Path.GetExtension((string)parameter);
                        SelectedPath = (string)parameter;
                    }

                    if (SS)
                    {
                        // Filters other than *.k and *.nc fall through with Success still false.
                        if (string.Compare(SelectedFilter, "*.k", true) == 0)
                        {
                            string prms = string.Empty;

                            //删除包含的文件
                            if (File.Exists(SelectedPath))
                                File.Delete(SelectedPath);

                            // The file was deleted just above, so this IniFile starts from no file
                            // and holds only what the following helpers write.
                            IniFile iniWriter = new IniFile(SelectedPath);

                            // Kanallist schreiben
                            SaveChannelList(iniWriter);

                            // Parameter schreiben
                            SaveParameters(iniWriter);

                            // StringListe schreiben
                            SaveTerminalList(iniWriter);

                            //列宽保存
                            SaveGridColumnWidth(iniWriter);

                            // Reached only if every helper returned without throwing. An exception
                            // partway through skips the remaining helpers and leaves Success
                            // false.
                            Success = true;
                        }
                        else if (string.Compare(SelectedFilter, "*.nc", true) == 0)
                        {
                            string prms = string.Empty;

                            //删除包含的文件
                            if (File.Exists(SelectedPath))
                                File.Delete(SelectedPath);

                            // Same sequence as the .k branch, except that the NC program takes the
                            // place of the channel list.
                            IniFile iniWriter = new IniFile(SelectedPath);

                            // NCProgramm schreiben
                            SaveNCProgram(iniWriter);

                            // Parameter schreiben
                            SaveParameters(iniWriter);

                            // StringListe schreiben
                            SaveTerminalList(iniWriter);

                            //列宽保存
                            SaveGridColumnWidth(iniWriter);

                            Success = true;
                        }

                    }

                }

            }
            catch (UserException ex)
            {//用户报错
                // A UserException is treated as a problem with the user's input and shown as such;
                // every other exception falls to the system-error handler below.
                ProgramGlobals.UserMessages.ShowInputError(ex.Message);
            }
            catch (Exception ex)
            {//系统报错
                if (string.IsNullOrEmpty(FileName))
                {
                    ProgramGlobals.UserMessages.ShowSystemError("OpenFileAction", ex, "Fehler beim öffnen einer Datei aufgetreten.");
                }
                else
                {
                    ProgramGlobals.UserMessages.ShowSystemError("OpenFileAction", ex, string.Format("Fehler beim öffnen einer Datei {0} aufgetreten.", FileName));
                }
            }
            finally
            {
                // Runs after success, failure and either catch, so listeners to OnEndExecute
                // always get a result to match the earlier OnBeginExecute.
                ar = new ActionResult(this, Success, erg);

                this.OnEndExecute(new ActionEndEventArgs(this, ar));
            }

            return ar;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <exception cref="System.NotSupportedException">Diese Funktion wird noch nicht unterstützt.</exception>
        public override void Abort()
        {
            // Saving cannot be cancelled; callers get NotSupportedException.
            throw new NotSupportedException();
        }

        //Write Parameter into ini file
        private void SaveParameters(IniFile f)
        {
            // en-GB uses '.' as the decimal separator, so a value such as 2.5 is written as "2.5"
            // whatever culture the UI runs in.
            NumberFormatInfo FormatInfo = CultureInfo.GetCultureInfo("en-GB").NumberFormat;
            ParameterCaptionConverter PCC = new ParameterCaptionConverter();
            // Rows are read by the zero-based keys "row0" to "row{RowCount-1}"; a RowCount of 0
            // writes no Parameter entries.
            int RowCount = ((int)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("Parameters", "RowCount"));
            for (int i = 0; i < RowCount; i++)
            {
                ParameterEditorItem parameter = ((ParameterEditorItem)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("Parameters", "row" + i));

                // Each entry is "Code=caption:value;comment", with the caption produced from
                // Format by ParameterCaptionConverter. ParameterValue yields Standard when no
                // value was set, so code "P1", value 2.5 and comment "Hub" give
                // "P1=<caption>:2.5;Hub".
                f.Write("Parameter", parameter.Code,string.Format("{0}:{1};{2}", PCC.Convert(parameter.Format, typeof(string), null, null), Convert.ToString(parameter.ParameterValue, FormatInfo), parameter.Comment));
            }
        }

        //Write terminal list into ini file
        private void SaveTerminalList(IniFile f)
        {
            // Keys count from 1 while rows are zero-based, so row0 is written as S1 and row{n-1}
            // as S{n}. For example, data "ABC" with comment "x" gives "S1=ABC;x".
            int RowCount = ((int)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("TerminalList", "RowCount"));
            // from 1
            for (int i = 1; i <= RowCount; i++)
            {
                TerminalListItem TerminalItem = ((TerminalListItem)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("TerminalList", "row" + (i - 1)));
                f.Write("StringListe", "S" + i, TerminalItem.Data + ";" + TerminalItem.Comment);
            }
        }

        private void SaveGridColumnWidth(IniFile f)
        {
            // One two-slot buffer is reused for the channel (KL), parameter (PL) and terminal (TL)
            // grids, each written as "data width;comment width".
            int[] Liste = new int[2];

            // Convert.ToInt32 on the double width rounds to the nearest whole number with ties to
            // even, so 120.5 is stored as 120 and 121.5 as 122.
            Liste[0] = Convert.ToInt32(((DataGridLength)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("Channels", "DataGridColumnWidth_ChannelData")).Value);
            Liste[1] = Convert.ToInt32(((DataGridLength)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("Channels", "DataGridColumnWidth_Comment")).Value);
            // Written as "data width;comment width", e.g. "KL=120;300", as LoadGridColumnWidth reads it.
            f.Write("Spalten", "KL", string.Format("{0};{1}", Liste[0], Liste[1]));


            Liste[0] = Convert.ToInt32(((DataGridLength)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("Parameters", "DataGridColumnWidth_ParameterValue")).Value);
            Liste[1] = Convert.ToInt32(((DataGridLength)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("Parameters", "DataGridColumnWidth_Comment")).Value);
            f.Write("Spalten", "PL", string.Format("{0};{1}", Liste[0], Liste[1]));

            Liste[0] = Convert.ToInt32(((DataGridLength)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("TerminalList", "DataGridColumnWidth_Data")).Value);
            Liste[1] = Convert.ToInt32(((DataGridLength)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("TerminalList", "DataGridColumnWidth_Comment")).Value);
            f.Write("Spalten", "TL", string.Format("{0};{1}", Liste[0], Liste[1]));
        }

        //Write channel list into ini file
        private void SaveChannelList(IniFile f)
        {
            // Unlike the other lists, the key comes from each item's ChannelNumber rather than the
            // loop counter. The keys therefore follow the channel numbers, not the row positions.
            int RowCount = ((int)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("Channels", "RowCount"));

            //line starting from 1
            for (int i = 1; i <= RowCount; i++)
            {
                ChannelEditorItem ChlItem = ((ChannelEditorItem)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("Channels", "row" + (i - 1)));
                
                f.Write("KanalListe", "K" + ChlItem.ChannelNumber, string.Format("{0};{1}", ChlItem.ChannelData, ChlItem.Comment));
            }
        }

        //Write NC program into ini file
        private void SaveNCProgram(IniFile f)
        {
            // The row count comes from the user options rather than a document property, so that
            // setting decides how many NC rows are saved.
            int RowCount = ((Elstep_4_Editor.ProgramFrame.UserOptions)ProgramGlobals.UserOptions).NCProgramRowCount;
            for (int i = 0; i < RowCount; i++)
            {
                NCProgramEditorItem item = ((NCProgramEditorItem)ProgramGlobals.DocumentManager["Main"].GetDocumentProperty("NC-Program", "row" + i));

                // Written as "N{RowNumber}=G:{GFunction};{Parameter};{Comment}", for example
                // "N5=G:1;X10;start".
                f.Write("NCProgramm", "N" + item.RowNumber, string.Format("G:{0};{1};{2}", item.GFunction, item.Parameter, item.Comment));
            }
        }


        #endregion " Methoden "
    }
}
