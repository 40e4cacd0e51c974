/*
 * Emulates a 60-column, 19-row character terminal screen for data binding. ShowData runs received
 * bytes through a small state machine: printable bytes are written at the cursor, control codes
 * move it, and ESC starts a command. Because the escape state lives in fields, a command may span
 * several bytes and even several ShowData calls. The cursor is one linear index into the row-major
 * buffer; GotoRC takes a one-based row and column, GotoN a zero-based index. Moving past the
 * bottom scrolls the buffer up one row at a time, and each stored character raises a DisplayText
 * change.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;

namespace Elstep_4_Editor.NotifyProperty
{
  public class TerminalDisplay : INotifyPropertyChanged
  {
    // Anzeigenpuffer 60*19 Zeichen.
    // Esc Y z s    absolutes Cursor-Positionieren (z-Zeilennummer; s-Spaltennummer; beide ASCII mit +32 kodiert)
    public const char Char_Esc   = '\u001b';
    public const char Char_Space = '\u0020';

    /// <summary>
    /// Display_Esc means the next byte belongs to an escape sequence. Display_Esc_Row and
    /// Display_Esc_Col first hold 1 as a marker that a row or column byte is expected, then the raw
    /// byte received.
    /// </summary>
    private bool Display_Esc;
    private int Display_Esc_Row;
    private int Display_Esc_Col;

    private const int Spalten = 60;
    private const int Zeilen = 19;

    /// <summary>
    /// Stored as [row][col], with every cell initialised to a space.
    /// </summary>
    private char[][] pDisplayContent;
    /// <summary>
    /// Linear cursor index, row * 60 + column, kept within 0..1139 by GotoN and GotoRC.
    /// </summary>
    private int pDisplay_Pos;

    public event PropertyChangedEventHandler PropertyChanged;

    private bool pEnabledCursor;
    /// <summary>
    /// Toggled by ESC e and ESC f; every set raises a change, even when the value is unchanged.
    /// </summary>
    public bool EnabledCursor
    {
      get
      {
        return pEnabledCursor;
      }
      set
      {
        pEnabledCursor = value;
        OnPropertyChanged("EnabledCursor");
      }
    }

    private Converter.DisplayContentConverter converter = new Converter.DisplayContentConverter();
    /// <summary>
    /// The setter throws, and the getter builds a new string from the whole buffer on each read.
    /// </summary>
    public string DisplayText
    {
      set
      {
        throw new NotSupportedException();
      }
      get
      {
        return (string)converter.Convert(pDisplayContent, typeof(string), null, null);
      }
    }

    private void OnPropertyChanged(string name)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(name));
      }
    }

    public int RowCount
    {
      get
      {
        return Zeilen;
      }
    }

    public int ColumnCount
    {
      get
      {
        return Spalten;
      }
    }

    public int Display_Pos
    {
      get
      {
        return pDisplay_Pos;
      }
    }

    public int MemTextSize
    {
      get
      {
        return RowCount * ColumnCount;
      }
    }

    /// <summary>
    /// Arguments are (column, row), the reverse of the storage order; only writes raise a
    /// DisplayText change.
    /// </summary>
    public char this[int col, int row]
    {
      get
      {
        return pDisplayContent[row][col];
      }
      set
      {
        pDisplayContent[row][col] = value;
        OnPropertyChanged("DisplayText");
      }
    }

    public TerminalDisplay()
    {
      pDisplayContent = new char[Zeilen][];
      for (int row_s = 0; row_s < Zeilen; row_s++)
      {
        pDisplayContent[row_s] = new char[Spalten];
        for (int col_s = 0; col_s < Spalten; col_s++)
        {
          pDisplayContent[row_s][col_s] = ' ';
        }
      }
    }

    public override string ToString()
    {
      return DisplayText;
    }

    /// <summary>
    /// Blanks every cell, homes the cursor and raises one change; any pending escape state is left
    /// as it is.
    /// </summary>
    public void Clear()
    {
      for (int row_s = 0; row_s < Zeilen; row_s++)
      {
        for (int col_s = 0; col_s < Spalten; col_s++)
        {
          pDisplayContent[row_s][col_s] = ' ';
        }
      }
      GotoN(0);
      OnPropertyChanged("DisplayText");
    }

    public void ShowData(IEnumerable<byte> data)
    {
      foreach (byte b in data)
      {
        if (Display_Esc)
        {
          Display_Esc = false;
          char c = Convert.ToChar(b);
          // A column byte of ESC Y completes the sequence. Both bytes carry an offset of 32, so
          // row byte 32 and column byte 37 lead to GotoRC(1, 6), which is index 5.
          if (Display_Esc_Col == 1)
          {
            Display_Esc_Col = Convert.ToInt32(b);
            GotoRC(Display_Esc_Row - 32 + 1, Display_Esc_Col - 32 + 1);
            continue;
          }
          switch (c)
          {
            // ESC ESC restarts the sequence, so the following byte is read as a command again.
            case Char_Esc:
              // ESC A - Cursor auf
              // ESC B - Cursor ab
              // ESC C - Cursor rechts
              // ESC D - Cursor lts
              // ESC E oder ESC H - Home
              // ESC Y z s - direkte Absolutpositionierung
              // ESC f  - cursor aus
              // ESC e  - cursor an
              Display_Esc = true;
              Display_Esc_Row = 0;
              Display_Esc_Col = 0;
              break;
            case 'A':
              // Moves up only when not in the top row; Display_Pos / ColumnCount is the zero-based
              // row, and the +1 converts it to GotoRC's one-based form.
              if (Display_Pos >= ColumnCount)
              {
                GotoRC(Display_Pos / ColumnCount - 1 + 1, Display_Pos % ColumnCount + 1);
              }
              break;
            case 'B':
              if (Display_Pos + ColumnCount < RowCount * ColumnCount)
              {
                GotoRC(Display_Pos / ColumnCount + 1 + 1, Display_Pos % ColumnCount + 1);
              }
              break;
            case 'C':
              if (Display_Pos % ColumnCount < ColumnCount - 1)
              {
                GotoRC(Display_Pos / ColumnCount + 1, Display_Pos % ColumnCount + 1 + 1);
              }
              break;
            case 'D':
              if (Display_Pos % ColumnCount > 0)
              {
                GotoRC(Display_Pos / ColumnCount + 1, Display_Pos % ColumnCount - 1 + 1);
              }
              break;
            case 'E':
              GotoN(0);
              break;
            case 'H':
              GotoN(0);
              break;
            // ESC Y only arms the parser; the row byte arrives next and falls into the default
            // branch.
            case 'Y':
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
              // After ESC Y, the first non-command byte is stored as the row and the next as the
              // column, which triggers positioning; otherwise the sequence is dropped.
              if (Display_Esc_Row == 1)
              {
                Display_Esc_Row = Convert.ToInt32(b);
                Display_Esc_Col = 1;
                Display_Esc = true;
              }
              else if (Display_Esc_Col == 1)
              {
                Display_Esc_Col = Convert.ToInt32(b);
                GotoRC(Display_Esc_Row - 32 + 1, Display_Esc_Col - 32 + 1);
              }
              break;
          }
        }
        else
        {
          switch (b)
          {
            // backspace
            case 8:
              // Backspace moves back one cell and blanks it without advancing; at index 0 it
              // blanks cell 0.
              GotoN(Display_Pos - 1);
              PrintChar(Char_Space);
              GotoN(Display_Pos);
              break;
            // line feed
            case 10:
              // Line feed keeps the column and does nothing on the last row, unlike carriage
              // return, which scrolls at the bottom.
              if (Display_Pos + ColumnCount < RowCount * ColumnCount)
              {
                GotoRC(Display_Pos / ColumnCount + 1 + 1, Display_Pos % ColumnCount + 1);
              }
              break;
            // carriage return
            case 13:
              // Row + 2 is the next line in one-based form. On the last row this gives row 20, so
              // GotoRC scrolls once and lands at index 1080.
              GotoRC(Display_Pos / ColumnCount + 2, 1);
              break;
            // escape
            case 27:
              Display_Esc = true;
              Display_Esc_Row = 0;
              Display_Esc_Col = 0;
              break;
            // tab
            case 9:
              break;
            default:
              // Bytes 128–133 fold down to 0–5, which PrintChar does not store, though the cursor
              // still advances; bytes above 133 are ignored.
              if (b >= 32 && b <= 133)
              {
                char ch;
                if (b >= 128)
                {
                  ch = Convert.ToChar(b - 128);
                }
                else
                {
                  ch = Convert.ToChar(b);
                }
                PrintChar(ch);
                // At the last cell GotoN keeps the index at 1139; the next PrintChar scrolls
                // first, so its character lands in the last column of the line that moved up.
                GotoN(Display_Pos + 1);
              }
              break;
          }
        }
      }
    }

    // goto n
    private void GotoN(int n)
    {
      // Clamps to 0..1139 and never scrolls, unlike GotoRC.
      if (n < 0)
      {
        n = 0;
      }
      if (n > RowCount * ColumnCount - 1)
      {
        n = RowCount * ColumnCount - 1;
      }
      pDisplay_Pos = n;
    }

    // goto row column
    private void GotoRC(int z, int s)
    {
      // The column is clamped to 1..60, but the row only from below; a row past 19 is handled by
      // the scroll loop, which runs while the index exceeds 1138.
      if (z < 1)
      {
        z = 1;
      }
      if (s < 1)
      {
        s = 1;
      }
      if (s > ColumnCount)
      {
        s = ColumnCount;
      }
      z--;
      s--;
      pDisplay_Pos = z * ColumnCount + s;
      // scroll
      while (pDisplay_Pos > MemTextSize - 2)
      {
        Scroll();
      }
    }

    // putchar
    private void PrintChar(char c)
    {
      // Only characters 32..127 are stored; others are dropped without moving the cursor.
      if (Convert.ToByte(c) >= 32 && Convert.ToByte(c) < 128)
      {
        int row;
        int col;
        // scroll
        while (pDisplay_Pos > MemTextSize - 2)
        {
          Scroll();
        }
        // memory position in 2d array, after scrolling
        row = Display_Pos / ColumnCount;
        col = Display_Pos % ColumnCount;
        // write to memory
        this[col, row] = c;
      }
    }

    // scroll memory
    private void Scroll()
    {
      // Moves the cursor up with the text, clamped at 0, copies each row to the one above and
      // blanks the last row; it raises no change event itself.
      pDisplay_Pos -= Spalten;
      if (pDisplay_Pos < 0)
      {
        pDisplay_Pos = 0;
      }
      for (int row = 0; row < RowCount - 1; row++)
      {
        for (int col = 0; col < ColumnCount; col++)
        {
          pDisplayContent[row][col] = pDisplayContent[row + 1][col];
        }
      }
      for (int col = 0; col < ColumnCount; col++)
      {
        pDisplayContent[RowCount - 1][col] = ' ';
      }
    }
  }
}
