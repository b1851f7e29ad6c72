/*
 * Holds a read-only list of BASIC-style command keywords, chosen once in the constructor by
 * program type. BEP gets one list and every other type gets another. The first 94 entries (indices
 * 0 to 93) are the same in both lists. From index 94 the lists differ: BEP continues with
 * SEARCHCMDC and ends after 99 entries, while the other list continues with SETPRTPARAM and ends
 * after 97. Callers build an instance for a type and then read arrayData.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// コマンド記号
    /// </summary>
    class CommandCode
    {

        /// <summary>
        /// Assigned only in the constructor. Array.AsReadOnly wraps the array, so entries cannot be
        /// changed through this collection, though the field itself can still be reassigned.
        /// </summary>
        public ReadOnlyCollection<string> arrayData;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="encodeType">プログラム種別</param>
        public CommandCode(BasicEncodeType encodeType)
        {
            // The choice is made once per instance, so a different program type needs a new
            // CommandCode.
            switch (encodeType)
            {
                // BEP ends with search, work-area, group-call, function-call and head-type
                // keywords that the default list does not contain.
                case BasicEncodeType.BEP:
                    arrayData =
                        Array.AsReadOnly(new string[] {
                        "SCREEN","ELSEIF","SELECT","DEFDBL","DEFINT",
                        "DEFSNG","DEFSTR","LOCATE","OPTION","SENDCMD",
                        "PRINT","RESTORE","RETURN","UNTIL","FIELD",
                        "MERGE","CHAIN","COMMON","ERROR","WIDTH",
                        "ERASE","CLEAR","WHILE","WRITE","INPUT",
                        "CLOSE","GOSUB","LIST","LOAD","SAVE",
                        "ELSE","CASE","LOOP","EXIT","LSET",
                        "RSET","NEW","OPEN","LINE","DATA",
                        "WEND","SWAP","RUN","MIDX$","CLS",
                        "GET","PUT","DEF","DIM","END",
                        "FOR","GOTO","LET","READ","REM",
                        "STOP","THEN","STEP","NEXT","DO",
                        "GO","TO","IF","USING","ON",
                        "BEEP","AS","ACCESS","OUTPUT","APPEND",
                        "RANDOM","OFF","COM","KILL","REGSTS",
                        "REGRST","PPAUSE","LED0","LED1","LED2",
                        "SELECTEND","CASEELSE","PPWAIT","RECALLGRAP","SETRESOLUT",
                        "SETZORIGIN","ZCONVUPCE","ZCONVC128","ZCONVQR","ZCONVCMD",
                        "ZCONV2D","SETZDEVNO","SETZLENGTH","SETZWIDTH","SETZRIBBON",
                        "SETZPRINTRATE","SETZMODEUNIT","SETZFNTTBL","SETZSENSOR","SEARCHCMDC",
                        "SETPRTWORK","CALLGRPCMDC","CALLFUNCC","GETPRINTERHEADTYPE"});
                    break;
                // Any value other than BEP lands here, including enum values not named in the
                // switch. This list ends with the parameter get/set keywords and SETZPROC.
                default:
                    arrayData =
                        Array.AsReadOnly(new string[] {
                        "SCREEN","ELSEIF","SELECT","DEFDBL","DEFINT",
                        "DEFSNG","DEFSTR","LOCATE","OPTION","SENDCMD",
                        "PRINT","RESTORE","RETURN","UNTIL","FIELD",
                        "MERGE","CHAIN","COMMON","ERROR","WIDTH",
                        "ERASE","CLEAR","WHILE","WRITE","INPUT",
                        "CLOSE","GOSUB","LIST","LOAD","SAVE",
                        "ELSE","CASE","LOOP","EXIT","LSET",
                        "RSET","NEW","OPEN","LINE","DATA",
                        "WEND","SWAP","RUN","MIDX$","CLS",
                        "GET","PUT","DEF","DIM","END",
                        "FOR","GOTO","LET","READ","REM",
                        "STOP","THEN","STEP","NEXT","DO",
                        "GO","TO","IF","USING","ON",
                        "BEEP","AS","ACCESS","OUTPUT","APPEND",
                        "RANDOM","OFF","COM","KILL","REGSTS",
                        "REGRST","PPAUSE","LED0","LED1","LED2",
                        "SELECTEND","CASEELSE","PPWAIT","RECALLGRAP","SETRESOLUT",
                        "SETZORIGIN","ZCONVUPCE","ZCONVC128","ZCONVQR","ZCONVCMD",
                        "ZCONV2D","SETZDEVNO","SETZLENGTH","SETZWIDTH","SETZRIBBON",
                        "SETZPRINTRATE","SETZMODEUNIT","SETZFNTTBL","SETZSENSOR","SETPRTPARAM",
                        "GETPRTPARAM","SETZPROC"});
                    break;

            }

        }

    }
}
