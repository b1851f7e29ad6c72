using System;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// エミュレーション開始方法（EmulationStartDlgの選択結果）
    /// How the printer is put into emulation after parameters are sent or read.
    /// </summary>
    public enum EmulationStartMode
    {
        NotStart,       // エミュレーションを開始しない
        Normal,         // 対象エミュレーションで開始
        Start1,         // 対象エミュレーションで開始（選択ダイアログ）
        Auto1,          // 自動判別１で開始
        Auto2,          // 自動判別２で開始
    }

    /// <summary>
    /// BASICエンコード種別（BEPは専用の命令テーブルを使う）
    /// </summary>
    public enum BasicEncodeType
    {
        BEX,
        BEP,
    }

    /// <summary>
    /// テスト印字パターンの種別
    /// </summary>
    public enum TestPrintType
    {
        TPCL_COMMAND,   // TPCLコマンドで印字する
    }

    /// <summary>
    /// エミュレーション切替先（PDL設定コマンドの値）
    /// The values are the select codes of the "EmulationType"/"EmuAutoType" items
    /// (ViewPanelControl: 0 Z, 2 S, 3 D, 4 E, 5 I, 8 auto 1, 9 auto 2).
    /// Auto1/Auto2 are the spellings EmulationView uses for AUTO_1/AUTO_2; each pair has one value.
    /// </summary>
    public enum NewEmulationMode
    {
        None = -1,
        Z_MODE = 0,
        S_MODE = 2,
        D_MODE = 3,
        E_MODE = 4,
        I_MODE = 5,
        AUTO_1 = 8,
        AUTO_2 = 9,
        Auto1 = AUTO_1,
        Auto2 = AUTO_2,
    }

    /// <summary>
    /// 通信処理番号（Form1.StartCommControlThreadで起動する処理）
    /// </summary>
    public enum ProccessNumber
    {
        GET_PARAMETER,                  // パラメータ取得
        SET_PARAMETER,                  // パラメータ設定
        GET_MAINTENANCE_INFO,           // メンテナンス情報取得
        GET_MAINTENANCE_INFO_EP,        // メンテナンス情報取得（EP）
        MEMORY_ALOCKETE,                // メモリ割り当て
        MEMORY_FORMAT,                  // メモリフォーマット
        CLEAR_COUNTER,                  // カウンタクリア
        CLEAR_PARAMETER,                // パラメータクリア
        HEAD_CHECK,                     // ヘッドチェック
        PRINTER_RESET,                  // プリンタリセット
        COMMAND_MODE_CHANGE,            // コマンドモード変更
        GET_LOG,                        // ログ取得
        FACTORY_RESET,                  // 工場出荷時設定
        FIRMWAER_DOWNLOAD,              // ファームウェアダウンロード
        BASIC_DOWNLOAD,                 // BASICダウンロード
        TEST_PRINT,                     // テスト印字
        FILE_SEND,                      // ファイル送信
        GET_OTF_INFO,                   // OTF情報取得
        OTF_DOWNLOAD,                   // OTFダウンロード
        EMULATION_ON,                   // エミュレーション開始
        EMULATION_OFF,                  // エミュレーション終了
        ZMODE_DOWNLOAD,                 // Zモード BASIC/ファイルダウンロード
        ZMODE_PARAM_DOWNLOAD,           // Zモード パラメータダウンロード
        ZMODE_GET_PARAMETER,            // Zモード システムパラメータ取得
        ZMODE_GET_DEFAULT_PARAMETER,    // Zモード 初期値取得
        DMODE_PARAM_DOWNLOAD,           // Dモード パラメータダウンロード
        DMODE_GET_PARAMETER,            // Dモード パラメータ取得
        SMODE_PARAM_DOWNLOAD,           // Sモード パラメータダウンロード
        SMODE_GET_PARAMETER,            // Sモード パラメータ取得
        ZMODE_DOWNLOAD_NEW,             // Zモード ダウンロード（新方式）
        ZMODE_PARAM_DOWNLOAD_NEW,       // Zモード パラメータダウンロード（新方式）
        ZMODE_GET_PARAMETER_NEW,        // Zモード パラメータ取得（新方式）
        DMODE_PARAM_DOWNLOAD_NEW,       // Dモード パラメータダウンロード（新方式）
        DMODE_GET_PARAMETER_NEW,        // Dモード パラメータ取得（新方式）
        EMODE_PARAM_DOWNLOAD_NEW,       // Eモード パラメータダウンロード（新方式）
        EMODE_GET_PARAMETER_NEW,        // Eモード パラメータ取得（新方式）
        IMODE_PARAM_DOWNLOAD_NEW,       // Iモード パラメータダウンロード（新方式）
        IMODE_GET_PARAMETER_NEW,        // Iモード パラメータ取得（新方式）
    }

    /// <summary>
    /// 通信デバイス種別（インターフェイス名 LAN / USB / Serial / FILE に対応）
    /// </summary>
    public enum DeviceType
    {
        DEVICE_TYPE_LAN,
        DEVICE_TYPE_USB,
        DEVICE_TYPE_SERIAL,
        DEVICE_TYPE_FILE,
    }
}
