using System;

namespace BCP_Setting_Tool
{
    /// <summary>
    /// BASICプログラム／データのエンコード
    /// Turns a BASIC source (keywords from CommandCode / FunctionCode) or a data file into the
    /// blocks written to the printer's BASIC area.
    /// </summary>
    public class BASICEncode
    {
        private int BlockSize;                  // １ブロックのサイズ（KB）
        private BasicEncodeType EncodeType;     // エンコード種別
        private string LastErrorMessage = "";   // 最後のエラー

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="BlockSize">１ブロックのサイズ（KB）</param>
        /// <param name="EncodeType">エンコード種別</param>
        public BASICEncode(int BlockSize, BasicEncodeType EncodeType)
        {
            this.BlockSize = BlockSize;
            this.EncodeType = EncodeType;
        }

        /// <summary>
        /// プログラムのエンコード
        /// </summary>
        /// <param name="FileName">BASICプログラムファイル</param>
        /// <param name="StartBlock">開始ブロック</param>
        /// <param name="fMainProgram">true:メインプログラム</param>
        /// <param name="Buffer">エンコード結果</param>
        /// <param name="UseBlock">使用ブロック数</param>
        public bool EncodeProgram(string FileName, int StartBlock, bool fMainProgram, out byte[] Buffer, out int UseBlock)
        {
            // TODO(P7)
            Buffer = null;
            UseBlock = 0;
            return false;
        }

        /// <summary>
        /// データのエンコード
        /// </summary>
        /// <param name="FileName">データファイル</param>
        /// <param name="StartBlock">開始ブロック</param>
        /// <param name="Buffer">エンコード結果</param>
        /// <param name="UseBlock">使用ブロック数</param>
        /// <param name="DataType">0:システムパラメータ 1:初期値 2:Dモード初期値 3:その他</param>
        public bool EncodeData(string FileName, int StartBlock, out byte[] Buffer, out int UseBlock, byte DataType)
        {
            // TODO(P7)
            Buffer = null;
            UseBlock = 0;
            return false;
        }

        /// <summary>
        /// 最後のエラーメッセージ
        /// </summary>
        public string GetLastErrorMessage()
        {
            return LastErrorMessage;
        }
    }
}
