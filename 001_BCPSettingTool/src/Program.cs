using System;
using System.Windows.Forms;
using XML_Editor;

namespace BCP_Setting_Tool
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            //ユーザーデータ
            UserDataXML userDataXML = null;
            //設定ツール
            SettingToolParam settingToolParam = SettingToolInfo.LoadSettingToolParam();
            // Without settings, userDataXML stays null; Form1 then fails to load the configuration
            // and closes with a message.
            if (settingToolParam != null)
            {
                //ユーザーデータ
                userDataXML = UserSaveData.LoadUserSaveData(settingToolParam.Header.AboutTitle);
            }

            // Must run before any window is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            //フォームへ移行
            Application.Run(new Form1(settingToolParam, userDataXML));
        }
    }
}
