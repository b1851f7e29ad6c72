/*
 * Encodes a BASIC source file or a raw data file into framed blocks for the printer's BASIC area.
 * EncodeProgram reads the file and passes it to EncodeSource. EncodeSource splits it into lines
 * (SplitLines, ParseLine), codes each line and collects its variables and jump targets (Tokenize,
 * MatchKeyword), checks loop pairing, limits and labels (CheckLabels), and builds the program
 * records. CreateBlocks then cuts the result into checksummed frames. EncodeData skips the source
 * step and frames the file bytes as read; any failure returns false and keeps its text for
 * GetLastErrorMessage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// BASICプログラム／データのエンコード
    /// Turns a BASIC source (keywords from CommandCode / FunctionCode) or a data file into the
    /// blocks written to the printer's BASIC area.
    /// </summary>
    /// <remarks>
    /// Block format (the same as the Z-mode parameter block that
    /// ZModeParameterSetting.CreateZModeDownloadDataCommand builds, which is its one-block case).
    /// Each block of the file is one frame, for block numbers StartBlock .. StartBlock+UseBlock-1:
    ///   ESC "LDB;" block "," kind LF NUL                       （block: 2 digits or more, kind: 2 digits）
    ///   ESC "LP;" payload LF NUL checksum
    ///   payload  = name (12 bytes, NUL padded) + length (2 bytes, big-endian: data bytes in this block)
    ///              + 0xF0 + kind + data + 0xFF fill up to BlockSize KB
    ///   checksum = two's complement of the byte sum of the payload (payload + checksum ≡ 0 mod 256)
    ///   kind     = 00 main program, 01 system program, 02 data file
    /// A file longer than one block goes on in the next blocks, each with its own header. Data types
    /// 0-2 are stored under the names the Z mode reads (ZEBRAPRM.TXT, ZDEFAULT.TXT, DPARAM.TXT), other
    /// files under their own name. The encoder does not see the options, so the frames use the
    /// standard control codes ESC, LF, NUL.
    ///
    /// Program format (the data of a program file): one record per source line that is not blank,
    ///   length (1 byte: the whole record) + line number (2 bytes, big-endian, 0 = none) + body + 0x00,
    /// then a 0x00 that ends the program. In the body a statement keyword of CommandCode becomes
    /// 0x80 + its index in the table of the encode type, a function of FunctionCode becomes 0xFF, 0x80 +
    /// its index; strings in quotes, comments (REM, ') and everything else stay as they are.
    /// A keyword is found by scanning the table in its order (functions first) at the start of a word,
    /// and only when no letter or digit follows it ("TOTAL" is a variable, not TO + TAL).
    ///
    /// Rules (the error texts of ErrorMessage; "n :" is the source line, counted from 1):
    ///   - every line ends with CR LF (a CR or LF alone: Linefeed Error);
    ///   - a line may start with a line number (1-65535, rising) or be a label "*NAME"; a number or
    ///     *NAME after GOTO, GOSUB, THEN, ELSE, RESTORE or RETURN (or after a comma that follows one)
    ///     must exist, and a label is defined once (Label or Line number Error);
    ///   - WHILE/WEND and FOR/NEXT (at the start of a statement; NEXT I,J closes two) pair up
    ///     (WHILE and WEND Error, FOR and NEXT Error at the line that is left open or closes nothing);
    ///   - an encoded record is at most 255 bytes (Encoded Line Length Over Error);
    ///   - counts and size: main program / system program: lines 10000/2000, labels 1000/200,
    ///     WHILE and WEND 500/100 each, FOR and NEXT 1000/200 each, variables 512/256, arrays 50,
    ///     encoded size 204.75 KB / 43.5 KB.
    /// </remarks>
    public class BASICEncode
    {
        /// <summary>
        /// CreateBlocks multiplies this by 1024, so 4 gives 4096-byte payloads, 16 bytes of which
        /// are the header.
        /// </summary>
        private int BlockSize;                  // １ブロックのサイズ（KB）
        /// <summary>
        /// Selects which CommandCode table the constructor loads, so the byte a statement keyword
        /// becomes depends on it; FunctionCode is loaded the same way whatever the type.
        /// </summary>
        private BasicEncodeType EncodeType;     // エンコード種別
        /// <summary>
        /// Cleared at the start of each EncodeProgram or EncodeData call and set only by the check
        /// that fails, so it is empty after a true return.
        /// </summary>
        private string LastErrorMessage = "";   // 最後のエラー

        private const int HEADER_SIZE = 16;                 // 名前(12)+長さ(2)+0xF0+種類
        private const byte KIND_MAIN = 0;                   // メインプログラム
        private const byte KIND_SYSTEM = 1;                 // システムプログラム
        private const byte KIND_DATA = 2;                   // データ
        private const byte FUNCTION_PREFIX = 0xFF;          // 関数コードの前置
        private const int MAX_RECORD = 255;                 // エンコード後の１行の最大長
        /// <summary>
        /// Indexed 0, 1 and 2 in CreateBlocks for the frame's escape, line-end and terminator
        /// bytes.
        /// </summary>
        private static readonly byte[] CONTROL_CODE = { 0x1B, 0x0A, 0x00 };
        /// <summary>
        /// Indexed by EncodeData's DataType; a type of 3 or more falls past the end and uses the
        /// file's own name instead.
        /// </summary>
        private static readonly string[] DataFileName = { "ZEBRAPRM.TXT", "ZDEFAULT.TXT", "DPARAM.TXT" };

        // 飛び先を取るキーワード
        private static readonly string[] JumpKeyword = { "GOTO", "GOSUB", "THEN", "ELSE", "RESTORE", "RETURN" };

        /// <summary>
        /// A keyword's position in this list is its code: the entry at index k is written as the
        /// single byte 0x80 + k.
        /// </summary>
        private List<string> Commands;          // 命令（CommandCode）
        /// <summary>
        /// A function at index k is written as the two bytes 0xFF, 0x80 + k; Tokenize tries this
        /// list before Commands.
        /// </summary>
        private List<string> Functions;         // 関数（FunctionCode）

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="BlockSize">１ブロックのサイズ（KB）</param>
        /// <param name="EncodeType">エンコード種別</param>
        public BASICEncode(int BlockSize, BasicEncodeType EncodeType)
        {
            this.BlockSize = BlockSize;
            this.EncodeType = EncodeType;
            Commands = new List<string>(new CommandCode(EncodeType).arrayData);
            Functions = new List<string>(new FunctionCode().arrayData);
        }

        /// <summary>
        /// プログラムのエンコード
        /// </summary>
        /// <param name="FileName">BASICプログラムファイル</param>
        /// <param name="StartBlock">開始ブロック</param>
        /// <param name="fMainProgram">true:メインプログラム</param>
        /// <param name="Buffer">エンコード結果</param>
        /// <param name="UseBlock">使用ブロック数</param>
        public bool EncodeProgram(string FileName, int StartBlock, bool fMainProgram, out byte[] Buffer, out int UseBlock)
        {
            // The outputs are set before any step can fail, so a false return leaves Buffer null
            // and UseBlock 0.
            Buffer = null;
            UseBlock = 0;
            LastErrorMessage = "";

            // ReadFile sets the error text itself for a missing, unreadable or empty file.
            byte[] Source = ReadFile(FileName);
            if (Source == null)
            {
                return false;
            }
            byte[] Program;
            // Every false result from EncodeSource comes with LastErrorMessage already set by the
            // check that failed.
            if (EncodeSource(Source, fMainProgram, out Program) == false)
            {
                return false;
            }
            // The kind byte separates a main program (0) from a system program (1), both in the
            // LDB line and in the payload header.
            Buffer = CreateBlocks(GetStoreName(FileName), Program, StartBlock, fMainProgram ? KIND_MAIN : KIND_SYSTEM, out UseBlock);
            return true;
        }

        /// <summary>
        /// データのエンコード
        /// </summary>
        /// <param name="FileName">データファイル</param>
        /// <param name="StartBlock">開始ブロック</param>
        /// <param name="Buffer">エンコード結果</param>
        /// <param name="UseBlock">使用ブロック数</param>
        /// <param name="DataType">0:システムパラメータ 1:初期値 2:Dモード初期値 3:その他</param>
        public bool EncodeData(string FileName, int StartBlock, out byte[] Buffer, out int UseBlock, byte DataType)
        {
            Buffer = null;
            UseBlock = 0;
            LastErrorMessage = "";

            // Data files are not parsed; the bytes are framed exactly as read.
            byte[] Data = ReadFile(FileName);
            if (Data == null)
            {
                return false;
            }
            // DataType 0-2 picks a fixed printer-side name, so type 1 is stored as ZDEFAULT.TXT
            // whatever the local file is called; type 3 or higher uses GetStoreName.
            string Name = (DataType < DataFileName.Length) ? DataFileName[DataType] : GetStoreName(FileName);
            Buffer = CreateBlocks(Name, Data, StartBlock, KIND_DATA, out UseBlock);
            return true;
        }

        /// <summary>
        /// 最後のエラーメッセージ
        /// </summary>
        public string GetLastErrorMessage()
        {
            return LastErrorMessage;
        }

        #region ブロック

        /// <summary>
        /// ファイルの読み込み（読めない・空のときはエラー）
        /// </summary>
        private byte[] ReadFile(string FileName)
        {
            byte[] Data = null;
            try
            {
                // Any exception here (missing file, no access, bad path) ends up as the same null
                // result.
                Data = File.ReadAllBytes(FileName);
            }
            catch (Exception)
            {
                Data = null;
            }
            // An empty file is refused as well, so EncodeSource and CreateBlocks always get at
            // least one byte.
            if (Data == null || Data.Length == 0)
            {
                LastErrorMessage = ErrorMessage.IDS_ENCMSG_FAIL;
                return null;
            }
            return Data;
        }

        /// <summary>
        /// プリンタに保存する名前（ファイル名の大文字、12バイトまで）
        /// </summary>
        private static string GetStoreName(string FileName)
        {
            // Drops the directory and upper-cases the name; CreateBlocks later cuts it to 12
            // bytes, and Encoding.ASCII turns any non-ASCII character into '?'.
            return Path.GetFileName(FileName).ToUpper();
        }

        /// <summary>
        /// ブロックのフレームの作成
        /// </summary>
        private byte[] CreateBlocks(string Name, byte[] Data, int StartBlock, byte Kind, out int UseBlock)
        {
            // Example with BlockSize 4: BlockBytes is 4096 and PerBlock 4080, so a 10000-byte
            // input needs (10000 + 4079) / 4080 = 3 blocks, the last one carrying 10000 - 2 * 4080
            // = 1840 bytes.
            int BlockBytes = BlockSize * 1024;
            int PerBlock = BlockBytes - HEADER_SIZE;
            // Rounds up; Math.Max keeps one block even for zero-length data.
            UseBlock = Math.Max(1, (Data.Length + PerBlock - 1) / PerBlock);

            // The new array starts zeroed, so a name shorter than 12 bytes stays NUL padded, while
            // a longer one is cut at 12.
            byte[] NameBytes = new byte[12];
            byte[] Work = Encoding.ASCII.GetBytes(Name);
            Array.Copy(Work, NameBytes, Math.Min(Work.Length, 12));

            List<byte> Buffer = new List<byte>();
            for (int Block = 0; Block < UseBlock; Block++)
            {
                int Offset = Block * PerBlock;
                int Length = Math.Min(PerBlock, Data.Length - Offset);

                // The whole payload is pre-filled with 0xFF, so everything after this block's
                // data, including the unused tail of the last block, is fill.
                byte[] Payload = new byte[BlockBytes];
                for (int i = 0; i < BlockBytes; i++)
                {
                    Payload[i] = 0xFF;
                }
                Array.Copy(NameBytes, 0, Payload, 0, 12);
                // Big-endian count of data bytes in this block; 1840 becomes 0x07, 0x30.
                Payload[12] = (byte)(Length / 256);
                Payload[13] = (byte)(Length % 256);
                Payload[14] = 0xF0;
                Payload[15] = Kind;
                Array.Copy(Data, Offset, Payload, HEADER_SIZE, Length);

                // Byte addition wraps, so CheckSum ends as the payload sum mod 256; negating it
                // makes payload plus checksum 0 mod 256, e.g. a sum ending in 0x34 gives 0xCC.
                byte CheckSum = 0;
                foreach (byte b in Payload)
                {
                    CheckSum += b;
                }
                CheckSum = (byte)(0 - CheckSum);

                Buffer.Add(CONTROL_CODE[0]);
                // "00" pads to at least two digits: start block 5, second block, kind 2 gives
                // "LDB;06,02", and block numbers from 100 take three digits.
                Buffer.AddRange(Encoding.ASCII.GetBytes(string.Format("LDB;{0:00},{1:00}", StartBlock + Block, Kind)));
                Buffer.Add(CONTROL_CODE[1]);
                Buffer.Add(CONTROL_CODE[2]);
                Buffer.Add(CONTROL_CODE[0]);
                Buffer.AddRange(Encoding.ASCII.GetBytes("LP;"));
                Buffer.AddRange(Payload);
                Buffer.Add(CONTROL_CODE[1]);
                Buffer.Add(CONTROL_CODE[2]);
                // The checksum is sent after the LP line's LF NUL as a raw byte; only the payload
                // is summed, not the frame text.
                Buffer.Add(CheckSum);
            }
            return Buffer.ToArray();
        }

        #endregion

        #region プログラム

        /// <summary>
        /// ソース１行の解析結果
        /// </summary>
        private class SourceLine
        {
            /// <summary>
            /// Counts every physical line, blank ones included, so error messages match the line as
            /// seen in an editor.
            /// </summary>
            public int LineNo;                      // ファイルの行（1〜）
            public int Number;                      // 行番号（0:なし）
            public string Label;                    // ラベル行の名前（null:ラベル行でない）
            /// <summary>
            /// Holds the trimmed source text after ParseLine; Tokenize replaces it with the coded
            /// bytes, which the record loop then writes out.
            /// </summary>
            public List<byte> Body = new List<byte>();
            /// <summary>
            /// Filled only by Tokenize; line numbers are stored in plain decimal so they compare
            /// equal to Number.ToString() in CheckLabels.
            /// </summary>
            public List<string> Targets = new List<string>();   // 飛び先（"*NAME"または行番号）
        }

        /// <summary>
        /// ソースのエンコード
        /// </summary>
        private bool EncodeSource(byte[] Source, bool fMain, out byte[] Program)
        {
            Program = null;

            // Receives only the non-blank lines, in file order.
            List<SourceLine> Lines = new List<SourceLine>();
            if (SplitLines(Source, Lines) == false)
            {
                return false;
            }
            if (Lines.Count > (fMain ? 10000 : 2000))
            {
                LastErrorMessage = fMain ? ErrorMessage.IDS_ENCMSG_LINE_OVER_MAIN : ErrorMessage.IDS_ENCMSG_LINE_OVER_BOOT;
                return false;
            }

            // Both dictionaries serve as sets keyed by upper-cased name with its type sign, so A,
            // A$ and A% are three variables, and an array is counted apart from a plain variable
            // of the same name.
            Dictionary<string, bool> Variables = new Dictionary<string, bool>();
            Dictionary<string, bool> Arrays = new Dictionary<string, bool>();
            // Each stack holds the source line of an open WHILE or FOR; WEND and NEXT pop the most
            // recent one, matching the innermost loop first.
            Stack<int> WhileLines = new Stack<int>();
            Stack<int> ForLines = new Stack<int>();
            int WhileCount = 0, WendCount = 0, ForCount = 0, NextCount = 0;
            foreach (SourceLine Line in Lines)
            {
                // Label lines are never tokenized: their Body stays the raw "*NAME" text and they
                // add no targets, loops or variables.
                if (Line.Label != null)
                {
                    continue;
                }
                // Tokenize also rewrites Line.Body and fills Line.Targets, which the record loop
                // and CheckLabels below depend on, so it must run on every non-label line first.
                List<Token> Tokens = Tokenize(Line);
                // Each line begins at a statement top, so a WHILE right after the line number
                // counts.
                bool fStatementTop = true;
                for (int t = 0; t < Tokens.Count; t++)
                {
                    Token Tk = Tokens[t];
                    string Keyword = Tk.Keyword;
                    if (Tk.Kind == TokenKind.Name)
                    {
                        if (Tk.fArray)
                        {
                            Arrays[Tk.Text] = true;
                        }
                        else
                        {
                            Variables[Tk.Text] = true;
                        }
                    }
                    // Only keywords at a statement top touch the loop stacks; function tokens
                    // carry a null Keyword and never do.
                    if (Keyword != null && fStatementTop)
                    {
                        if (Keyword == "WHILE")
                        {
                            WhileCount++;
                            WhileLines.Push(Line.LineNo);
                        }
                        else if (Keyword == "WEND")
                        {
                            WendCount++;
                            if (WhileLines.Count == 0)
                            {
                                LastErrorMessage = string.Format(ErrorMessage.IDS_ENCMSG_WHILE_ERR, Line.LineNo);
                                return false;
                            }
                            WhileLines.Pop();
                        }
                        else if (Keyword == "FOR")
                        {
                            ForCount++;
                            ForLines.Push(Line.LineNo);
                        }
                        else if (Keyword == "NEXT")
                        {
                            NextCount++;
                            // NEXT I,J は２つのループを閉じる
                            int Close = 1;
                            // Counts the commas of this NEXT up to the next ':'; "NEXT I,J" gives
                            // Close 2 and pops two FOR entries, a bare NEXT pops one.
                            for (int n = t + 1; n < Tokens.Count && Tokens[n].Kind != TokenKind.Separator; n++)
                            {
                                if (Tokens[n].Kind == TokenKind.Other && Tokens[n].Text == ",")
                                {
                                    Close++;
                                }
                            }
                            for (int n = 0; n < Close; n++)
                            {
                                if (ForLines.Count == 0)
                                {
                                    // The error is reported at the NEXT line that finds no FOR
                                    // left to close.
                                    LastErrorMessage = string.Format(ErrorMessage.IDS_ENCMSG_FOR_ERR, Line.LineNo);
                                    return false;
                                }
                                ForLines.Pop();
                            }
                        }
                    }
                    // 文の先頭：行頭、":"の後、THEN/ELSEの後
                    fStatementTop = (Tk.Kind == TokenKind.Separator) || Keyword == "THEN" || Keyword == "ELSE";
                }
                // These limits are checked after each line, so the error comes at the first line
                // that goes over; the counts are totals of keywords seen, not nesting depth.
                if (WhileCount > (fMain ? 500 : 100))
                {
                    LastErrorMessage = fMain ? ErrorMessage.IDS_ENCMSG_WHILE_MAIN : ErrorMessage.IDS_ENCMSG_WHILE_BOOT;
                    return false;
                }
                if (WendCount > (fMain ? 500 : 100))
                {
                    LastErrorMessage = fMain ? ErrorMessage.IDS_ENCMSG_WEND_MAIN : ErrorMessage.IDS_ENCMSG_WEND_BOOT;
                    return false;
                }
                if (ForCount > (fMain ? 1000 : 200))
                {
                    LastErrorMessage = fMain ? ErrorMessage.IDS_ENCMSG_FOR_MAIN : ErrorMessage.IDS_ENCMSG_FOR_BOOT;
                    return false;
                }
                if (NextCount > (fMain ? 1000 : 200))
                {
                    LastErrorMessage = fMain ? ErrorMessage.IDS_ENCMSG_NEXT_MAIN : ErrorMessage.IDS_ENCMSG_NEXT_BOOT;
                    return false;
                }
                if (Variables.Count > (fMain ? 512 : 256))
                {
                    LastErrorMessage = fMain ? ErrorMessage.IDS_ENCMSG_VARIABLE__OVER_MAIN : ErrorMessage.IDS_ENCMSG_VARIABLE_OVER_BOOT;
                    return false;
                }
                if (Arrays.Count > 50)
                {
                    LastErrorMessage = ErrorMessage.IDS_ENCMSG_ARRAY_OVER;
                    return false;
                }
            }
            // A loop still open at the end is reported at the line of the last one opened, the top
            // of the stack.
            if (WhileLines.Count > 0)
            {
                LastErrorMessage = string.Format(ErrorMessage.IDS_ENCMSG_WHILE_ERR, WhileLines.Peek());
                return false;
            }
            if (ForLines.Count > 0)
            {
                LastErrorMessage = string.Format(ErrorMessage.IDS_ENCMSG_FOR_ERR, ForLines.Peek());
                return false;
            }
            // CheckLabels relies on the Targets that Tokenize collected in the loop above.
            if (CheckLabels(Lines, fMain) == false)
            {
                return false;
            }

            // レコードの作成
            List<byte> Code = new List<byte>();
            foreach (SourceLine Line in Lines)
            {
                // Example: "10 PRINT A" leaves a body of three bytes (the PRINT code, a blank,
                // 'A'), so Length = 1 + 2 + 3 + 1 = 7 and the record is 07 00 0A, code, 20 41 00;
                // a label line gets line number 0.
                int Length = 1 + 2 + Line.Body.Count + 1;
                if (Length > MAX_RECORD)
                {
                    LastErrorMessage = string.Format(ErrorMessage.IDS_ENCMSG_LENGTH_ERR, Line.LineNo);
                    return false;
                }
                Code.Add((byte)Length);
                Code.Add((byte)(Line.Number / 256));
                Code.Add((byte)(Line.Number % 256));
                Code.AddRange(Line.Body);
                Code.Add(0x00);
            }
            // A zero where the next record's length would be ends the program; the size check
            // below includes it.
            Code.Add(0x00);

            if (Code.Count > (fMain ? 209664 : 44544))
            {
                LastErrorMessage = fMain ? ErrorMessage.IDS_ENCMSG_PROGSIZE_ERR_MAIN : ErrorMessage.IDS_ENCMSG_PROGSIZE_ERR_BOOT;
                return false;
            }
            Program = Code.ToArray();
            return true;
        }

        /// <summary>
        /// 行への分割（改行はCR LF、空行は除く）と行番号・ラベルの取り出し
        /// </summary>
        private bool SplitLines(byte[] Source, List<SourceLine> Lines)
        {
            // Advances for every physical line, blank ones too.
            int LineNo = 1;
            int Start = 0;
            // Last line number kept; starting at 0 lets the first number be any value from 1.
            int Previous = 0;
            // Runs one step past the end so that text after the last CR LF is taken as a final
            // line even without a line end.
            for (int i = 0; i <= Source.Length; i++)
            {
                bool fEnd = (i == Source.Length);
                if (!fEnd && Source[i] != 0x0D && Source[i] != 0x0A)
                {
                    continue;
                }
                // A break is valid only as CR directly followed by LF; an LF alone, a CR at the
                // very end, or a CR followed by anything else fails at the current line.
                if (!fEnd && (Source[i] == 0x0A || i + 1 >= Source.Length || Source[i + 1] != 0x0A))
                {
                    // CRだけ、またはLFだけ
                    LastErrorMessage = string.Format(ErrorMessage.IDS_ENCMSG_LINEFEED, LineNo);
                    return false;
                }
                SourceLine Line = ParseLine(Source, Start, i - Start, LineNo);
                if (Line == null)
                {
                    return false;
                }
                // Lines empty after trimming are dropped here, though LineNo still advances.
                if (Line.Label != null || Line.Number != 0 || Line.Body.Count > 0)
                {
                    if (Line.Number != 0)
                    {
                        // Numbers must rise strictly: 10 followed by 10 or by 5 fails, using the
                        // label and line number error text.
                        if (Line.Number <= Previous)
                        {
                            LastErrorMessage = string.Format(ErrorMessage.IDS_ENCMSG_LABEL_ERR, LineNo);
                            return false;
                        }
                        Previous = Line.Number;
                    }
                    Lines.Add(Line);
                }
                LineNo++;
                // At a CR this skips the LF already checked; at the end it pushes i past
                // Source.Length so the loop stops.
                i++;                // LFを飛ばす
                Start = i + 1;
            }
            return true;
        }

        /// <summary>
        /// １行の行番号・ラベルの取り出し（本体は前後の空白を除いて残す）
        /// </summary>
        private SourceLine ParseLine(byte[] Source, int Start, int Length, int LineNo)
        {
            SourceLine Line = new SourceLine();
            Line.LineNo = LineNo;

            int End = Start + Length;
            // Only spaces and tabs are trimmed, from both ends.
            while (Start < End && IsBlank(Source[Start]))
            {
                Start++;
            }
            while (End > Start && IsBlank(Source[End - 1]))
            {
                End--;
            }
            if (Start < End && Source[Start] == '*')
            {
                // ラベル行
                string Name = ReadWord(Source, Start + 1, End);
                // Everything after '*' must be a single word of letters, digits and '.': "*LOOP"
                // is accepted, "*LOOP 10" or a lone "*" is not.
                if (Name.Length == 0 || Start + 1 + Name.Length != End)
                {
                    LastErrorMessage = string.Format(ErrorMessage.IDS_ENCMSG_LABEL_ERR, LineNo);
                    return null;
                }
                // Upper-cased so that "*loop" here and "*LOOP" in a jump name the same label.
                Line.Label = "*" + Name.ToUpper();
                // The record still stores the label text as written.
                for (int i = Start; i < End; i++)
                {
                    Line.Body.Add(Source[i]);
                }
                return Line;
            }
            int p = Start;
            while (p < End && IsDigit(Source[p]))
            {
                p++;
            }
            // Leading digits are a line number; "10PRINT A" gives Number 10 and body "PRINT A".
            if (p > Start)
            {
                int Number;
                // 0, 65536 and a digit run too long for int all fail here.
                if (!int.TryParse(Encoding.ASCII.GetString(Source, Start, p - Start), out Number) || Number < 1 || Number > 65535)
                {
                    LastErrorMessage = string.Format(ErrorMessage.IDS_ENCMSG_LABEL_ERR, LineNo);
                    return null;
                }
                Line.Number = Number;
                while (p < End && IsBlank(Source[p]))
                {
                    p++;
                }
                Start = p;
            }
            for (int i = Start; i < End; i++)
            {
                Line.Body.Add(Source[i]);
            }
            return Line;
        }

        /// <summary>
        /// ラベル・行番号の確認（重複、数、飛び先の有無）
        /// </summary>
        private bool CheckLabels(List<SourceLine> Lines, bool fMain)
        {
            // One set holds both label names ("*NAME") and line numbers in decimal ("10"), since a
            // jump target can be either.
            Dictionary<string, bool> Labels = new Dictionary<string, bool>();
            int LabelCount = 0;
            foreach (SourceLine Line in Lines)
            {
                if (Line.Label != null)
                {
                    if (Labels.ContainsKey(Line.Label))
                    {
                        LastErrorMessage = string.Format(ErrorMessage.IDS_ENCMSG_LABEL_ERR, Line.LineNo);
                        return false;
                    }
                    Labels[Line.Label] = true;
                    // Only labels count toward this limit; line numbers are already unique because
                    // SplitLines requires them to rise.
                    if (++LabelCount > (fMain ? 1000 : 200))
                    {
                        LastErrorMessage = fMain ? ErrorMessage.IDS_ENCMSG_LABEL_MAIN : ErrorMessage.IDS_ENCMSG_LABEL_BOOT;
                        return false;
                    }
                }
                if (Line.Number != 0)
                {
                    Labels[Line.Number.ToString()] = true;
                }
            }
            // Targets are checked only after all definitions are collected, so a jump forward to a
            // later label or line is accepted.
            foreach (SourceLine Line in Lines)
            {
                foreach (string Target in Line.Targets)
                {
                    if (!Labels.ContainsKey(Target))
                    {
                        LastErrorMessage = string.Format(ErrorMessage.IDS_ENCMSG_LABEL_ERR, Line.LineNo);
                        return false;
                    }
                }
            }
            return true;
        }

        #endregion

        #region 字句

        /// <summary>
        /// Name feeds the variable counts, Separator marks a statement top, and Other includes the
        /// "," that NEXT counts.
        /// </summary>
        private enum TokenKind
        {
            Keyword,        // 命令・関数
            Name,           // 変数
            Separator,      // ":"（文の区切り）
            Other,          // 数値・文字列・記号・注釈
        }

        /// <summary>
        /// One entry per item Tokenize reads; the coded bytes go into the body separately, so Text
        /// is used only for counting and matching.
        /// </summary>
        private class Token
        {
            public TokenKind Kind;
            public string Text;
            public string Keyword;          // 命令名（関数はnull）
            public bool fArray;             // 配列変数
        }

        /// <summary>
        /// 行本体のキーワードのコード化（Line.Bodyを置き換える）と、変数・飛び先の取り出し
        /// </summary>
        private List<Token> Tokenize(SourceLine Line)
        {
            List<Token> Tokens = new List<Token>();
            // Works on a copy of the trimmed text; Body collects the coded output and replaces
            // Line.Body at the end.
            byte[] Src = Line.Body.ToArray();
            List<byte> Body = new List<byte>();
            bool fData = false;             // DATA文の中（変数を数えない）
            bool fJump = false;             // 飛び先を取るキーワードの後
            int p = 0;
            while (p < Src.Length)
            {
                byte c = Src[p];
                if (c == '"')
                {
                    // 文字列
                    int e = p + 1;
                    // An unclosed string runs to the end of the line, so nothing after a stray
                    // quote is coded.
                    while (e < Src.Length && Src[e] != '"')
                    {
                        e++;
                    }
                    e = Math.Min(e + 1, Src.Length);
                    AddRaw(Body, Src, p, e);
                    // Quoted text is not scanned for keywords, and a string ends any jump list.
                    Tokens.Add(new Token { Kind = TokenKind.Other, Text = "\"" });
                    fJump = false;
                    p = e;
                }
                else if (c == '\'')
                {
                    // 注釈
                    AddRaw(Body, Src, p, Src.Length);
                    break;
                }
                else if (c == ':')
                {
                    Body.Add(c);
                    Tokens.Add(new Token { Kind = TokenKind.Separator, Text = ":" });
                    // A ':' starts a new statement, ending DATA and any jump list.
                    fData = false;
                    fJump = false;
                    p++;
                }
                else if (c == '*' && fJump && p + 1 < Src.Length && IsLetter(Src[p + 1]))
                {
                    // ラベルの参照
                    string Name = ReadWord(Src, p + 1, Src.Length);
                    // "GOTO *loop" records the target "*LOOP", while the bytes of the reference
                    // stay as written.
                    Line.Targets.Add("*" + Name.ToUpper());
                    AddRaw(Body, Src, p, p + 1 + Name.Length);
                    Tokens.Add(new Token { Kind = TokenKind.Other, Text = "*" + Name });
                    p += 1 + Name.Length;
                }
                else if (IsDigit(c) || (c == '.' && p + 1 < Src.Length && IsDigit(Src[p + 1])))
                {
                    int e = ReadNumber(Src, p);
                    string Number = Encoding.ASCII.GetString(Src, p, e - p);
                    // After a jump keyword every number is a target; int.TryParse turns "0010"
                    // into "10" so it matches a line defined as 10, while "1.5" stays as text and
                    // matches no key.
                    if (fJump)
                    {
                        int Value;
                        Line.Targets.Add(int.TryParse(Number, out Value) ? Value.ToString() : Number);
                    }
                    AddRaw(Body, Src, p, e);
                    Tokens.Add(new Token { Kind = TokenKind.Other, Text = Number });
                    p = e;
                }
                else if (c == '&' && p + 1 < Src.Length && IsLetter(Src[p + 1]))
                {
                    // &H1F などの定数
                    int e = p + 1;
                    while (e < Src.Length && (IsLetter(Src[e]) || IsDigit(Src[e])))
                    {
                        e++;
                    }
                    AddRaw(Body, Src, p, e);
                    Tokens.Add(new Token { Kind = TokenKind.Other, Text = "&" });
                    fJump = false;
                    p = e;
                }
                else if (IsLetter(c))
                {
                    int Index;
                    // Functions are tried first, so a word found in both tables gets the function
                    // code.
                    string Keyword = MatchKeyword(Functions, Src, p, out Index);
                    if (Keyword != null)
                    {
                        Body.Add(FUNCTION_PREFIX);
                        Body.Add((byte)(0x80 + Index));
                        Tokens.Add(new Token { Kind = TokenKind.Keyword, Text = Keyword });
                        fJump = false;
                        // p moves only past the keyword, so what follows it, such as the "(" of a
                        // call, is handled on the next pass.
                        p += Keyword.Length;
                        continue;
                    }
                    Keyword = MatchKeyword(Commands, Src, p, out Index);
                    if (Keyword != null)
                    {
                        Body.Add((byte)(0x80 + Index));
                        Tokens.Add(new Token { Kind = TokenKind.Keyword, Text = Keyword, Keyword = Keyword });
                        p += Keyword.Length;
                        // After REM the rest of the line is copied raw, ':' included, so no
                        // further statement is seen on this line.
                        if (Keyword == "REM")
                        {
                            AddRaw(Body, Src, p, Src.Length);
                            break;
                        }
                        if (Keyword == "DATA")
                        {
                            fData = true;
                        }
                        // A jump keyword opens a target list; any other command closes it.
                        fJump = Array.IndexOf(JumpKeyword, Keyword) >= 0;
                        continue;
                    }
                    // 変数名（英字・数字・"."と型の記号）
                    string Name = ReadWord(Src, p, Src.Length);
                    int e = p + Name.Length;
                    // At most one type sign is taken, so "N$" and "N%" are separate names.
                    if (e < Src.Length && (Src[e] == '$' || Src[e] == '%' || Src[e] == '!' || Src[e] == '#'))
                    {
                        e++;
                    }
                    int n = e;
                    // Blanks are skipped when looking for "(", so "A (1)" counts as array A just
                    // like "A(1)".
                    while (n < Src.Length && IsBlank(Src[n]))
                    {
                        n++;
                    }
                    AddRaw(Body, Src, p, e);
                    // Words inside DATA are values, not variables, so they are not counted.
                    if (!fData)
                    {
                        Tokens.Add(new Token
                        {
                            Kind = TokenKind.Name,
                            Text = Encoding.ASCII.GetString(Src, p, e - p).ToUpper(),
                            fArray = (n < Src.Length && Src[n] == '(')
                        });
                    }
                    fJump = false;
                    p = e;
                }
                else
                {
                    Body.Add(c);
                    // Blanks add no token and leave fJump as it is, so "GOTO   100" still records
                    // 100.
                    if (!IsBlank(c))
                    {
                        Tokens.Add(new Token { Kind = TokenKind.Other, Text = ((char)c).ToString() });
                        // ON X GOTO 10,20 の","の後も飛び先
                        if (c != ',')
                        {
                            fJump = false;
                        }
                    }
                    p++;
                }
            }
            // From here on Line.Body holds the coded bytes that EncodeSource writes into the
            // record.
            Line.Body = Body;
            return Tokens;
        }

        /// <summary>
        /// テーブル順の前方一致（後に英字・数字が続くときは一致としない）
        /// </summary>
        private static string MatchKeyword(List<string> Table, byte[] Src, int p, out int Index)
        {
            // The first table entry that matches wins.
            for (Index = 0; Index < Table.Count; Index++)
            {
                string Keyword = Table[Index];
                if (p + Keyword.Length > Src.Length)
                {
                    continue;
                }
                bool fMatch = true;
                for (int i = 0; i < Keyword.Length && fMatch; i++)
                {
                    // Source characters are upper-cased before comparing, so the case written in
                    // the source does not matter against an upper-case entry.
                    fMatch = char.ToUpperInvariant((char)Src[p + i]) == Keyword[i];
                }
                if (!fMatch)
                {
                    continue;
                }
                int e = p + Keyword.Length;
                // An entry ending in "$" needs no boundary check; for others a following letter or
                // digit rejects this entry and the scan goes on, so a later, longer entry can
                // still match.
                if (Keyword.EndsWith("$") || e >= Src.Length || !(IsLetter(Src[e]) || IsDigit(Src[e])))
                {
                    return Keyword;
                }
            }
            // Index is -1 on no match; callers read it only after a non-null result.
            Index = -1;
            return null;
        }

        /// <summary>
        /// Takes letters, digits and '.', without a type sign; returns "" when p does not start
        /// such a word.
        /// </summary>
        private static string ReadWord(byte[] Src, int p, int End)
        {
            int e = p;
            while (e < End && (IsLetter(Src[e]) || IsDigit(Src[e]) || Src[e] == '.'))
            {
                e++;
            }
            return Encoding.ASCII.GetString(Src, p, e - p);
        }

        /// <summary>
        /// Example "1.5E+3#": digits and the dot run up to E, then "E+" and the digit 3 are taken,
        /// then the '#' sign, returning the index after '#'; an E followed by neither a digit nor a
        /// sign stops the number.
        /// </summary>
        private static int ReadNumber(byte[] Src, int p)
        {
            while (p < Src.Length && (IsDigit(Src[p]) || Src[p] == '.'))
            {
                p++;
            }
            // 指数部
            if (p + 1 < Src.Length && (Src[p] == 'E' || Src[p] == 'e' || Src[p] == 'D' || Src[p] == 'd')
                && (IsDigit(Src[p + 1]) || Src[p + 1] == '+' || Src[p + 1] == '-'))
            {
                p += 2;
                while (p < Src.Length && IsDigit(Src[p]))
                {
                    p++;
                }
            }
            if (p < Src.Length && (Src[p] == '%' || Src[p] == '!' || Src[p] == '#'))
            {
                p++;
            }
            return p;
        }

        /// <summary>
        /// Copies Src[Start] up to, but not including, Src[End].
        /// </summary>
        private static void AddRaw(List<byte> Body, byte[] Src, int Start, int End)
        {
            for (int i = Start; i < End; i++)
            {
                Body.Add(Src[i]);
            }
        }

        /// <summary>
        /// ASCII letters only, so bytes of other encodings are copied one by one through Tokenize's
        /// last branch.
        /// </summary>
        private static bool IsLetter(byte c)
        {
            return (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z');
        }

        private static bool IsDigit(byte c)
        {
            return c >= '0' && c <= '9';
        }

        /// <summary>
        /// Only space and tab count as blanks; other control bytes become Other tokens.
        /// </summary>
        private static bool IsBlank(byte c)
        {
            return c == ' ' || c == '\t';
        }

        #endregion
    }
}
