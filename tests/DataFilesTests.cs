/*
 * Tests the settings file, the translation archive, the ini file, the G-function and channel
 * templates and the language-file reader. Most tests call Start, which reinitializes the static
 * ProgramGlobals with a settings file and a log in a fresh temporary folder and the language
 * archive from the test output directory. Because every Start replaces that shared state, the
 * class runs in a collection that is kept out of parallel runs. Tests that change process-wide
 * values (HOME, the current culture, the selected language) put them back in a finally block, so
 * that later tests see the defaults.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Elstep_4_Editor.DataSources;
using Elstep_4_Editor.ProgramFrame;
using PELBEZA.ProgramFrame.DN4;
using TLM.Data;
using Xunit;

namespace Elstep4.Tests
{
    /// <summary>
    /// Tests that use ProgramGlobals run one after another.
    /// </summary>
    [CollectionDefinition("ProgramGlobals", DisableParallelization = true)]
    public class ProgramGlobalsCollection { }

    /// <summary>
    /// Joins the "ProgramGlobals" collection defined above, whose DisableParallelization flag keeps
    /// these tests from running at the same time as any other test that would reinitialize
    /// ProgramGlobals.
    /// </summary>
    [Collection("ProgramGlobals")]
    public class DataFilesTests
    {
        /// <summary>
        /// The test assembly's directory, where Languages.lng and StandardEL4.ini are read from.
        /// </summary>
        private static readonly string Output = AppContext.BaseDirectory;

        private static string NewFolder()
        {
            // The "N" format gives the GUID as 32 hex digits without hyphens, so each call yields
            // a folder that no other test shares.
            string path = Path.Combine(Path.GetTempPath(), "el4-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        private static void Start(string folder)
        {
            // The settings file and the log go into the given folder, while the language archive
            // always comes from Output; a second Start on the same folder reads back what the
            // first one saved.
            ProgramGlobals.Initialize(new UserOptions(), Path.Combine(folder, "Einstellungen.dat"),
                Path.Combine(Output, "Languages.lng"), Path.Combine(folder, "LOG.txt"), new Version(4, 0), new Version(4, 0));
        }

        [Fact]
        public void Start_InitializesOnTheArchiveAndReadsTheSavedOptionsOnTheNextStart()
        {
            string folder = NewFolder();
            Start(folder);
            // The first Start must create the settings file even though none existed, and it must
            // select German by default.
            Assert.True(File.Exists(Path.Combine(folder, "Einstellungen.dat")));
            Assert.Equal("de-DE", ProgramGlobals.Translate.SelectedCulture);
            Assert.Equal("Kanäle", ProgramGlobals.Translate["TabHeader_Channels"]);

            UserOptions options = (UserOptions)ProgramGlobals.UserOptions;
            options.SelectedPortName = "COM3";
            options.NCProgramRowCount = 120;
            // The values are saved here and then checked after the second Start, which shows that
            // they were read from the file and not kept in memory.
            options.Save();

            Start(folder);
            options = (UserOptions)ProgramGlobals.UserOptions;
            Assert.Equal("COM3", options.SelectedPortName);
            Assert.Equal(120, options.NCProgramRowCount);
            // No backup copy of the settings may remain after the reload.
            Assert.False(File.Exists(Path.Combine(folder, "Einstellungen.bak")));
        }

        [Fact]
        public void Language_SwitchesCultureOnThePackedArchive()
        {
            Start(NewFolder());
            // Counts CultureChanged events; a single switch of SelectedCulture must raise exactly
            // one.
            int changed = 0;
            EventHandler handler = (s, e) => changed++;
            ProgramGlobals.Translate.CultureChanged += handler;
            try
            {
                Assert.Equal(new[] { "de-DE", "en-US" }, ProgramGlobals.Translate.GetISOItems());
                Assert.Equal("Datei öffnen", ProgramGlobals.Translate["OpenFileDlg_Title"]);
                ProgramGlobals.Translate.SelectedCulture = "en-US";
                Assert.Equal(1, changed);
                Assert.Equal("Open file", ProgramGlobals.Translate["OpenFileDlg_Title"]);
                Assert.Equal("All data in the editor will be cleared.\r\nDo you want to continue?", ProgramGlobals.Translate["QuestionBeforeNew"]);
                // With only a key, an unknown key throws KeyNotFoundException; the two-argument
                // form returns the given default, but only when the key is missing, as the next
                // assert shows.
                Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => ProgramGlobals.Translate["Unbekannt"]);
                Assert.Equal("Vorgabe", ProgramGlobals.Translate["Unbekannt", "Vorgabe"]);
                Assert.Equal("Open file", ProgramGlobals.Translate["OpenFileDlg_Title", "Vorgabe"]);
            }
            finally
            {
                ProgramGlobals.Translate.CultureChanged -= handler;
                // Unsubscribes and switches back to German, because ProgramGlobals outlives this
                // test and the other tests expect German texts.
                ProgramGlobals.Translate.SelectedCulture = "de-DE";
            }
        }

        [Fact]
        public void IniFile_WritesReadsAndListsKeys()
        {
            string path = Path.Combine(NewFolder(), "test.k");
            // The file does not exist yet, so Read returns the given default.
            IniFile ini = new IniFile(path);
            Assert.Equal("leer", ini.Read("Kanal", "K1", "leer"));

            ini.Write("Kanal", "K1", "N:0 V:2000 M:0;Start");
            ini.Write("Kanal", "K2", 7);
            ini.Write("Programm", "N1", "G01");
            // Section and key are matched ignoring case, so this overwrites K1; the asserts show
            // that the surrounding spaces are dropped on reading.
            ini.Write("kanal", "k1", "  N:1 V:100 M:1  ");

            Assert.Equal("N:1 V:100 M:1", ini.Read("KANAL", "K1"));
            Assert.Equal(7, ini.ReadInt32("Kanal", "K2", 0));
            // "G01" is not a number, so ReadInt32 falls back to the default of -1.
            Assert.Equal(-1, ini.ReadInt32("Programm", "N1", -1));
            // Keys come back in the order they were written, and the lower-case write of K1 adds
            // no second entry; a missing section gives an empty list, not null or an exception.
            Assert.Equal(new[] { "K1", "K2" }, ini.GetKeys("Kanal"));
            Assert.Empty(ini.GetKeys("Fehlt"));
        }

        [Fact]
        public void Templates_LoadFromTheUsersIniUnderGerman()
        {
            // HOME and the current culture are saved here and restored in finally, because both
            // are process-wide and other tests depend on them.
            string home = Environment.GetEnvironmentVariable("HOME");
            CultureInfo culture = CultureInfo.CurrentCulture;
            // My Documents is HOME/Documents here
            string userHome = NewFolder();
            string userFiles = Path.Combine(userHome, "Documents", "Elstep4Editor");
            // Points the My Documents lookup at the temporary folder, so Load reads only the
            // EL4.ini copied below.
            Environment.SetEnvironmentVariable("HOME", userHome);
            try
            {
                Start(NewFolder());
                // what MainWindow does on the first start: the template becomes the user's EL4.ini
                Directory.CreateDirectory(userFiles);
                File.Copy(Path.Combine(Output, "StandardEL4.ini"), Path.Combine(userFiles, "EL4.ini"));

                GFunctionTemplateCollection functions = new GFunctionTemplateCollection();
                functions.Load();
                // G99 has no template, yet GetGFunctionFormatItem still returns an item (with an
                // empty mask), unlike GetItem, which returns null.
                GFunctionTemplateItem empty = functions.GetGFunctionFormatItem(99);
                Assert.Equal(string.Empty, empty.Mask);
                GFunctionTemplateItem move = functions.GetGFunctionFormatItem(1);
                Assert.Equal("Position absolut", move.Description);
                Assert.Equal("Pos:###### V:####", move.Mask);
                // The mask has two '#' runs, and each run becomes one parameter.
                Assert.Equal(2, move.Parameters.Length);
                // a G number without a template gives null, as a missing channel does
                Assert.Null(functions.GetItem(0));
                Assert.Same(move, functions.GetItem(1));

                ChannelTemplateCollection channels = new ChannelTemplateCollection();
                channels.Load();
                ChannelTemplateItem channel = channels.GetChannelTemplateItem(0);
                Assert.Equal("N:# V:#### M:#", channel.Mask);
                // The channel mask has four value fields; the second field's default is asserted
                // as 2000.
                Assert.Equal(2000, channel.Parameters[1].DefaultValue);

                // values with a decimal point read the same under a German culture
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                // Under de-DE the comma is the decimal separator, so "100.50" can only become
                // 100.5 if the template values are parsed independently of the culture.
                Assert.Equal(100.5, new GFunctionTemplateItem("G05=Weg;Weg:#####;(100.50/0.5/999)").Parameters[0].DefaultValue);
                Assert.Equal(0.5, new ChannelTemplateItem("N:#;(1.5/0.5/9)").Parameters[0].Minimum);
            }
            finally
            {
                // Restored even when an assert fails, so a failing test does not move HOME or the
                // culture for the rest of the run.
                Environment.SetEnvironmentVariable("HOME", home);
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void LanguageFileReader_SkipsCommentsExpandsMacrosAndReadsTheIsoLines()
        {
            // The input has a comment, an empty line, the iso line naming the file's own language,
            // two iso- lines listing the cultures, a translation with macros and spaces around
            // '=', a commented-out key and a line with no '='.
            string text = "# Kommentar\n\niso=en-US\niso-de-DE=Deutsch\niso-en-US=English\nKey_A = Eins{CRLF}Zwei{HT}Drei\n# Key_B=nicht\nohne Gleichheitszeichen\n";
            using (StreamReader reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(text))))
            {
                // Each block builds its own stream over the same text; the constructor alone must
                // already report the iso value.
                LanguageFileReader fileReader = new LanguageFileReader(reader);
                Assert.Equal("en-US", fileReader.LanguageISO);
            }
            using (StreamReader reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(text))))
            {
                LanguageFileReader fileReader = new LanguageFileReader(reader);
                TLM.CultureItem culture;
                TLM.CultureItem[] cultures;
                LanguageDataRow[] rows;
                // culture is the entry that matches the iso line, cultures lists the iso- entries
                // in file order, and rows keep comment and empty lines in their places.
                fileReader.Read(out culture, out cultures, out rows);
                Assert.Equal("English", culture.Name);
                Assert.Equal(2, cultures.Length);
                Assert.Equal("de-DE", cultures[0].ISO);
                Assert.IsType<LanguageCommentRow>(rows[0]);
                Assert.IsType<LanguageEmptyRow>(rows[1]);
                LanguageTranslationRow row = Assert.IsType<LanguageTranslationRow>(rows[2]);
                Assert.Equal("Key_A", row.Key);
                // {CRLF} expands to a carriage return and line feed and {HT} to a tab, and the
                // spaces around '=' are removed from both the key and the text.
                Assert.Equal("Eins\r\nZwei\tDrei", row.Text);

                fileReader.ReadWithoutComments(out culture, out cultures, out rows);
                // Without comments, only Key_A is left: the empty line, the commented key and the
                // line without '=' yield no row.
                Assert.Single(rows);
            }
            // a space before '=' in the file's own iso- entry
            using (StreamReader reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes("iso=en-US\niso-en-US =English\n"))))
            {
                TLM.CultureItem culture;
                TLM.CultureItem[] cultures;
                LanguageDataRow[] rows;
                // The file's own culture must still be found when its iso- entry has a space
                // before '='.
                new LanguageFileReader(reader).Read(out culture, out cultures, out rows);
                Assert.Equal("English", culture.Name);
                Assert.Equal("en-US", cultures[0].ISO);
            }
        }
    }
}
