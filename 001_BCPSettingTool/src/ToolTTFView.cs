/*
 * Backs the tool view: starting the separate TTF loader program, sending a chosen file unchanged
 * to the printer, and switching the printer's emulation on or off. The UI thread first sets the
 * public fields or calls SelectSendFile. A worker thread then runs the matching thread method with
 * an InterfaceData. Each thread method opens a CommunicationPrinter, steps the progress, and ends
 * with CloseProcess or, on failure, with ErrorCancelPostProcese.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// 「ツール」ビュークラス（TTFローダー、ファイル送信、エミュレーション開始／終了）
    /// </summary>
    public class ToolTTFView
    {
        private Form1 MainForm;

        /// <summary>
        /// Chooses the branch of EmulationOnThread: true switches to EmulationMode, false sends the
        /// command named by EmurationOnCommand.
        /// </summary>
        public bool NewEmulation;                                       // true:エミュレーション種別を指定して開始
        public NewEmulationMode EmulationMode = NewEmulationMode.None;  // 開始するエミュレーション
        public string EmurationOnCommand = "";                          // 開始コマンド名（種別指定なしの場合）

        public ToolTTFView(Form1 form)
        {
            MainForm = form;
        }

        /// <summary>
        /// 自動判別エミュレーション種別の変更
        /// The list of the modes to switch between ("EmuAutoSelect") is used only when an auto
        /// type is chosen (code 0 is "Off").
        /// </summary>
        public void CheckEmulationAuto(ItemData Item)
        {
            ItemData AutoSelect = MainForm.AppConfig.GetItemDataByTitle("EmuAutoSelect");
            ComboBox Combo = Item.ItemControl as ComboBox;
            if (AutoSelect == null || AutoSelect.ItemControl == null || Combo == null || Combo.SelectedIndex < 0)
            {
                return;
            }
            // Enables the mode list only when the chosen auto type's code is non-zero, so code 0
            // ("Off") disables it.
            AutoSelect.ItemControl.Enabled = (Item.selectItem[Combo.SelectedIndex].iCode != 0);
        }

        /// <summary>
        /// エミュレーション開始スレッド（ProccessNumber.EMULATION_ON）
        /// With NewEmulation the printer is switched to EmulationMode in setting mode, as after an
        /// emulation parameter transfer (an auto mode first gets the auto-switch command);
        /// otherwise the EmurationOnCommand command is sent.
        /// </summary>
        /// <param name="Data">インターフェイス（InterfaceData）</param>
        public void EmulationOnThread(object Data)
        {
            MainForm.WaitCommDlgActive();
            InterfaceData IFData = (InterfaceData)Data;
            CommunicationPrinter CommPrinter = new CommunicationPrinter(MainForm, "EmulationOnTitle");
            // If opening fails the method just returns; ErrorCancelPostProcese is used only for
            // failures after the connection is open.
            if (!CommPrinter.OpenProcess(IFData, false, false, 10))
            {
                return;
            }
            bool fResult;
            // Each step runs only if the previous one succeeded, so the first failure skips the
            // rest and reaches the error path with fResult false.
            if (NewEmulation)
            {
                CommunicationPrinter.ZSSResponseData Response = null;
                fResult = CommPrinter.SetSettingMode(ref Response);
                CommPrinter.UpProgressPercent(20);
                if (fResult && (EmulationMode == NewEmulationMode.AUTO_1 || EmulationMode == NewEmulationMode.AUTO_2))
                {
                    // For AUTO_1 or AUTO_2, the auto-switch command built from an empty list goes
                    // first, then the PDL setting command for the mode. Each command waits for a
                    // reply, with both timeouts at 1000 ms.
                    fResult = CommPrinter.SendAndReceiveResponse(MainForm.ParameterView.CreateAutoEmulationCommand(new List<string>()), 1000, 1000, false);
                }
                if (fResult)
                {
                    fResult = CommPrinter.SendAndReceiveResponse(MainForm.ParameterView.CreatePDLSettingCommand(EmulationMode), 1000, 1000, false);
                }
            }
            else
            {
                CommPrinter.UpProgressPercent(20);
                // Sends the command code with a 500 ms timeout and does not wait for a reply.
                fResult = CommPrinter.Send(MainForm.AppConfig.GetCommandCode(EmurationOnCommand), 500);
            }
            if (!fResult)
            {
                // NewEmulation is passed here and as CloseProcess's first argument, so both
                // endings follow the branch taken above.
                CommPrinter.ErrorCancelPostProcese(NewEmulation);
                return;
            }
            CommPrinter.UpProgressPercent(60);
            CommPrinter.CloseProcess(NewEmulation, false, false, true, 10, false, "EndMessage");
        }

        /// <summary>
        /// エミュレーション終了スレッド（ProccessNumber.EMULATION_OFF）
        /// The printer goes back to TPCL, as before an emulation parameter transfer.
        /// </summary>
        /// <param name="Data">インターフェイス（InterfaceData）</param>
        public void EmulationOffThread(object Data)
        {
            MainForm.WaitCommDlgActive();
            InterfaceData IFData = (InterfaceData)Data;
            CommunicationPrinter CommPrinter = new CommunicationPrinter(MainForm, "EmulationOffTitle");
            if (!CommPrinter.OpenProcess(IFData, false, false, 10))
            {
                return;
            }
            CommPrinter.UpProgressPercent(20);
            // ChangeTPCLMode does the whole switch; progress moves from 20 to 60 only on success.
            if (!CommPrinter.ChangeTPCLMode())
            {
                CommPrinter.ErrorCancelPostProcese(false);
                return;
            }
            CommPrinter.UpProgressPercent(60);
            CommPrinter.CloseProcess(false, false, false, true, 10, false, "EndMessage");
        }

        private const string TTF_LOADER_FILE = "TTFLoader.exe";         // TTFローダー（ツールと同じフォルダの別プログラム）
        public string SendFileName = "";                                // 送信するファイル（SelectSendFileで選択）
        /// <summary>
        /// Holds the bytes read at selection time, so the thread sends that content even if the
        /// file changes on disk afterwards.
        /// </summary>
        private byte[] SendFileData;                                    // 送信するファイルの内容

        /// <summary>
        /// 送信ファイルの選択（FILE_SENDの前に呼ぶ）
        /// </summary>
        /// <returns>true:送信する</returns>
        public bool SelectSendFile()
        {
            OpenFileDialog Dialog = new OpenFileDialog();
            Dialog.Filter = MainForm.AppConfig.GetFileFilter("SendFileFilter");
            // A cancelled dialog returns false and keeps the previously selected file.
            if (Dialog.ShowDialog() != DialogResult.OK)
            {
                return false;
            }
            byte[] Data = XML_Editor.Utility.GetFileBinaryData(Dialog.FileName);
            // A null result means the file could not be read; the earlier selection is kept here
            // too.
            if (Data == null)
            {
                MessageBox.Show(MainForm.AppConfig.GetDispMessage("FileOpenErrorMessage"), MainForm.AppConfig.AppInfo.AppTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // The name and the data are replaced together, and only after a successful read.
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

            // Because this method runs on a worker thread, the message delegate is run on the
            // dialog's thread through Invoke.
            CommAddMessage pMessage = new CommAddMessage(MainForm.CommDlg.SetMessage);
            InterfaceData CommInterface = (InterfaceData)Data;
            // Copied once at the start so the whole job uses one buffer.
            byte[] SendData = SendFileData;

            //  通信クラス
            CommunicationPrinter CommPrinter = new CommunicationPrinter(MainForm, "SendFileTitle");

            if (CommPrinter.OpenProcess(CommInterface) == false)
            {
                return;
            }

            string Message = MainForm.AppConfig.GetConnectionMessage(CommPrinter.TitleID, "SendFileMessage");
            // Shows the interface name, the device name and this title's send-file message in the
            // progress dialog.
            MainForm.CommDlg.Invoke(pMessage, new object[] { CommInterface.Name, CommInterface.DeviceName, Message });

            //  ファイルの内容をそのまま送信する
            if (CommPrinter.Send(SendData) == false)
            {
                CommPrinter.ErrorCancelPostProcese();
                return;
            }

            // Progress jumps to 90 after the single send of the whole file.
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
                // The loader is started from the tool's root folder, which is also its working
                // directory. UseShellExecute false runs the file directly as a program.
                System.Diagnostics.ProcessStartInfo Info = new System.Diagnostics.ProcessStartInfo(Loader);
                Info.WorkingDirectory = MainForm.AppConfig.ApplicationRootPath;
                Info.UseShellExecute = false;
                // The tool does not wait for the loader to finish. Any failure to start it, such
                // as a missing file, shows the error message instead.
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
