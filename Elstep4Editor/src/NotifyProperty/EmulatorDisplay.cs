/*
 * Emulates a 4-line, 20-column character LCD fed with a raw byte stream. ShowData walks the bytes
 * and writes printable ones at a linear cursor position (row * 20 + column). Control bytes move
 * the cursor, and ESC starts a command whose parsing state carries over between calls. Each write
 * goes through the indexer, which raises a DisplayText change. GotoN and GotoRC are the only
 * places the cursor moves, and both clamp it into the grid.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using Elstep_4_Editor.Converter;

namespace Elstep_4_Editor.NotifyProperty
{
    /// <summary>
    /// 4-zeilige LCD-Anzeige
    /// </summary>
    public class EmulatorDisplay : INotifyPropertyChanged
    {
        #region Constants
        /// <summary>
        /// Zeilen der LCD-Anzeige
        /// </summary>
        private const int cZeilen = 4;
        /// <summary>
        /// Spalten der LCD-Anzeige
        /// </summary>
        private const int cSpalten = 20;

        public const char Char_Esc = (char)27;
        public const char Char_Space = (char)32;
        #endregion
        #region Fields
        /// <summary>
        /// Escape-parser state kept between ShowData calls. Display_Esc marks that the next byte is
        /// a command. During ESC Y the row and column fields first act as flags (1 means that byte
        /// is awaited) and then hold the raw byte received.
        /// </summary>
        private bool Display_Esc = false;
        private Int32 Display_Esc_Row = 0;
        private Int32 Display_Esc_Col = 0;
        /// <summary>
        /// Linear cursor index in 0..79, row-major.
        /// </summary>
        private int pDisplay_Pos = 0;
        #endregion

        #region Constructor
        public EmulatorDisplay()
        {
            pDisplayContent = new char[cZeilen][];

            for (int z = 0; z < cZeilen; z++)
            {
                pDisplayContent[z] = new char[cSpalten];
                for (int s = 0; s < cSpalten; s++)
                {
                    pDisplayContent[z][s] = Char_Space;
                }
            }
        }
        #endregion
        #region Indexer
        /// <summary>
        /// Takes the column first and then the row, while storage is [row][column], so this[5, 1]
        /// is pDisplayContent[1][5]. Indices outside 0..19 or 0..3 throw. Each set raises one
        /// DisplayText change.
        /// </summary>
        public char this[int col, int row]
        {
            get { return pDisplayContent[row][col]; }
            set
            {
                pDisplayContent[row][col] = value;
                OnPropertyChanged("DisplayText");
            }
        }
        #endregion

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion
        #region Properties
        private DisplayContentConverter converter = new DisplayContentConverter();

        public string DisplayText 
        { 
            get 
            {
                return (string)converter.Convert(pDisplayContent, typeof(string), null, null);
            }
            set
            {
                // The text is derived from the grid only; writes go through the indexer, ShowData
                // or Clear.
                throw new NotSupportedException();
            }
        }

        private char[][] pDisplayContent;

        bool pEnabledCursor;
        public bool EnabledCursor
        {
            get { return pEnabledCursor; }
            set 
            { 
                pEnabledCursor = value;
                OnPropertyChanged("EnabledCursor");
            }
        }

        /// <summary>
        /// Anzahl der Zeilen der Display-Anzeige
        /// </summary>
        public int RowCount
        {
            get { return cZeilen; }
        }
        /// <summary>
        /// Anzahl der Spalten der Display-Anzeige
        /// </summary>
        public int ColumnCount
        {
            get { return cSpalten; }
        }

        public int Display_Pos
        {
            get { return pDisplay_Pos; }
        }
        #endregion
        #region Functions
        public override string ToString()
        {
            return DisplayText;
        }
        /// <summary>
        /// Löscht alle Daten im Display
        /// </summary>
        public void Clear()
        {
            ///Alle Felder löschen
            for (int z = 0; z < cZeilen; z++)
            {
                // Only the cells are reset. The cursor position, the cursor flag and any half-read
                // escape sequence stay as they were.
                for (int s = 0; s < cSpalten; s++)
                {
                    pDisplayContent[z][s] = Char_Space;
                }
            }

            //Aktualisierung auslösen
            OnPropertyChanged("DisplayText");
        }

        /// <summary>
        /// Schreibt ein Byte auf das Dispaly an die Position des Cursors
        /// </summary>
        /// <param name="data">Daten</param>
        public void ShowData(IEnumerable<byte> data)
        {
            char ausgabe;

            foreach (byte wert in data)
            {
                // The byte after ESC is read as a command. This branch always ends in continue, so
                // the byte is never printed.
                if (Display_Esc)
                {
                    Display_Esc = false;
                    switch (Convert.ToChar(wert))
                    {
                        // ESC ESC restarts the escape state, so the following byte is again read
                        // as a command.
                        case Char_Esc:
                            Display_Esc = true;
                            Display_Esc_Row = 0;
                            Display_Esc_Col = 0;
                            break;
                        case 'A':
                            // Cursor up, unless it is already in the first row. GotoRC is 1-based,
                            // hence the +1. From position 25 (row index 1, column 5) this calls
                            // GotoRC(1, 6), giving position 5.
                            if (Display_Pos >= ColumnCount)
                                GotoRC(Display_Pos / ColumnCount - 1 + 1, Display_Pos % ColumnCount + 1);
                            break;
                        case 'B':
                            if (Display_Pos + ColumnCount < RowCount * ColumnCount)
                                GotoRC((Display_Pos / ColumnCount + 1) + 1, Display_Pos % ColumnCount + 1);
                            break;
                        case 'C':
                            if ((Display_Pos % ColumnCount) < ColumnCount - 1)
                                GotoRC(Display_Pos / ColumnCount + 1, Display_Pos % ColumnCount + 1 + 1);
                            break;
                        case 'D':
                            if (Display_Pos % ColumnCount > 0)
                                GotoRC(Display_Pos / ColumnCount + 1, Display_Pos % ColumnCount - 1 + 1);
                            break;
                        case 'E':
                        case 'H':
                            // Both commands home the cursor to the top-left cell without clearing
                            // the display.
                            GotoN(0);
                            break;
                        case 'Y':
                            // ESC Y begins a position sequence. Row = 1 marks that the next byte
                            // is the row, and Display_Esc stays set so that byte is read in this
                            // switch again.
                            Display_Esc_Row = 1;
                            Display_Esc_Col = 0;
                            Display_Esc = true;
                            break;
                        case 'e':
                            EnabledCursor = true;
                            break;
                        case 'f':
                            EnabledCursor = false;
                            break;
                        default:
                            // Row and column bytes carry an offset of 32. Example: ESC Y, 33, 37
                            // stores 33 as the row, then GotoRC(2, 6) gives row index 1, column 5,
                            // position 25. Outside such a sequence an unknown command byte is
                            // ignored.
                            if (Display_Esc_Row == 1)
                            {
                                Display_Esc_Row = Convert.ToInt32(wert);
                                Display_Esc_Col = 1;
                                Display_Esc = true;
                            }
                            else if (Display_Esc_Col == 1)
                            {
                                Display_Esc_Col = Convert.ToInt32(wert);
                                GotoRC((Display_Esc_Row - 32) + 1, (Display_Esc_Col - 32) + 1);
                            }
                            break;

                    }
                    continue;
                }

                switch (wert)
                {
                    // Backspace steps back one cell (clamped at 0) and blanks it. PrintChar does
                    // not move the cursor, so it stays on the blanked cell, and the second GotoN
                    // only reapplies that position.
                    case 8:
                        GotoN(Display_Pos - 1);
                        PrintChar(' ');
                        GotoN(Display_Pos);
                        break;

                    case 10:
                        // Line feed moves down one row and keeps the column. In the last row it
                        // does nothing, so the display never scrolls.
                        if (Display_Pos + ColumnCount < RowCount * ColumnCount)
                            GotoRC((Display_Pos / ColumnCount + 1) + 1, Display_Pos % ColumnCount + 1);
                        break;

                    case 13:
                        GotoRC(Display_Pos / ColumnCount + 1, 1);
                        break;

                    case 27:
                        Display_Esc = true;
                        Display_Esc_Row = 0;
                        Display_Esc_Col = 0;
                        break;
                    case 9:
                        break;
                    default:
                        // Bytes 32..133 advance the cursor. Bytes 128..133 are shifted down to
                        // characters 0..5, which PrintChar rejects, so for them only the cursor
                        // moves. Unlisted bytes below 32 and bytes 134..255 are dropped without
                        // moving the cursor.
                        if ((wert >= 32) && (wert <= 133))
                        {
                            if (wert >= 128) ausgabe = Convert.ToChar((int)wert - 128);
                            else ausgabe = Convert.ToChar((int)wert);
                            PrintChar(ausgabe);
                            // GotoN clamps at 79, so once the last cell is reached, further
                            // characters keep overwriting that cell.
                            GotoN(Display_Pos + 1);
                        }
                        break;
                }
            }
        }

        private void GotoN(int n)
        {
            // Clamps a linear position into 0..79; the row and column follow from dividing by 20
            // and taking the remainder.
            if (n < 0) n = 0;
            if (n > (RowCount * ColumnCount - 1)) n = RowCount * ColumnCount - 1;
            pDisplay_Pos = n;
        }
        private void GotoRC(int z, int s)
        {
            // Takes a 1-based row and column, clamps each into the grid and converts them to the
            // linear position. GotoRC(4, 25) becomes row 4, column 20, which is position 79.
            if (z < 1) z = 1;
            if (z > RowCount) z = RowCount;
            if (s < 1) s = 1;
            if (s > ColumnCount) s = ColumnCount;
            z--;
            s--;
            pDisplay_Pos = z * ColumnCount + s;
        }

        private void PrintChar(char c)
        {
            // Only characters 32..127 are written, through the column-first indexer. The cursor is
            // not moved here; ShowData advances it.
            if ((Convert.ToByte(c) >= 32) && (Convert.ToByte(c) < 128))
            {
                Int32 s, z;
                z = Display_Pos / ColumnCount;
                s = Display_Pos % ColumnCount;
                if (z >= RowCount) return;

                this[s, z] = c;
            }
        }
        #endregion
    }
}
