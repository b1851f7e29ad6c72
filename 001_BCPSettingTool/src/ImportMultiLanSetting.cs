/*
 * Loads a list of LAN entries from an ASCII text file. The file needs a [HEADER] line followed
 * directly by the exact line "Multi LAN Setting", then a [LIST] section of two-field
 * comma-separated lines. Each list line becomes a LAN InterfaceData whose last argument is
 * CheckHostName's result. Any format error, exception or empty list makes the method return null
 * instead of a partial list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace BCP_Setting_Tool
{
    class ImportMultiLanSetting
    {
        /// <summary>
        /// ハブプリンター一覧ファイルのロード
        /// </summary>
        /// <param name="MultiLanFileName"></param>
        /// <returns></returns>
		public List<InterfaceData> ImportMultiLanList(string MultiLanFileName)
		{
			int Section = 0;

			bool HeaderSection = false;
			bool ListSection = false;

			try {

				List<InterfaceData> ListData = new List<InterfaceData>();


				using (System.IO.StreamReader file = new System.IO.StreamReader(MultiLanFileName, Encoding.ASCII)) {
					while (file.Peek() >= 0)
					{
						string TempLine = file.ReadLine();

						if (TempLine == "") {
							continue;
						}

						if ( TempLine == "[HEADER]" ) {
							Section = 1;
							// The line right after [HEADER] is consumed here, so it must be
							// exactly the title; anything else rejects the whole file.
							TempLine = file.ReadLine();
							if ( TempLine != "Multi LAN Setting" ) {
								return null;
							}
							HeaderSection = true;
						}

						if (TempLine == "[LIST]") {
							Section = 4;
							ListSection = true;
						} else if (Section == 4) {
							// Every line after [LIST] must have exactly two comma fields, so "a,b"
							// is accepted and "a,b,c" rejects the file.
							string[] sTemp = TempLine.Split(',');

							if (sTemp.Length != 2) {
								return null;
							}

							ListData.Add(new InterfaceData("LAN", sTemp[0], sTemp[1], true, CheckHostName(sTemp[0])));
						}
					}
				}

				if ( !HeaderSection || !ListSection || ListData.Count < 1 ) {
					return null;
				}

				return ListData;

			} catch (Exception) {
				return null;
			}
		}

		/// <summary>
		/// ホスト名が IPv4アドレス であることをチェックする
		/// </summary>
		/// <param name="sName">ホスト名</param>
		/// <returns>true:異常 false:正常</returns>
		private bool CheckHostName(string sName)
		{
			try {

				string[] sTemp = sName.Split('.');

				// Returns true unless the name is four dot-separated integers from 0 to 255;
				// non-numeric parts throw and also give true.
				if (sTemp.Length != 4) {
					return true;
				}

				for (int n=0; n<4; n++) {
					int iTemp = int.Parse(sTemp[n]);
					if (iTemp < 0 || iTemp > 255) {
						return true;
					}
				}

				return false;

			} catch ( Exception ) {
				return true;
			}
		}
    }
}
