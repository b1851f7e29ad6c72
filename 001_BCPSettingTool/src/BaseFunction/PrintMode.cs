using System;

namespace BaseFunction
{
    /// <summary>
    /// プリンタの動作モード（ビットフラグ）
    /// CommunicationPrinter.CheckCurrentPrintMode compares the printer's current mode with a mask
    /// built from these flags.
    /// </summary>
    [Flags]
    public enum PrintMode
    {
        SYSTEM   = 0x0001,     // システムモード
        TPCL     = 0x0002,     // TPCL
        TPCL1    = 0x0004,     // TPCL（第２）
        LABEL    = 0x0008,     // ラベル
        RECEIPT  = 0x0010,     // レシート
        RECEIPT1 = 0x0020,     // レシート（第２）
        ESCPOS   = 0x0040,     // ESC/POS
        TPCL_S   = 0x0080,     // TPCL（S）
        TPCL1_S  = 0x0100,     // TPCL（第２, S）
        LABEL_S  = 0x0200,     // ラベル（S）
        TPCL_LE  = 0x0400,     // TPCL（LE）
        TPCL_LE1 = 0x0800,     // TPCL（第２, LE）
        // TPCLの全モード（ラベル発行系）
        TPCL_ALL = TPCL | TPCL1 | LABEL | TPCL_S | TPCL1_S | LABEL_S | TPCL_LE | TPCL_LE1,
    }

    /// <summary>
    /// EPシリーズのメンテナンス情報の並び（GetReceiveParameterの要素番号）
    /// Every value before JM_OSI is a length in thousandths; Language is "0" (Japanese) or
    /// another code (English).
    /// </summary>
    public enum MaintenanceEP
    {
        FEED_LENGTH = 0,    // 用紙送り距離
        PRINT_LENGTH,       // 印字距離
        JM_OSI,             // JM/OSI
        Language,           // 言語
    }
}
