/*
 * Holds a fixed read-only list of 64 function names for the encoder. Unlike the command list, it
 * does not depend on program type. Each instance creates its own array, because the field
 * initializer runs once per construction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// 関数記号
    /// </summary>
    class FunctionCode
    {

        /// <summary>
        /// Entries keep the order written here; the $-suffixed names count as separate spellings
        /// from any similar names without it.
        /// </summary>
        public ReadOnlyCollection<string> arrayData =
            Array.AsReadOnly(new string[] {
                "SPACE$","STRING$","INSTR","INPUT$",
                "ASC","MKD$","MKI$","MKS$","CVD",
                "CVS","CVI","CINT","CSNG","ERR",
                "ERL","LOC","LOF","EOF","SPC",
                "MID$","LEFT$","RIGHT$",
                "HEX$","OCT$","CHR$","LEN","VAL",
                "STR$","DATE$","TIME$","ABS","ATN",
                "COS","INT","LOG","SGN","SIN","SQR",
                "ENGERR$","PRTSTS$",
                "TRIM$","JIS$","SJIS$","KLEN",
                "TOUPPER$","TOLOWER$","ZEROSUP$","MMDOT$",
                "KETACHK","ISAN","ISANK","ISREAL","ISNUM",
                "RANGASC","RANGBIN","RANGREAL","RANGNUM",
                "GETCMD","SETPARA","ISBAR","ISKAN",
                "INKEY$","GETCMDZ","GETCMDZB"});

    }
}
