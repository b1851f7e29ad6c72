/*
 * Builds and splits firmware ROM images made of a 288-byte header, a data body, and a trailing
 * block that ends in a 256-byte footer. Header and Footer each convert between their properties
 * and a fixed byte layout. Parse reads ASCII text fields and big-endian integers out of a block of
 * the exact size, and CreateHeader/CreateFooter write them back into a space-filled block with
 * fixed marker bytes. CreateROM builds the footer first, because the footer's checksum feeds the
 * header's checksum text, then joins header, data and a 262144-byte tail. OTFDivideRomFile parses
 * an existing image, cuts its body into 4 MiB pieces and rebuilds one image per piece, reusing one
 * Header and one Footer whose address and size fields are overwritten on each round.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BCP_Setting_Tool
{
    public class FirmwareRomInfo
    {
        /// <summary>
        /// Byte offset and length of one field, measured from the start of its header or footer
        /// block.
        /// </summary>
        private class RomParam
        {
            public int Offset { get; set; }
            public int Length { get; set; }
        }


        //ヘッダー情報保持用
        public class Header 
        {
            //ヘッダーサイズ
            public static readonly int HEADER_SIZE = 288;

            //非公開クラス
            private class HeaderInfo
            {
                //start of data
                public static readonly RomParam StartData = new RomParam() { Offset = 0, Length = 8 };
                //機種情報
                public static readonly RomParam Model = new RomParam() { Offset = 16, Length = 32 };
                //品番
                public static readonly RomParam ProductCode = new RomParam() { Offset = 32, Length = 16 };
                //バージョン情報
                public static readonly RomParam Version = new RomParam() { Offset = 64, Length = 32 };
                //チェックサム
                public static readonly RomParam checksum = new RomParam() { Offset = 96, Length = 32 };
                //セクション情報
                public static readonly RomParam Section = new RomParam() { Offset = 128, Length = 16 };
                //アドレス
                public static readonly RomParam Address = new RomParam() { Offset = 144, Length = 16 };
                //コメント
                public static readonly RomParam Comment = new RomParam() { Offset = 160, Length = 96 };
                //コード開始アドレス
                public static readonly RomParam AddressB = new RomParam() { Offset = 275, Length = 4 };
                //コード終了アドレス
                public static readonly RomParam SizeB = new RomParam() { Offset = 280, Length = 2 };

            };
            #region プロパティー

            //start of data
            public String StartData { get; set; }
            //機種情報
            public string Model { get; set; }
            //品番
            public String ProductCode { get; set; }
            //バージョン情報
            public String Version { get; set; }
            //チェックサム
            public String checksum { get; set; }
            //セクション情報
            public String Section { get; set; }
            //アドレス情報
            public String Address { get; set; }
            //コメント
            public String Comment { get; set; }
            //コードアドレス
            public uint AddressB { get; set; }
            //コード終了アドレス
            public uint SizeB { get; set; }
            #endregion

            //ヘッダー情報
            private List<Byte> HeaderData = new List<Byte>(HEADER_SIZE);

            // コンストラクタ
            public Header()
            {
                // StartData defaults to "BAR" padded with spaces to its 8-byte field. The other
                // text properties stay null until they are set or parsed, and CreateHeader calls
                // PadRight on each of them, so all must be assigned before a header is built.
                this.StartData = "BAR" + new String(' ', 5);

            }    /** コンストラクタ */

            //ヘッダーファイル解析
            public Boolean Parse(byte[] Header)
            {
                // Keeps a copy of the input and accepts only a block of exactly HEADER_SIZE (288)
                // bytes. For any other length it returns false and leaves every property as it
                // was.
                HeaderData = new List<byte>(Header);

                if (HeaderData.Count != HEADER_SIZE)
                {
                    return false;
                }

                // Text fields are decoded as ASCII with their padding kept, so a parsed value goes
                // back through CreateHeader at the same length; bytes above 0x7F decode as '?'.
                // Model spans bytes 16–47, so it also contains the ProductCode bytes 32–47.
                this.StartData = Encoding.ASCII.GetString(HeaderData.GetRange(HeaderInfo.StartData.Offset, HeaderInfo.StartData.Length).ToArray());
                this.Model = Encoding.ASCII.GetString(HeaderData.GetRange(HeaderInfo.Model.Offset, HeaderInfo.Model.Length).ToArray());
                this.ProductCode = Encoding.ASCII.GetString(HeaderData.GetRange(HeaderInfo.ProductCode.Offset, HeaderInfo.ProductCode.Length).ToArray());
                this.Version = Encoding.ASCII.GetString(HeaderData.GetRange(HeaderInfo.Version.Offset, HeaderInfo.Version.Length).ToArray());
                this.checksum = Encoding.ASCII.GetString(HeaderData.GetRange(HeaderInfo.checksum.Offset, HeaderInfo.checksum.Length).ToArray());
                this.Section = Encoding.ASCII.GetString(HeaderData.GetRange(HeaderInfo.Section.Offset, HeaderInfo.Section.Length).ToArray());
                this.Address = Encoding.ASCII.GetString(HeaderData.GetRange(HeaderInfo.Address.Offset, HeaderInfo.Address.Length).ToArray());
                this.Comment = Encoding.ASCII.GetString(HeaderData.GetRange(HeaderInfo.Comment.Offset, HeaderInfo.Comment.Length).ToArray());
                // The integers are stored big-endian, and Reverse puts them into host order before
                // BitConverter reads them. Example: bytes 00 10 00 00 at 275–278 give AddressB
                // 0x00100000.
                this.AddressB = BitConverter.ToUInt32(Reverse(HeaderData.GetRange(HeaderInfo.AddressB.Offset, HeaderInfo.AddressB.Length).ToArray(), Endian.Big), 0);
                // SizeB is read from the two bytes 280–281 only, so a parsed value never exceeds
                // 0xFFFF.
                this.SizeB = BitConverter.ToUInt16(Reverse(HeaderData.GetRange(HeaderInfo.SizeB.Offset, HeaderInfo.SizeB.Length).ToArray(), Endian.Big), 0);

                return true;
            }

            //Header情報作成
            public Byte[] CreateHeader(Byte[] Data)
            {
                // The block starts filled with ASCII spaces, so every byte not written below, such
                // as 256–270, stays a space.
                Byte[] bHeader = new Byte[HEADER_SIZE];

                for (int i = 0; i < bHeader.Length; i++)
                {
                    bHeader[i] = 0x20;//半角スペースで初期化

                }

                // Each text field is padded to its field length and copied for exactly that
                // length, so longer values are cut off, and characters outside ASCII become '?'.
                // The fields are written in order, so ProductCode, copied after Model, overwrites
                // bytes 32–47 of the Model field.
                Array.Copy(Encoding.ASCII.GetBytes(this.StartData.PadRight(FirmwareRomInfo.Header.HeaderInfo.StartData.Length)), 0, bHeader, FirmwareRomInfo.Header.HeaderInfo.StartData.Offset, FirmwareRomInfo.Header.HeaderInfo.StartData.Length);
                Array.Copy(Encoding.ASCII.GetBytes(this.Model.PadRight(FirmwareRomInfo.Header.HeaderInfo.Model.Length)), 0, bHeader, FirmwareRomInfo.Header.HeaderInfo.Model.Offset, FirmwareRomInfo.Header.HeaderInfo.Model.Length);
                Array.Copy(Encoding.ASCII.GetBytes(this.ProductCode.PadRight(FirmwareRomInfo.Header.HeaderInfo.ProductCode.Length)), 0, bHeader, FirmwareRomInfo.Header.HeaderInfo.ProductCode.Offset, FirmwareRomInfo.Header.HeaderInfo.ProductCode.Length);
                Array.Copy(Encoding.ASCII.GetBytes(this.Version.PadRight(FirmwareRomInfo.Header.HeaderInfo.Version.Length)), 0, bHeader, FirmwareRomInfo.Header.HeaderInfo.Version.Offset, FirmwareRomInfo.Header.HeaderInfo.Version.Length);
                Array.Copy(Encoding.ASCII.GetBytes(this.checksum.PadRight(FirmwareRomInfo.Header.HeaderInfo.checksum.Length)), 0, bHeader, FirmwareRomInfo.Header.HeaderInfo.checksum.Offset, FirmwareRomInfo.Header.HeaderInfo.checksum.Length);
                Array.Copy(Encoding.ASCII.GetBytes(this.Section.PadRight(FirmwareRomInfo.Header.HeaderInfo.Section.Length)), 0, bHeader, FirmwareRomInfo.Header.HeaderInfo.Section.Offset, FirmwareRomInfo.Header.HeaderInfo.Section.Length);
                Array.Copy(Encoding.ASCII.GetBytes(this.Address.PadRight(FirmwareRomInfo.Header.HeaderInfo.Address.Length)), 0, bHeader, FirmwareRomInfo.Header.HeaderInfo.Address.Offset, FirmwareRomInfo.Header.HeaderInfo.Address.Length);
                Array.Copy(Encoding.ASCII.GetBytes(this.Comment.PadRight(FirmwareRomInfo.Header.HeaderInfo.Comment.Length)), 0, bHeader, FirmwareRomInfo.Header.HeaderInfo.Comment.Offset, FirmwareRomInfo.Header.HeaderInfo.Comment.Length);

                // Bytes 271–274, 279 and 282–287 are fixed bytes placed around the two binary
                // fields. Parse does not read or check them.
                bHeader[271] = 0x1B;
                bHeader[272] = Convert.ToByte('L');
                bHeader[273] = Convert.ToByte('D');
                bHeader[274] = Convert.ToByte(';');

                // AddressB goes to bytes 275–278 as four big-endian bytes.
                Array.Copy(Reverse(BitConverter.GetBytes(this.AddressB), Endian.Big), 0, bHeader, FirmwareRomInfo.Header.HeaderInfo.AddressB.Offset, FirmwareRomInfo.Header.HeaderInfo.AddressB.Length);

                bHeader[279] = Convert.ToByte(',');

                // GetBytes on the uint SizeB yields four bytes, and after conversion to
                // big-endian, source index 2 selects the low 16 bits. A SizeB of 0x00011100 is
                // written as 11 00, and its upper bits are lost.
                Array.Copy(Reverse(BitConverter.GetBytes(this.SizeB), Endian.Big), 2, bHeader, FirmwareRomInfo.Header.HeaderInfo.SizeB.Offset, FirmwareRomInfo.Header.HeaderInfo.SizeB.Length);

                bHeader[282] = 0x0A;
                bHeader[283] = 0x00;
                bHeader[284] = 0x1B;
                bHeader[285] = Convert.ToByte('L');
                bHeader[286] = Convert.ToByte('P');
                bHeader[287] = Convert.ToByte(';');

                return bHeader.ToArray();
            }

        };

        //フッダー情報保持用
        public class Footer
        {
            //フッターサイズ
            public static readonly int FOOTER_SIZE = 256;

            //非公開クラス
            private class FooterInfo
            {
                //サイズ
                public static readonly RomParam Size = new RomParam() { Offset = 0, Length = 4 };
                //ロードアドレス
                public static readonly RomParam Address = new RomParam() { Offset = 4, Length = 4 };
                //日付
                public static readonly RomParam Date = new RomParam() { Offset = 32, Length = 9 };
                //機種_年月日
                public static readonly RomParam Model = new RomParam() { Offset = 48, Length = 12 };
                //バージョン
                public static readonly RomParam Version = new RomParam() { Offset = 64, Length = 5 };
                //セクション
                public static readonly RomParam Section = new RomParam() { Offset = 80, Length = 16 };
                //機種_PC & 機種_model
                public static readonly RomParam PCInfo = new RomParam() { Offset = 96, Length = 4 };
                //機種_PC & 機種_model
                public static readonly RomParam ModelInfo = new RomParam() { Offset = 100, Length = 8 };
                //ロードファイル識別文字列
                public static readonly RomParam TTECLOADFILE = new RomParam() { Offset = 240, Length = 13 };
                //チェックサム
                public static readonly RomParam checksum = new RomParam() { Offset = 254, Length = 1 };
                //表示スキップ?
                public static readonly RomParam Terminate = new RomParam() { Offset = 255, Length = 1 };

            };

            #region プロパティー
            //サイズ情報
            public UInt32 Size { get; set; }
            //アドレス情報
            public UInt32 Address { get; set; }
            //日付
            public String Date { get; set; }
            //機種情報
            public String Model { get; set; }
            //バージョン情報
            public String Version { get; set; }
            //セクション情報
            public String Section { get; set; }
            //機種情報_PC
            public String PCInfo { get; set; }
            //機種情報_Model
            public String ModelInfo { get; set; }
            //ロードファイル識別文字列
            public String TTECLOADFILE { get; set; }
            //チェックサム
            public byte checksum { get; set; }
            //表示スキップ?
            public byte Terminate { get; set; }

            #endregion

            //フッター情報
            private List<Byte> FooterData = new List<Byte>(FOOTER_SIZE);

            // コンストラクタ
            public Footer()
            {
                // Only TTECLOADFILE and Terminate get defaults. The other text properties stay
                // null, and CreateFooter calls PadRight on each of them. The default string has 16
                // characters, but its field holds 13, so only the first 13 bytes are written.
                this.TTECLOADFILE = "ZENLAVO LOADFILE";
                this.Terminate = 0x58;
            }    /** コンストラクタ */

            //フッタ―ファイル解析
            public Boolean Parse(byte[] hooter)
            {
                // Same contract as Header.Parse: the block must be exactly FOOTER_SIZE (256)
                // bytes, or the method returns false with the properties unchanged.
                FooterData = new List<byte>(hooter);

                if (FooterData.Count != Footer.FOOTER_SIZE)
                {
                    return false;
                }

                // Size and Address are four-byte big-endian values at bytes 0–3 and 4–7.
                Size = BitConverter.ToUInt32(Reverse(FooterData.GetRange(FooterInfo.Size.Offset, FooterInfo.Size.Length).ToArray(), Endian.Big), 0);
                Address = BitConverter.ToUInt32(Reverse(FooterData.GetRange(FooterInfo.Address.Offset, FooterInfo.Address.Length).ToArray(), Endian.Big), 0);
                Date = Encoding.ASCII.GetString(FooterData.GetRange(FooterInfo.Date.Offset, FooterInfo.Date.Length).ToArray());
                Model = Encoding.ASCII.GetString(FooterData.GetRange(FooterInfo.Model.Offset, FooterInfo.Model.Length).ToArray());
                Version = Encoding.ASCII.GetString(FooterData.GetRange(FooterInfo.Version.Offset, FooterInfo.Version.Length).ToArray());
                Section = Encoding.ASCII.GetString(FooterData.GetRange(FooterInfo.Section.Offset, FooterInfo.Section.Length).ToArray());
                PCInfo = Encoding.ASCII.GetString(FooterData.GetRange(FooterInfo.PCInfo.Offset, FooterInfo.PCInfo.Length).ToArray());
                ModelInfo = Encoding.ASCII.GetString(FooterData.GetRange(FooterInfo.ModelInfo.Offset, FooterInfo.ModelInfo.Length).ToArray());
                TTECLOADFILE = Encoding.ASCII.GetString(FooterData.GetRange(FooterInfo.TTECLOADFILE.Offset, FooterInfo.TTECLOADFILE.Length).ToArray());
                // The last two bytes are read raw, so checksum holds whatever was stored at byte
                // 254, not a recomputed value.
                checksum = FooterData[FooterInfo.checksum.Offset];
                Terminate = FooterData[FooterInfo.Terminate.Offset];

                return true;
            }

            //Hooter情報作成
            public Byte[] CreateFooter(byte[] Data)
            {
                Byte[] bHooter = new Byte[FOOTER_SIZE];

                for (int i = 0; i < bHooter.Length; i++)
                {
                    bHooter[i] = 0x20;//半角スペースで初期化
                }

                // Size and Address are written big-endian, mirroring Parse.
                Array.Copy(Reverse(BitConverter.GetBytes(this.Size), Endian.Big), 0, bHooter, FooterInfo.Size.Offset, FooterInfo.Size.Length);
                Array.Copy(Reverse(BitConverter.GetBytes(this.Address), Endian.Big), 0, bHooter, FooterInfo.Address.Offset, FooterInfo.Address.Length);
                Array.Copy(Encoding.ASCII.GetBytes(this.Date.PadRight(FooterInfo.Date.Length)), 0, bHooter, FooterInfo.Date.Offset, FooterInfo.Date.Length);
                Array.Copy(Encoding.ASCII.GetBytes(this.Model.PadRight(FooterInfo.Model.Length)), 0, bHooter, FooterInfo.Model.Offset, FooterInfo.Model.Length);
                Array.Copy(Encoding.ASCII.GetBytes(this.Version.PadRight(FooterInfo.Version.Length)), 0, bHooter, FooterInfo.Version.Offset, FooterInfo.Version.Length);
                Array.Copy(Encoding.ASCII.GetBytes(this.Section.PadRight(FooterInfo.Section.Length)), 0, bHooter, FooterInfo.Section.Offset, FooterInfo.Section.Length);
                Array.Copy(Encoding.ASCII.GetBytes(this.PCInfo.PadRight(FooterInfo.PCInfo.Length)), 0, bHooter, FooterInfo.PCInfo.Offset, FooterInfo.PCInfo.Length);
                Array.Copy(Encoding.ASCII.GetBytes(this.ModelInfo.PadRight(FooterInfo.ModelInfo.Length)), 0, bHooter, FooterInfo.ModelInfo.Offset, FooterInfo.ModelInfo.Length);
                Array.Copy(Encoding.ASCII.GetBytes(this.TTECLOADFILE.PadRight(FooterInfo.TTECLOADFILE.Length)), 0, bHooter, FooterInfo.TTECLOADFILE.Offset, FooterInfo.TTECLOADFILE.Length);

                // Byte 254 is zeroed so the placeholder adds nothing to the sum below. Byte 255 is
                // always 0x58, whatever Terminate holds.
                bHooter[bHooter.Length - 2] = 0x00;
                bHooter[bHooter.Length - 1] = 0x58;

                // The sum covers Data followed by the whole footer, accumulated in a byte that
                // wraps modulo 256.
                List<Byte> calc_Data = new List<byte>();
                byte calc = 0;

                calc_Data.AddRange(Data);
                calc_Data.AddRange(bHooter);

                for( int i = 0;i < calc_Data.Count; i++)
                {
                    calc += calc_Data[i];
                }

                // The checksum is the two's-complement negation of that sum, so Data plus the
                // finished footer adds up to 0 modulo 256. Example: a sum of 0x37 gives 0x100 −
                // 0x37 = 0xC9, and 0x37 + 0xC9 wraps to 0. A sum of 0 gives 0x100 & 0xFF = 0.
                checksum = bHooter[bHooter.Length - 2] = (byte)(0x100 - (calc & 0x00FF) & 0x00FF);

                return bHooter.ToArray();
            }

        };


        private enum Endian
        {
            Big = 1,
            Little = 0
        };
        /// <summary>
        /// Reverses the bytes when host order differs from the requested order; == binds tighter
        /// than ^. On a little-endian host, Endian.Big reverses and Endian.Little does not.
        /// Reversal is its own inverse, so the same call serves reading and writing. The input
        /// array itself is returned when no reversal is needed.
        /// </summary>
        private static byte[] Reverse(byte[] bytes, Endian endian)
        {
            if (BitConverter.IsLittleEndian ^ endian == Endian.Little)
            {
                return bytes.Reverse<byte>().ToArray();
            }
            return bytes;
        }

        /// <summary>
        /// The result is the header, Data unchanged, and then a 262144-byte tail of zeros whose
        /// last 256 bytes are the footer. Its length is 288 + Data.Length + 262144.
        /// </summary>
        public static byte[] CreateROM(byte[] Data, Header header,Footer footer)
        {
            List<Byte> lstOut = new List<byte> ();
            Byte[] whiteHooter = new Byte[262144];

            // The footer is built first because CreateFooter sets footer.checksum, which the
            // header checksum below needs. The zero padding before the footer adds nothing to that
            // sum.
            Array.Copy(footer.CreateFooter(Data),0, whiteHooter, whiteHooter.Length - FirmwareRomInfo.Footer.FOOTER_SIZE, FirmwareRomInfo.Footer.FOOTER_SIZE);

            // The ~ operator promotes the byte to int, so ~c + 1 equals −c, and the cast keeps its
            // low byte. A footer checksum of 0xC9 gives 0x37 and the text "3700", which is the
            // byte sum of Data and the footer without its checksum byte.
            header.checksum = string.Format("{0:X2}00", (Byte)(~footer.checksum + 1));

            // CreateHeader uses the header fields as they stand, so SizeB, AddressB and Address
            // must be set before CreateROM is called.
            lstOut.AddRange(header.CreateHeader(Data));
            lstOut.AddRange(Data);
            lstOut.AddRange(whiteHooter);
         
            return lstOut.ToArray();

        }



        /// <summary>
        /// 分割処理(OTFリフレッシュ　４ＭＢ)
        /// </summary>
        public static List<DownloadData> OTFDivideRomFile(DownloadData DLData,Boolean fOTFReg)
        {
            // With fOTFReg true, the body is everything after the header, including the trailing
            // 256 bytes; otherwise those bytes are left out. These allocations sit outside the
            // try, so BinaryData shorter than the header (plus the footer when fOTFReg is false)
            // throws to the caller instead of returning null.
            Byte[] HeaderData = new byte[FirmwareRomInfo.Header.HEADER_SIZE];
            Byte[] FooterData = new byte[FirmwareRomInfo.Footer.FOOTER_SIZE];

            Byte[] DivData;
            
            if (fOTFReg == true)
            {
                DivData = new byte[DLData.BinaryData.Length - HeaderData.Length];

            }
            else
            {
                DivData = new byte[DLData.BinaryData.Length - HeaderData.Length - FooterData.Length];
            }
  
            try
            {
                // The header and footer are always taken from the first 288 and the last 256
                // bytes, whatever fOTFReg is.
                Array.Copy(DLData.BinaryData, 0, HeaderData, 0, HeaderData.Length);
                Array.Copy(DLData.BinaryData, DLData.BinaryData.Length - FooterData.Length, FooterData, 0, FooterData.Length);
                Array.Copy(DLData.BinaryData, HeaderData.Length, DivData, 0, DivData.Length);

                FirmwareRomInfo.Footer footer = new FirmwareRomInfo.Footer();
                FirmwareRomInfo.Header header = new FirmwareRomInfo.Header();

                // Both blocks have exactly the required size, so Parse succeeds. Their parsed
                // properties are the template that every piece reuses.
                header.Parse(HeaderData);
                footer.Parse(FooterData);


                List<DownloadData> lst = new List<DownloadData>();

                string section = DLData.DlFileInfo.Section;

                //ファームウェアアドレス
                UInt32 offset = footer.Address;
                // Piece n is placed at the footer's load address plus n × 4 MiB.
                UInt32 Max = 0x400000; //分割サイズMax 4MB


                //分割するかどうかの判定
                if (DivData.Length > Max)
                {
                    // A body of 4 MiB or less produces no pieces, and the method returns an empty
                    // list, not null. Otherwise the default count is the floor of length / 4 MiB,
                    // so a 10 MiB body gives 2 pieces covering its first 8 MiB.
                    UInt32 count = (UInt32)DivData.Length / Max;

                    if (section == "MAIN")
                    {
                        // For MAIN the count rounds up: a 10 MiB body gives (0xA00000 + 0x3FFFFF)
                        // / 0x400000 = 3 pieces, and the last one holds 2 MiB.
                        count = (UInt32)((DivData.Length + Max - 1) / Max);
                    }

                    // DBCS4 adds one to the count: a 9 MiB body gives 2 + 1 = 3 pieces, and the
                    // last one holds 1 MiB.
                    count = section == "DBCS4" ? count + 1 : count;

                    for (UInt32 loop = 0; loop < count; loop++)
                    {
                        //ダウンロードファイル初期化(secitionが違うだけで同じファイルからCreateする);
                        DownloadData div_data = new DownloadData(DLData.DlFileInfo);

                        // The label is the section name, the 1-based piece number and the count,
                        // for example "MAIN 2/3".
                        div_data.DlFileInfo.Section = String.Format("{0} {1}/{2}", section, (loop + 1), count);

                        // Each piece is a full 4 MiB except the last, which takes whatever
                        // remains.
                        UInt32 Size = Math.Min(Max, ((UInt32)DivData.Length - loop * Max));

                        byte[] Data = new byte[Size];

                        Array.Copy(DivData, loop * Max, Data, 0, Size);

                        // Both size fields get the piece size in whole KiB (truncated) plus 256,
                        // so a full 4 MiB piece gives 4096 + 256 = 4352. The header stores only
                        // the low 16 bits of SizeB.
                        header.SizeB = footer.Size = (Size) / 1024 + 256;
                        // The piece's load address is set both as a number and as 8-digit hex
                        // text. An offset of 0x00100000 with loop 1 gives 0x00500000 and
                        // "00500000"; the uint addition wraps on overflow.
                        header.AddressB = offset + Max * loop;
                        header.Address = String.Format("{0:X8}", header.AddressB);
                        footer.Address = offset + Max * loop;

                        // The header and footer objects are shared across iterations, and
                        // CreateROM overwrites their checksum fields. Every field it reads must
                        // therefore be set above before this call on each round.
                        div_data.BinaryData = CreateROM(Data, header, footer);

                        lst.Add(div_data);
                    }
                }

                return (lst);
            }
            catch (Exception)
            {
                // Any exception inside the try yields null, so a caller can tell a failure (null)
                // from a body that needed no split (an empty list).
                return (null);
            }
        }


    }
}
