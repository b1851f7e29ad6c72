/*
 * Converts an export file from an older settings tool into this tool's XML parameter file. An XML
 * conversion table maps old printer, group, item and dropdown names to new ones.
 * ConvertOldExportFile loads that table, then ReadOldExportFile splits the Shift_JIS key=value
 * file into header, group and item lists by its bracketed section lines. ConvertTSItoXML builds a
 * ParameterFile: the header comes first, because it sets the new printer name that
 * printer-specific dropdown lookups need, then one group per table group found in the file. The
 * result is written to a temp file whose path is returned, or "" on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;
using XML_Editor;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// パラメーター変換テーブルを管理するクラス
    /// </summary>
	[XmlRoot("ConvertTable")]
    public class ConvertTable
    {
        /// <summary>
        /// Each Printer element sits directly under the root with no wrapper element; the same
        /// holds for the Group list.
        /// </summary>
        [XmlElement("Printer")]
        public List<ImportPrinter> ImportPrinter { get; set; }
        [XmlElement("Group")]
        public List<ImportGroup> ImportGroup { get; set; }
    }

    /// <summary>
    /// プリンター機種名を変換するクラス
    /// </summary>
    public class ImportPrinter
    {
        /// <summary>
        /// The name attribute holds the printer name as written in the old file, and the element
        /// text holds the name used in the new XML.
        /// </summary>
        [XmlAttribute("name")]
        public string OldPrinterName { get; set; }
        [XmlText]
        public string NewPrinterName { get; set; }
    }

	/// <summary>
	/// パラメーターグループを管理するクラス
	/// </summary>
	public class ImportGroup
	{
		/// <summary>
		/// A Group element mixes content: its name attribute is the old key looked up in the group
		/// section, its Item children describe the items, and its text is the new group name.
		/// </summary>
		[XmlAttribute("name")]
		public string OldGroupName { get; set; }
		[XmlElement("Item")]
		public List<ImportItem> ItemList { get; set; }
		[XmlText]
		public string NewGroupName { get; set; }
	}

	/// <summary>
	///  パラメーター項目を管理するクラス
	/// </summary>
	public class ImportItem
	{
		[XmlAttribute("name")]
		public string OldItemName { get; set; }
		/// <summary>
		/// Holds the integer value of an ITEM_TYPE member; CreateGroupItemElement parses it with
		/// int.Parse, so a non-numeric value makes that group's conversion fail.
		/// </summary>
		[XmlAttribute("type")]
		public string ItemType { get; set; }
		[XmlElement("SelectItem")]
		public List<ImportSelectItem> SelectList { get; set; }
		[XmlText]
		public string NewItemName { get; set; }
	}

	/// <summary>
	/// プルダウン設定値を管理するクラス
	/// </summary>
	public class ImportSelectItem
	{
		[XmlAttribute("name")]
		public string SelectName { get; set; }
        /// <summary>
        /// Read only by printer-specific dropdown lookups, where it must equal the converted
        /// printer name.
        /// </summary>
        [XmlAttribute("printer")]
        public string PrinterName { get; set; }
		[XmlText]
		public string Value { get; set; }
	}

	/// <summary>
	/// 旧バージョンエクスポートファイルを変換するためのクラスファイル
	/// </summary>
	class ConvertParameterFile
    {
		/// <summary>
		/// 項目型
		/// </summary>
		enum ITEM_TYPE
		{
			/// <summary>
			/// Table type codes are these integer positions, so inserting or reordering members
			/// changes what existing tables mean; ITEM_NO_CONVERT has no case in the conversion
			/// switch, so its value is copied unchanged.
			/// </summary>
			ITEM_NO_CONVERT = 0,			//変換なし
			ITEM_SELECT_INDEX,				//プルダウンインデックス
			ITEM_PRINTER_SELECT_INDEX,		//プルダウン(プリンタ別)インデックス
			ITEM_SECURITY,					//セキュリティー
			ITEM_STRING,					//文字列
			ITEM_HEX,						//16進数
			ITEM_DATETIME,					//日付:時刻
			ITEM_BONDING_TABLE_ADDRESS,		//ボンディングテーブル:アドレス
			ITEM_BONDING_TABLE_PINCODE,		//ボンディングテーブル:ピンコード
			ITEM_BONDING_TABLE_END,			//ボンディングテーブル:終了
			ITEM_AUTHENTICATION1,
			ITEM_AUTHENTICATION2,
			ITEM_AUTHENTICATION3,
			ITEM_AUTHENTICATION4,
			ITEM_10POINT_DATA,
		}

		/// <summary>
		/// Loaded by ConvertOldExportFile and read by the printer-name and group conversion steps,
		/// so those steps depend on it being set first.
		/// </summary>
		private ConvertTable ConvTable = null;
		private List<WLANAuthentication> AuthTBL = null;

		/// <summary>
		/// Given to the constructor and read only when the old printer is B-EX4T1-T, to choose
		/// between the JP and QM/CN names.
		/// </summary>
		private string SelectPrinterName = "";
		/// <summary>
		/// Set by SetHeaderPrinterName and read by GetItemPrinterSelectIndex, so the header must be
		/// built before the groups.
		/// </summary>
		private string ImportNewPrinterName = "";

		//ＴＳＩファイルヘッダー
		//ＴＳＩファイルグループ
		//ＴＳＩファイル項目
		private List<IniFileData> HeaderList = new List<IniFileData>();
		/// <summary>
		/// These lists are never cleared, so reading again on the same instance appends entries,
		/// and lookups return the first match found.
		/// </summary>
		private List<IniFileData> GroupList = new List<IniFileData>();
		private List<IniFileData> ItemList = new List<IniFileData>();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ConvertParameterFile(string SelectPrintre)
		{
			SelectPrinterName = SelectPrintre;
		}

        /// <summary>
        /// 旧バージョンエクスポートファイルから、設定ツールのＸＭＬファイルを作成
        /// </summary>
        /// <param name="ConvertTableFile"></param>
        /// <param name="ParameterFileName"></param>
        /// <param name="fBEP"></param>
        /// <param name="AuthTbl"></param>
        /// <returns></returns>
        public string ConvertOldExportFile(string ConvertTableFile, string ParameterFileName, bool fBEP, List<WLANAuthentication> AuthTbl)
        {
            try {

				// Kept for the authentication item types; if it is null, any group containing such
				// an item fails.
				AuthTBL = AuthTbl;

                //パラメーター変換テーブルの読込み
                FileStream fsXml = new FileStream(ConvertTableFile, FileMode.Open);

                // Any failure while opening or deserializing the table is caught below and turns
                // into an empty result.
                XmlSerializer serializer = new XmlSerializer(typeof(ConvertTable));
                ConvTable = (ConvertTable)serializer.Deserialize(fsXml);
                fsXml.Close();

                //復号化したファイルの削除
                Utility.DeleteDecryptFile(ConvertTableFile);

				// Only a successful read leads on to conversion; a failed read returns "" before
				// any temp file is created.
				if (!ReadOldExportFile(ParameterFileName, fBEP)) {
					return "";
				}

				return ConvertTSItoXML(fBEP);

            } catch (Exception) {
                return "";
            }
        }

		/// <summary>
		/// 旧バージョンのエクスポートファイルを読み込む
		/// </summary>
		/// <param name="FileName">エクスポートファイル名</param>
		/// <returns>読み込み結果(true:成功, false:失敗)</returns>
		private bool ReadOldExportFile(string FileName, bool fBEP)
		{
			// 0 until the first section line is seen, so key=value lines before any section
			// heading are dropped.
			int Section = 0;

			try {

				string TITLE = "B-EX Parameter";			//B-EX用

				Encoding enc = Encoding.GetEncoding("Shift_JIS");

				using (StreamReader file = new StreamReader(FileName, enc)) {
					while (file.Peek() >= 0) {

						string TempLine = file.ReadLine();

						if (TempLine == "") {
							continue;
						}

						// Several older section names are folded into the three lists: header,
						// group check flags, and items.
						if (TempLine == "[HEADER]" || TempLine == "[B-EP Setting Tool]")
							Section = 1;
						else if (TempLine == "[GROUP]" || TempLine == "[CHECK]")
							Section = 2;
						else if (TempLine == "[ITEM]" || TempLine == "[GENERAL]" || TempLine == "[OPTION]" ||
							TempLine == "[INTERFACE]" || TempLine == "[WLAN]" || TempLine == "[WLANSECURITY]" ) {
							Section = 3;
						} else {

							IniFileData IniData = new IniFileData();

							// A line is stored only if "=" appears after its first character; the
							// key is split at the first "=", so "K=a=b" gives key "K" and data
							// "a=b".
							if ( TempLine.IndexOf("=") > 0 ) {
								IniData.KeyName = TempLine.Substring(0, TempLine.IndexOf("="));
								IniData.KeyData = TempLine.Substring(TempLine.IndexOf("=") + 1);

								switch (Section) {
									case 1:
										// For non-B-EP files, the first header entry must be
										// exactly TITLE=B-EX Parameter; otherwise the whole read
										// fails.
										if ( !fBEP && HeaderList.Count == 0 ) {
											if ( IniData.KeyName != "TITLE" || IniData.KeyData != TITLE) {
												return false;
											}
										}
										HeaderList.Add(IniData);
										break;
									case 2:
										GroupList.Add(IniData);
										break;
									case 3:
										ItemList.Add(IniData);
										break;
								}
							}
						}
					}
				}
			}
			catch (Exception) {
				return false;
			}

			//B-EP用のときに、必要な項目がなかったら失敗させる
			if (fBEP && HeaderList.Count < 1) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// INIファイルからパラメーターを取得する
		/// </summary>
		/// <param name="ItemName">KeyName</param>
		/// <param name="Section">Section=1→ヘッダー, Section=2→グループ, Section=3→グループ項目</param>
		/// <returns>true=>found, false=>not found</returns>
		private bool GetItemData(string ItemName, int Section, out string Data)
		{
			// Data is "" whenever the key is missing or the section number is not 1 to 3.
			Data = "";

			List<IniFileData> ReadFileData = null;

			switch (Section) {
				case 1:
					ReadFileData = HeaderList;
					break;
				case 2:
					ReadFileData = GroupList;
					break;
				case 3:
					ReadFileData = ItemList;
					break;
				default:
					return false;
			}

			// Linear search that returns the first entry with that key, so later duplicates are
			// ignored.
			foreach(IniFileData IniData in ReadFileData) {
				if (IniData.KeyName == ItemName) {
					Data = IniData.KeyData;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// エクスポートファイルを、ＸＭＬファイルに変換する
		/// </summary>
		/// <returns></returns>
		private string ConvertTSItoXML(bool fBEP)
		{
			// The caller owns the returned temp file; on failure "" is returned and the created
			// temp file is deleted.
			string ExportFile = "";
			try {

				// Created before any element is built, so each failure path below must delete it.
				ExportFile = Path.GetTempFileName();

				ParameterFile ImportFile = new ParameterFile();

				//ヘッダー、セキュリティーの作成
				if (!CreateHeaderElement(ImportFile, fBEP)) {
					File.Delete(ExportFile);
					return "";
				}

				//グループ情報の作成
				if (!CreateGroupElement(ImportFile)) {
					File.Delete(ExportFile);
					return "";
				}

				// The file is written only after the header and every group have been built
				// without error.
				if (!new SettingParameterFile().ExportSettingParameter(ExportFile, ImportFile)) {
						File.Delete(ExportFile);
						return "";
				}

				return ExportFile;

			} catch (Exception) {
				if (ExportFile != "") {
					File.Delete(ExportFile);
				}
				return "";
			}
		}

		/// <summary>
		/// ＸＭＬ情報のヘッダーエレメントを作成する
		/// </summary>
		/// <returns></returns>
		private bool CreateHeaderElement(ParameterFile ImportFile, bool fBEP)
		{
			// All header fields except the printer name and the security flag are fixed literals
			// and are not taken from the export file.
			ImportFile.Header = new HeaderElement();

			ImportFile.Header.CaptionTitle = Application.ProductName;
			ImportFile.Header.AboutTitle = Application.ProductName;
			ImportFile.Header.AppVersion = "Version 000.000.000";
			ImportFile.Header.XmlVersion = "Version 1.0";

			ImportFile.Header.SaveDateTime = "2000/01/01 00:00:00";
			ImportFile.Header.OSName = "Microsoft Windows 7 Professional Service Pack 1";
			ImportFile.Header.OSVersion = "6.1.7601";
			ImportFile.Header.OSLanguage = "1041";

			ImportFile.Header.PrinterModel = "B-EX";

			//プリンター名の作成
			if (!SetHeaderPrinterName(ImportFile, fBEP)) {
				return false;
			}

			//セキュリティーの作成
			if (!SetHeaderSecurity(ImportFile)) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// ヘッダーのプリンター名を作成する
		/// </summary>
		/// <param name="ImportFile">XMLファイル構造体</param>
		/// <returns>true:正常 false:異常</returns>
		private bool SetHeaderPrinterName(ParameterFile ImportFile, bool fBEP)
		{
			string ioData;

			//プリンター名の取得
			if (fBEP) {
				// B-EP files name the model under MODEL, other files under PRINTER; a missing key
				// fails the header.
				if (!GetItemData("MODEL", 1, out ioData)) {
					return false;
				}
			}
			else {
				if (!GetItemData("PRINTER", 1, out ioData)) {
					return false;
				}

				//B-EX4T1のときは、ターゲットタイプによって、JP or QM に修正する
				if (ioData == "B-EX4T1-T") {
					ioData = ChangeEX4T1JPorQM();
					if (ioData == "") {
						return false;
					}
				}
			}

			//プリンター名修正
			ioData = ChangePrinterName(ioData);
			if (ioData == "") {
				return false;
			}

			ImportFile.Header.PrinterName = ioData;
			ImportNewPrinterName = ioData;

			return true;
		}

		/// <summary>
		/// プリンター名を変換する
		/// </summary>
		/// <param name="OldPrinterName"></param>
		/// <returns></returns>
		private string ChangePrinterName(string OldPrinterName)
		{
			// Returns the first matching entry's new name, or "" when there is no match.
			foreach (ImportPrinter iPri in ConvTable.ImportPrinter) {
				if (iPri.OldPrinterName == OldPrinterName) {
					return iPri.NewPrinterName;
				}
			}
			return "";
		}

		/// <summary>
		/// B-EX4T1のときは、ターゲットタイプによって、JP or QM に修正する
		/// </summary>
		/// <returns></returns>
		private string ChangeEX4T1JPorQM()
		{
			// The printer chosen in the constructor takes priority; only when it matches neither
			// name does the DESTINATION header decide.
			if (SelectPrinterName == "B-EX4T1-G/T (203dpi/300dpi)") {
				return "B-EX4T1-T(QM/CN)";
			} else if (SelectPrinterName == "B-EX4T1-T JP (300dpi)") {
				return "B-EX4T1-T(JP)";
			} else {

				string ioData;

				if (!GetItemData("DESTINATION", 1, out ioData)) {
					return "";
				}

				// Only "JA" gives the JP variant, and any other destination value gives QM/CN; a
				// missing key returns "" and fails the header.
				if (ioData == "JA") {
					return "B-EX4T1-T(JP)";
				} else {
					return "B-EX4T1-T(QM/CN)";
				}
			}
		}

		/// <summary>
		/// ヘッダーのセキュリティー設定を作成する
		/// </summary>
		/// <param name="ImportFile"></param>
		/// <returns>true:正常 false:異常</returns>
		private bool SetHeaderSecurity(ParameterFile ImportFile)
		{
			try {

				string SecurityFlag;
				if (!GetItemData("SECURITY", 1, out SecurityFlag)) {
					return false;
				}

				if (SecurityFlag == "") {
					return false;
				} else {
					// "1" becomes ON and any other non-empty value becomes OFF; a missing or empty
					// SECURITY key fails the header.
					SecurityFlag = SecurityFlag == "1" ? "ON" : "OFF";
				}

				ImportFile.Security = SecurityFlag;

				return true;

			} catch (Exception) {
				return false;
			}
		}

		/// <summary>
		/// ＸＭＬ情報のグループエレメントを作成する
		/// </summary>
		/// <param name="ImportFile"></param>
		/// <returns>true:正常 false:異常</returns>
		private bool CreateGroupElement(ParameterFile ImportFile)
		{
			try {

				ImportFile.Group = new List<ParameterGroup>();

				//グループの数だけループ
				foreach (ImportGroup iGrp in ConvTable.ImportGroup) {

					//旧グループ名のチェック状態を取得する
					string CurrentCheckFlag;
					if (!GetItemData(iGrp.OldGroupName, 2, out CurrentCheckFlag)) {
						continue;
					}

					if (CurrentCheckFlag == "") {
						continue;
					}

					ParameterGroup ParamGroup = new ParameterGroup();

					ParamGroup.GroupName = iGrp.NewGroupName;
					// "0" maps to OFF and "1" to ON; any other flag text is copied through
					// unchanged.
					ParamGroup.GroupCheck = CurrentCheckFlag == "0" ? "OFF" :
												(CurrentCheckFlag == "1" ? "ON" : CurrentCheckFlag);

					//グループ項目エレメントの作成
					if (!CreateGroupItemElement(ParamGroup, iGrp.ItemList)) {
						// A failure in any item aborts the entire conversion rather than just
						// skipping that group.
						return false;
					}

					//0件でも追加する
					ImportFile.Group.Add(ParamGroup);
				}

				return true;

			} catch (Exception) {
				return false;
			}
		}

		/// <summary>
		/// ＸＭＬ情報のグループ項目エレメントを作成する
		/// </summary>
		/// <returns>true:正常 false:異常</returns>
		private bool CreateGroupItemElement(ParameterGroup ParamGroup, List<ImportItem> ItemList)
		{
			try {

				// Local to one group, so bonding address and pincode items must come before the
				// end item within the same table group.
				string BondingTable = "";

				//グループの項目分だけループ
				foreach (ImportItem iItem in ItemList) {

					//現在設定されている旧パラメーター定義書項目名を取得する
					string CurrentData;
					// Items whose old key is not in the item section are skipped and produce no
					// parameter.
					if (!GetItemData(iItem.OldItemName, 3, out CurrentData)) {
						continue;
					}

					ParameterData ParamData = new ParameterData();
					ParamData.Name = iItem.NewItemName;

					// An unknown numeric type matches no case, so the raw value is written
					// unchanged; a non-numeric type throws and fails the group.
					switch ((ITEM_TYPE)int.Parse(iItem.ItemType)) {
						case ITEM_TYPE.ITEM_SELECT_INDEX:	//パラメーター定義書プルダウン
							CurrentData = GetItemSelectIndex(iItem, CurrentData);
							if (CurrentData == "") {
								// A value missing from the dropdown mapping is written as -1
								// rather than failing the conversion.
								CurrentData = "-1";
							}
							break;

						case ITEM_TYPE.ITEM_PRINTER_SELECT_INDEX:	//パラメーター定義書プルダウン(プリンター毎)
							CurrentData = GetItemPrinterSelectIndex(iItem, CurrentData);
							if (CurrentData == "") {
								CurrentData = "-1";
							}
							break;

						case ITEM_TYPE.ITEM_SECURITY:	//暗号化
							CurrentData = Utility.EncryptString(OldDataDecrypt(CurrentData));
							break;

						case ITEM_TYPE.ITEM_STRING:
							CurrentData = RemoveDoubleQuotes(CurrentData);
							break;

						case ITEM_TYPE.ITEM_HEX:	//16進数
							CurrentData = ConvertHexToDecimal(CurrentData);
							break;

						case ITEM_TYPE.ITEM_DATETIME:	//日付時刻
							{
								string sDate, sTime;

								// The value comes from the separate DATE and TIME item keys, not
								// from this item's own key, and both must be present and
								// non-empty.
								if (!GetItemData("DATE", 3, out sDate) || !GetItemData("TIME", 3, out sTime)) {
									return false;
								}

								if (sDate == "" || sTime == "") {
									return false;
								}

								CurrentData = JoinDateTimeItemData(sDate, sTime);
							}
							break;

						case ITEM_TYPE.ITEM_BONDING_TABLE_ADDRESS:	//ボンディングアドレス
							// Address and pincode pieces only accumulate; for example address A,
							// decrypted pincode P and decrypted end value E become "A,P,E", which
							// is encrypted once at the end item.
							BondingTable = BondingTable + CurrentData + ",";
							break;

						case ITEM_TYPE.ITEM_BONDING_TABLE_PINCODE: //ボンディング暗証番号
							BondingTable = BondingTable + OldDataDecrypt(CurrentData) + ",";
							break;

						case ITEM_TYPE.ITEM_BONDING_TABLE_END: //ボンディングテーブル終端
							CurrentData = Utility.EncryptString(BondingTable + OldDataDecrypt(CurrentData));
							break;

						case ITEM_TYPE.ITEM_AUTHENTICATION1:	//Authentication1
						case ITEM_TYPE.ITEM_AUTHENTICATION2:	//Authentication2
						case ITEM_TYPE.ITEM_AUTHENTICATION3:	//Authentication3
						case ITEM_TYPE.ITEM_AUTHENTICATION4:	//Authentication4
							if (AuthTBL == null) {
								return false;
							}
							foreach (WLANAuthentication wLAN in AuthTBL)
							{
								// The old value is parsed as an integer and matched against the
								// table entries; if no entry matches, the raw value is kept as is.
								if (wLAN.value == int.Parse(CurrentData)) {
									switch ((ITEM_TYPE)int.Parse(iItem.ItemType)) {
									case ITEM_TYPE.ITEM_AUTHENTICATION1:
										CurrentData = wLAN.auth1.ToString();
										break;
									case ITEM_TYPE.ITEM_AUTHENTICATION2:
										CurrentData = wLAN.auth2.ToString();
										break;
									case ITEM_TYPE.ITEM_AUTHENTICATION3:
										CurrentData = wLAN.auth3.ToString();
										break;
									case ITEM_TYPE.ITEM_AUTHENTICATION4:
										CurrentData = wLAN.auth4.ToString();
										break;
									}
									break;
								}
							}
							break;
						
						case ITEM_TYPE.ITEM_10POINT_DATA:	//10倍データ
							// The stored value is ten times the real one; for example, "125"
							// becomes 12.5, formatted by the current culture.
							CurrentData = (int.Parse(CurrentData) / 10.0).ToString();
							break;
					}

					// Bonding address and pincode items are only parts of the combined value, so
					// they never appear as parameters of their own.
					if (int.Parse(iItem.ItemType) != (int)ITEM_TYPE.ITEM_BONDING_TABLE_ADDRESS && int.Parse(iItem.ItemType) != (int)ITEM_TYPE.ITEM_BONDING_TABLE_PINCODE) {
						ParamData.Value = CurrentData;

						// The list is created lazily, so a group with no converted items keeps a
						// null Parameter list.
						if (ParamGroup.Parameter == null) {
							ParamGroup.Parameter = new List<ParameterData>();
						}
						ParamGroup.Parameter.Add(ParamData);
					}
				}

				return true;

			} catch (Exception) {
				return false;
			} 
		}

		/// <summary>
		/// 変換テーブルから、旧パラメーター定義書項目名にあった値を取得する
		/// </summary>
		/// <param name="Item">変換テーブル</param>
		/// <param name="sData">旧パラメーター定義書項目名</param>
		/// <returns>新パラメーター値</returns>
		private string GetItemSelectIndex(ImportItem Item, string sData)
		{
			// Returns the Value of the first SelectItem whose name equals the old value, or ""
			// when none does; the caller turns "" into -1.
			foreach (ImportSelectItem iSel in Item.SelectList) {
				if (iSel.SelectName == sData) {
					return iSel.Value;
				}
			}

			return "";
		}

		/// <summary>
		/// 変換テーブルから、旧パラメーター定義書項目名にあった値(プリンター毎)を取得する
		/// </summary>
		/// <param name="Item">変換テーブル</param>
		/// <param name="sData">旧パラメーター定義書項目名</param>
		/// <returns>新パラメーター値</returns>
		private string GetItemPrinterSelectIndex(ImportItem Item, string sData)
		{
			foreach (ImportSelectItem iSel in Item.SelectList) {
				// Both the printer attribute and the select name must match, so the same old value
				// can map to different values for each converted printer.
				if (iSel.PrinterName == ImportNewPrinterName) {
					if (iSel.SelectName == sData) {
						return iSel.Value;
					}
				}
			}

			return "";
		}

		/// <summary>
		/// 両端にダブルコーテーションが含まれていたら、削除する
		/// </summary>
		/// <param name="sSource">文字列</param>
		/// <returns></returns>
		private string RemoveDoubleQuotes(string sSource)
		{
			string temp = sSource;

			// Leading and trailing quotes are removed independently and at most one of each:
			// "\"abc\"" and "\"abc" both give abc, and a lone quote gives "".
			if (temp.Length > 0 && temp.Substring(0, 1) == "\"") {
				temp = temp.Substring(1);
			}

			if (temp.Length > 0 && temp.Substring(temp.Length - 1) == "\"") {
				temp = temp.Substring(0, temp.Length - 1);
			}

			return temp;
		}

		/// <summary>
		/// 暗号化されたパラメーター項目のデータを復号化する
		/// </summary>
		/// <param name="sSource"></param>
		/// <returns></returns>
		private string OldDataDecrypt(string sSource)
		{
			byte[] bData_B = System.Text.Encoding.ASCII.GetBytes(sSource);
			// Rounded down to an even length; for example, 5 input characters give nSize 4 and 2
			// output bytes, and the last character is ignored.
			int nSize = (bData_B.Length / 2) * 2;

			byte[] bData_W = new byte[nSize / 2];

			//暗号化の逆順で復号化
			for (int i=0; i<nSize; i++) {
				// Each character is shifted down and then reduced by one of two offsets, depending
				// on the result; the byte arithmetic wraps rather than throwing.
				byte temp = (byte)(bData_B[i] - 19);
				if (temp > 0x39) {
					temp -= 55;
				} else {
					temp -= 48;
				}
				bData_B[i] = temp;
			}

			for (int i=0; i<nSize; i+=2) {
				// Each pair of reduced values becomes one output byte: the first times 16 plus the
				// second.
				bData_W[i/2] = (byte)( (bData_B[i] * 16) + bData_B[i+1] );
			}

			return System.Text.Encoding.ASCII.GetString(bData_W);
		}

		/// <summary>
		/// 16進数文字列を10進数文字列に変換する
		/// </summary>
		/// <param name="sSource">16進数文字列</param>
		/// <returns></returns>
		private string ConvertHexToDecimal(string sSource)
		{
			if ( sSource.Length >= 2) {
				// Only a lowercase "0x" prefix is stripped, because AllowHexSpecifier does not
				// accept a prefix; for example, "0x1F" gives "31" and "FF" gives "255".
				if ( sSource.Substring(0, 2) == "0x" ) {
					sSource = sSource.Substring(2);
				}
			}
			return int.Parse(sSource, System.Globalization.NumberStyles.AllowHexSpecifier).ToString();
		}

		/// <summary>
		/// インポートファイルの日付つのパラメーター項目を、
		/// yyyy/mm/dd hhhh:mm:ss 形式に結合する
		/// </summary>
		/// <param name="sDate">日付文字列</param>
		/// <param name="sTime">時刻文字列</param>
		/// <returns></returns>
		private string JoinDateTimeItemData(string sDate, string sTime)
		{
			// Fields are separated by commas and the year has two digits, so "YY,MM,DD" and
			// "hh,mm,ss" become "20YY/MM/DD hh:mm:ss".
			return "20" + sDate.Replace(',', '/') + " " + sTime.Replace(',', ':');
		}

		/// <summary>
		/// iniファイルを格納する構造体
		/// </summary>
		private class IniFileData
		{
			public string KeyName = "";
			public string KeyData = "";
		}//private class IniFileData

	}//class ConvertParameterFile
}
