/*
 * Converts between the S-mode settings on screen and a framed command text, guided by a list of
 * SModeParameter entries. Each entry links a command name, a value type and a section to a screen
 * item title. CreateCommand reads the controls and groups the lines into CA and SB sections, each
 * with a length prefix, inside an outer PA block. DivedResponsData checks that frame, resets the
 * screen to defaults and writes each received line back to its control through SetSModeRespData.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace BCP_Setting_Tool.Emulation
{
    /// <summary>
    /// SモードパラメータのJSONデータのオブジェクトクラス
    /// </summary>
    [DataContract]
    public class SModeParameter
    {
        /// <summary>
        /// Command is the name before the colon in each line, and Type chooses how the value is
        /// formatted. Section must be CA or SB for the line to be used, and Title finds the screen
        /// item.
        /// </summary>
        [DataMember(Name = "Command")]
        public string Command { get; set; }
        [DataMember(Name = "type")]
        public string Type { get; set; }
        [DataMember(Name = "Section")]
        public string Section { get; set; }
        [DataMember(Name = "Title")]
        public string Title { get; set; }
    }

    /// <summary>
    /// Sモードパラメータのクラス
    /// </summary>
    public class SModeCommand
    {
        /// <summary>
        /// 初期設定
        /// </summary>
        public string CreateCommand(List<SModeParameter> sModeParam, Form1 form)
        {
            string Command = "";
            string section_CA_Command = "";
            string section_SB_Command = "";
            // An entry adds nothing when its title has no item, its type is unknown or its section
            // is neither CA nor SB.
            foreach (SModeParameter Parameter in sModeParam)
            {
                // 設定コマンドを作成。
                ItemData Item = form.AppConfig.GetItemDataByTitle(Parameter.Title);
                if (Item != null)
                {
                    string strCommand = "";
                    switch (Parameter.Type)
                    {
                        case "SELECTCODE":
                            {
                                // A combo box with no selection counts as its first entry.
                                int iIndex = (((ComboBox)Item.ItemControl).SelectedIndex >= 0) ? ((ComboBox)Item.ItemControl).SelectedIndex : 0;
                                strCommand = Parameter.Command + ":" + Item.selectItem[iIndex].iCode.ToString();
                            }
                            break;
                        case "SELECTASCII":
                            {
                                int iIndex = (((ComboBox)Item.ItemControl).SelectedIndex >= 0) ? ((ComboBox)Item.ItemControl).SelectedIndex : 0;
                                // Sends the code plus 10 in hexadecimal: code 5 gives 15, sent as
                                // F, and code 0 gives A. ToAsciiIndex reverses this.
                                strCommand = Parameter.Command + ":" + (Item.selectItem[iIndex].iCode + 10).ToString("X");
                            }
                            break;
                        case "NUMERICx60":
                            // Sends the control value times 60, so 3 becomes 180. SetSModeRespData
                            // divides by 60 on the way back.
                            strCommand = Parameter.Command + ":" + (((int)((NumericUpDown)Item.ItemControl).Value) * 60).ToString();
                            break;
                        case "NUMERIC":
                            strCommand = Parameter.Command + ":" + ((int)((NumericUpDown)Item.ItemControl).Value).ToString();
                            break;
                        default:
                            break;
                    }
                    if (strCommand != "")
                    {
                        if (Parameter.Section == "CA")
                        {
                            section_CA_Command += strCommand + "\r\n";
                        }
                        else if (Parameter.Section == "SB")
                        {
                            section_SB_Command += (strCommand + "\r\n");
                        }
                    }
                }
            }
            if (section_CA_Command != "")
            {
                // Each section carries its name and the character count of its lines, CRLFs
                // included. One line X:1 plus CRLF is 5 characters, giving CA,5, followed by that
                // line.
                Command = "CA," + section_CA_Command.Length.ToString() + "," + section_CA_Command;
            }
            if (section_SB_Command != "")
            {
                if (Command != "")
                {
                    Command += ",";
                }
                Command += "SB," + section_SB_Command.Length.ToString() + "," + section_SB_Command;
            }
            if (Command != "")
            {
                // The outer block adds the 0x12 character, PA and the length of everything after
                // it. The 10-character CA,5,X:1 plus CRLF becomes 0x12, PA,10, and then that text,
                // 17 characters in all. With no lines an empty string is returned.
                return ((char)0x12) + "PA," + Command.Length.ToString() + "," + Command;
            }
            else
            {
                return Command;
            }
        }

        /// <summary>
        /// レスポンスを画面に反映させる
        /// </summary>
        /// <param name="sData">レスポンスデータ</param>
        public bool DivedResponsData(string ReceiveData, List<SModeParameter> sModeParam, Form1 form)
        {
            // 受信データのチェック DC2 PA,[長さ],.....
            if (ChekSModeImportData(ReceiveData) == "")
            {
                // Text without the PA frame or with a mismatched length returns false before the
                // screen is touched.
                return false;
            }
            // Every item is reset first, so any setting missing from the text ends up at its
            // default.
            form.ViewPanelCtrl.SetDefaultViewAllItem(form.GetViewData());
            string[] SplitData = ReceiveData.Split(',');
            int iCAIndex = Array.IndexOf(SplitData, "CA");
            int iSBIndex = Array.IndexOf(SplitData, "SB");
            // CreateCommand omits a section that has no lines, so one of CA and SB is enough. Data
            // with neither is refused here, after the screen has been reset to defaults.
            if (iCAIndex < 0 && iSBIndex < 0)
            {
                return false;
            }

            // 改行で分割
            char[] RS = { (char)0x0D, (char)0x0A };
            if (iCAIndex >= 0)
            {
                // After splitting on commas, a section's lines are the element two past its name,
                // beyond the length field. Splitting on CR and LF separately leaves empty pieces,
                // which are skipped.
                string[] CACommand = SplitData[iCAIndex + 2].Split(RS);
                foreach (string line in CACommand)
                {
                    if (line != "")
                    {
                        // Each line must have the form name:value. The name is matched against
                        // Command within the same section.
                        string[] EachLine = line.Split(':');
                        SetSModeRespData(sModeParam, form, EachLine[0], EachLine[1], "CA");
                    }
                }
            }
            if (iSBIndex >= 0)
            {
                string[] SBCommand = SplitData[iSBIndex + 2].Split(RS);
                foreach (string line in SBCommand)
                {
                    if (line != "")
                    {
                        string[] EachLine = line.Split(':');
                        SetSModeRespData(sModeParam, form, EachLine[0], EachLine[1], "SB");
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 各アイテムデータの設定
        /// </summary>
        /// <param name="sModeParam">sModeParamファイルの内容</param>
        /// <param name="form">親フォーム</param>
        /// <param name="ItemName">検索項目名</param>
        /// <param name="Data">データ</param>
        private void SetSModeRespData(List<SModeParameter> sModeParam, Form1 form, string ItemName, string Data, string Section)
        {
            // Any exception, such as a value outside the NumericUpDown range, is caught, and the
            // item keeps its previous value.
            try
            {
                // Only the first entry with a matching command and section and an existing item is
                // applied, and the method returns right after it.
                foreach (SModeParameter Parameter in sModeParam)
                {
                    if (Parameter.Command == ItemName && Parameter.Section == Section)
                    {
                        ItemData Item = form.AppConfig.GetItemDataByTitle(Parameter.Title);
                        if (Item != null)
                        {
                            int iData = ToInteger(Data);
                            switch (Parameter.Type)
                            {
                                case "SELECTCODE":
                                    // -999999 marks text that did not parse, and the control is
                                    // left unchanged. If several entries share the code, the last
                                    // one is selected.
                                    if (iData ==-999999){break;}
                                    for (int i = 0; i < Item.selectItem.Count; i++)
                                    {
                                        if (Item.selectItem[i].iCode == iData)
                                        {
                                            ((ComboBox)Item.ItemControl).SelectedIndex = i;
                                        }
                                    }
                                    break;
                                case "SELECTASCII":
                                    // The value is read as hexadecimal minus 10, so F selects the
                                    // entry with code 5.
                                    iData = ToAsciiIndex(Data);
                                    if (iData == -999999) { break; }
                                    for (int i = 0; i < Item.selectItem.Count; i++)
                                    {
                                        if (Item.selectItem[i].iCode == iData)
                                        {
                                            ((ComboBox)Item.ItemControl).SelectedIndex = i;
                                        }
                                    }
                                    break;
                                case "NUMERICx60": // Normal->ZPL/Windoewsは秒単位なので、60秒で割った値を画面に反映する
                                    // Integer division: 180 shows as 3, and 90 shows as 1.
                                    if (iData == -999999) { break; }
                                    ((NumericUpDown)Item.ItemControl).Value = (iData / 60);
                                    break;
                                case "NUMERIC":
                                    if (iData == -999999) { break; }
                                    ((NumericUpDown)Item.ItemControl).Value = iData;
                                    break;
                                default:
                                    break;
                            }
                            return;
                        }
                    }
                }
            }
            catch (Exception){}
        }

        /// <summary>
        /// 数値変換
        /// </summary>
        /// <param name="Data">変換する値</param>
        /// <returns>戻り値：エラーの場合は-999999</returns>
        private int ToInteger(string Data)
        {
            int result;
            // Parses with the current culture's integer rules. A failure returns the -999999
            // marker.
            if (Int32.TryParse(Data, out result))
            {
                return result;
            }
            return -999999;
        }

        /// <summary>
        /// 文字を16進数数値でのIndexに変換
        /// </summary>
        /// <param name="Data">変換する値</param>
        /// <returns>戻り値：エラーの場合は-999999</returns>
        private int ToAsciiIndex(string Data)
        {
            int result;
            // Invariant hexadecimal parse minus 10: F gives 5, and A gives 0.
            if (Int32.TryParse(Data, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out result))
            {
                return result - 10;
            }
            return -999999;
        }

        /// <summary>
        /// Sモードの設定パラメータチェック
        /// </summary>
        /// <param name="ReceiveData">受信データ</param>
        /// <returns>有効パラメータ値／無効="" </returns>
        private string ChekSModeReceiveData(string Data)
        {
            // Empty text or a lone 0x15 character gives the empty result.
            if (Data == "" || Data == ((char)0x15) + "")
            {
                return "";
            }
            // The frame is 0x02, a length, a comma, the body and 0x03, and the length counts the
            // body plus the closing 0x03. For 0x02, 3,AB and 0x03 (6 characters), the check 3 + 1
            // + 2 = 6 holds and AB is returned.
            if (Data.Substring(0, 1) == ((char)0x02 + "") && Data.Substring(Data.Length - 1, 1) == ((char)0x03 + ""))
            {
                int Length;
                string[]StxData = Data.Substring(1, Data.Length - 2).Split(',');

                if(Int32.TryParse(StxData[0], out Length))
                {
                    if (Data.Length == Length + StxData[0].Length + 2)
                    {
                        int t = StxData[0].Length + 2;
                        return Data.Substring(t, Data.Length - t - 1);
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// SモードインポートのStxチェック
        /// </summary>
        /// <param name="Data">受信データ</param>
        /// <returns>有効データ／無効="" </returns>
        private string ChekSModeImportData(string Data)
        {
            // The text must start with 0x12 and PA. The length field must equal the characters
            // after its comma, so the total is length + digits + 5, for example 10 + 2 + 5 = 17.
            // The returned text starts at the length field.
            if (Data != null && Data.Length >= 4 && Data.Substring(0, 4) == ((char)0x12) + "PA,")
            {
                int Length;
                string[] StxData = Data.Substring(4, Data.Length - 4).Split(',');

                if (Int32.TryParse(StxData[0], out Length))
                {
                    if (Data.Length == Length + StxData[0].Length + 5)
                    {
                        return Data.Substring(4, Data.Length - 4);
                    }
                }
            }
            return "";
        }
    }
}
