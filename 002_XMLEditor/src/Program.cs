/*
 * Loads tool settings and, through their about title, user data, then opens Form1 on a path
 * rebuilt from the command-line arguments.
 */
using System;
using System.Windows.Forms;

namespace XML_Editor {
    static class Program {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main(string[] args) {
            //ユーザーデータ
            UserDataXML userDataXML = null;
            //設定ツール
            SettingToolParam settingToolParam = SettingToolInfo.LoadSettingToolParam();
            // User data needs Header.AboutTitle, so it stays null when the settings fail to load.
            if (settingToolParam != null) {
                //ユーザーデータ
                userDataXML = UserSaveData.LoadUserSaveData(settingToolParam.Header.AboutTitle);
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            //フォームへ移行
            if (args.Length > 0) {
                string FileName = null;
                // Rejoins the arguments with single spaces, so an unquoted "My" "file.xml" becomes
                // "My file.xml" once Trim drops the trailing space.
                foreach (string arg in args) {
                    FileName += arg + " ";
                }
                FileName = FileName.Trim();
                Application.Run(new Form1(settingToolParam, userDataXML, FileName));
            }
        }
    }
}
