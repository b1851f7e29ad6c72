using System;
using System.Windows.Forms;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// 「ツール」ビュークラス（TTFローダー、ファイル送信、エミュレーション開始／終了）
    /// </summary>
    public class ToolTTFView
    {
        private Form1 MainForm;

        public bool NewEmulation;                                       // true:エミュレーション種別を指定して開始
        public NewEmulationMode EmulationMode = NewEmulationMode.None;  // 開始するエミュレーション
        public string EmurationOnCommand = "";                          // 開始コマンド名（種別指定なしの場合）

        public ToolTTFView(Form1 form)
        {
            MainForm = form;
        }

        /// <summary>
        /// 自動判別エミュレーション種別の変更
        /// </summary>
        public void CheckEmulationAuto(ItemData Item)
        {
            // TODO(P8)
        }

        /// <summary>
        /// エミュレーション開始／終了スレッド（ProccessNumber.EMULATION_ON / EMULATION_OFF）
        /// </summary>
        /// <param name="Data">インターフェイス（InterfaceData）</param>
        public void EmulationThread(object Data)
        {
            // TODO(P8)
        }

        private const string TTF_LOADER_FILE = "TTFLoader.exe";         // TTFローダー（ツールと同じフォルダの別プログラム）
        public string SendFileName = "";                                // 送信するファイル（SelectSendFileで選択）
        private byte[] SendFileData;                                    // 送信するファイルの内容

        /// <summary>
        /// 送信ファイルの選択（FILE_SENDの前に呼ぶ）
        /// </summary>
        /// <returns>true:送信する</returns>
        public bool SelectSendFile()
        {
            OpenFileDialog Dialog = new OpenFileDialog();
            Dialog.Filter = MainForm.AppConfig.GetFileFilter("SendFileFilter");
            if (Dialog.ShowDialog() != DialogResult.OK)
            {
                return false;
            }
            byte[] Data = XML_Editor.Utility.GetFileBinaryData(Dialog.FileName);
            if (Data == null)
            {
                MessageBox.Show(MainForm.AppConfig.GetDispMessage("FileOpenErrorMessage"), MainForm.AppConfig.AppInfo.AppTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            SendFileName = Dialog.FileName;
            SendFileData = Data;
            return true;
        }

        /// <summary>
        /// ファイル送信スレッド（ProccessNumber.FILE_SEND）
        /// </summary>
        /// <param name="Data">インターフェイス（InterfaceData）</param>
        public void FileSendThread(object Data)
        {
            MainForm.WaitCommDlgActive();

            CommAddMessage pMessage = new CommAddMessage(MainForm.CommDlg.SetMessage);
            InterfaceData CommInterface = (InterfaceData)Data;
            byte[] SendData = SendFileData;

            //  通信クラス
            CommunicationPrinter CommPrinter = new CommunicationPrinter(MainForm, "SendFileTitle");

            if (CommPrinter.OpenProcess(CommInterface) == false)
            {
                return;
            }

            string Message = MainForm.AppConfig.GetConnectionMessage(CommPrinter.TitleID, "SendFileMessage");
            MainForm.CommDlg.Invoke(pMessage, new object[] { CommInterface.Name, CommInterface.DeviceName, Message });

            //  ファイルの内容をそのまま送信する
            if (CommPrinter.Send(SendData) == false)
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            CommPrinter.UpProgressPercent(90);

            CommPrinter.CloseProcess(false, false, false, true, 10, false, "EndMessage");
        }

        /// <summary>
        /// TTFローダーの起動
        /// </summary>
        public void StartTTFLoader()
        {
            string Loader = System.IO.Path.Combine(MainForm.AppConfig.ApplicationRootPath, TTF_LOADER_FILE);
            try
            {
                System.Diagnostics.ProcessStartInfo Info = new System.Diagnostics.ProcessStartInfo(Loader);
                Info.WorkingDirectory = MainForm.AppConfig.ApplicationRootPath;
                Info.UseShellExecute = false;
                System.Diagnostics.Process.Start(Info);
            }
            catch (Exception)
            {
                MessageBox.Show(MainForm.AppConfig.GetDispMessage("TTFLoaderStartErrorMessage"), MainForm.AppConfig.AppInfo.AppTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
