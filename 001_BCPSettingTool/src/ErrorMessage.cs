/*
 * Defines the texts of encoding error messages as string constants. Messages containing {0} are
 * composite-format templates that need one argument supplied through String.Format. The rest are
 * complete as written. Most limits come in _MAIN and _BOOT pairs that state different caps for the
 * same check; for example, labels are capped at 1000 for main and 200 for boot.
 */
using System;
using System.Text;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// エラーメッセージ定数
    /// </summary>
    class ErrorMessage
    {
        public const string IDS_ENCMSG_FAIL = "Encoding failure";
        /// <summary>
        /// {0} is the only placeholder in each formatted message, so a single argument fills it.
        /// </summary>
        public const string IDS_ENCMSG_LINEFEED = "{0} : Linefeed Error";
        public const string IDS_ENCMSG_LABEL_MAIN = "Label over 1000";
        public const string IDS_ENCMSG_LABEL_BOOT = "Label over 200";
        public const string IDS_ENCMSG_WHILE_MAIN = "WHILE over 500";
        public const string IDS_ENCMSG_WHILE_BOOT = "WHILE over 100";
        public const string IDS_ENCMSG_WEND_MAIN = "WEND over 500";
        public const string IDS_ENCMSG_WEND_BOOT = "WEND over 100";
        /// <summary>
        /// Unlike the count messages above, this one and the other {0} messages report a mismatch
        /// or a format fault tied to one inserted value.
        /// </summary>
        public const string IDS_ENCMSG_WHILE_ERR = "{0} : WHILE and WEND Error";
        public const string IDS_ENCMSG_FOR_MAIN = "FOR over 1000";
        public const string IDS_ENCMSG_FOR_BOOT = "FOR over 200";
        public const string IDS_ENCMSG_NEXT_MAIN = "NEXT over 1000";
        public const string IDS_ENCMSG_NEXT_BOOT = "NEXT over 200";
        public const string IDS_ENCMSG_FOR_ERR = "{0} : FOR and NEXT Error";
        public const string IDS_ENCMSG_LABEL_ERR = "{0} : Label or Line number Error";
        public const string IDS_ENCMSG_LENGTH_ERR = "{0} : Encoded Line Length Over Error";
        public const string IDS_ENCMSG_LINE_OVER_MAIN = "Line over 10000";
        public const string IDS_ENCMSG_LINE_OVER_BOOT = "Line over 2000";
        public const string IDS_ENCMSG_VARIABLE__OVER_MAIN = "Variable over 512";
        public const string IDS_ENCMSG_VARIABLE_OVER_BOOT = "Variable over 256";
        /// <summary>
        /// Array variables have one cap with no main/boot split.
        /// </summary>
        public const string IDS_ENCMSG_ARRAY_OVER = "Array Variable over 50";
        /// <summary>
        /// The size caps are written as decimal kilobyte figures inside the text, so changing a
        /// limit means editing this string as well.
        /// </summary>
        public const string IDS_ENCMSG_PROGSIZE_ERR_MAIN = "Encoded Program size over 204.75kbyte";
        public const string IDS_ENCMSG_PROGSIZE_ERR_BOOT = "Encoded Program size over 43.5kbyte";
    }
}
