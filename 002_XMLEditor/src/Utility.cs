/*
 * Static helpers that encrypt and decrypt strings and files, find the install folder in the
 * registry, read and write whole files as bytes or lines, and frame a command between control
 * bytes. An encrypted file sits beside its plain name with the last character swapped for "_".
 * DecryptFile turns that file into a .tmp copy, which DeleteDecryptFile later removes. EncryptFile
 * writes the "_" file and then removes the plain one. EncryptString and DecryptString only agree
 * because both derive their key and IV through GenerateKeyFromPassword from the same inputs. The
 * file helpers catch every exception and report failure through their return value.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using Microsoft.Win32;
using System.Collections.Generic;

namespace XML_Editor
{
    partial class Utility
    {
        /// <summary>
        /// 暗号化
        /// </summary>
        /// <param name="sourceString">暗号化する文字列</param>
        /// <returns></returns>
        public static string EncryptString(string sourceString)
        {
            // A new RijndaelManaged keeps the library defaults of a 256-bit key and a 128-bit
            // block, so GenerateKeyFromPassword is asked for 32 key bytes and 16 IV bytes.
            // DecryptString relies on the same defaults to produce a matching key.
            var rijndael = new RijndaelManaged();
            byte[] key, iv;
            GenerateKeyFromPassword("<ENCRYPTION_PASSWORD>", rijndael.KeySize, out key, rijndael.BlockSize, out iv);
            rijndael.Key = key;
            rijndael.IV = iv;
            //文字列をバイト型配列に変換
            var sourceBytes = System.Text.Encoding.UTF8.GetBytes(sourceString);
            // TransformFinalBlock applies the default PKCS7 padding, so the output is rounded up
            // to the next multiple of 16 bytes: 5 UTF-8 bytes become 16, and exactly 16 bytes
            // become 32.
            using (var encryptor = rijndael.CreateEncryptor())
            {
                //バイト型配列を暗号化する
                var encryptedBytes = encryptor.TransformFinalBlock(sourceBytes, 0, sourceBytes.Length);
                // Base64 keeps the ciphertext printable, so it can be written to text files and
                // XML elements and read back by DecryptString.
                return System.Convert.ToBase64String(encryptedBytes);
            }
        }

        /// <summary>
        /// 復号化
        /// </summary>
        /// <param name="sourceString">復号化する文字列</param>
        /// <returns></returns>
        public static string DecryptString(string sourceString)
        {
            var rijndael = new RijndaelManaged();
            byte[] key, iv;
            GenerateKeyFromPassword("<ENCRYPTION_PASSWORD>", rijndael.KeySize, out key, rijndael.BlockSize, out iv);
            rijndael.Key = key;
            rijndael.IV = iv;
            // Input that is not valid Base64 throws FormatException here, and a null input throws
            // ArgumentNullException. Ciphertext of the wrong length or padding makes
            // TransformFinalBlock throw. None of these are caught in this method.
            var encryptedBytes = System.Convert.FromBase64String(sourceString);
            using (var decryptor = rijndael.CreateDecryptor())
            {
                var bytes = decryptor.TransformFinalBlock(encryptedBytes, 0, encryptedBytes.Length);
                return System.Text.Encoding.UTF8.GetString(bytes);
            }
        }

        /// <summary>
        /// パスワードから共有キーと初期化ベクトルを生成する
        /// </summary>
        /// <param name="password">基になるパスワード</param>
        /// <param name="keySize">共有キーのサイズ（ビット）</param>
        /// <param name="key">作成された共有キー</param>
        /// <param name="blockSize">初期化ベクトルのサイズ（ビット）</param>
        /// <param name="iv">作成された初期化ベクトル</param>
        private static void GenerateKeyFromPassword(string password, int keySize, out byte[] key, int blockSize, out byte[] iv)
        {
            //パスワードから共有キーと初期化ベクトルを作成する
            //saltを決める
            byte[] salt = System.Text.Encoding.UTF8.GetBytes("<ENCRYPTION_SALT>");
            //Rfc2898DeriveBytesオブジェクトを作成する
            var deriveBytes = new System.Security.Cryptography.Rfc2898DeriveBytes(password, salt);
            //反復処理回数を指定する デフォルトで1000回
            deriveBytes.IterationCount = 1000;
            //共有キーと初期化ベクトルを生成する
            key = deriveBytes.GetBytes(keySize / 8);
            // Rfc2898DeriveBytes continues one output stream across calls, so the IV is the 16
            // bytes that follow the 32 key bytes, not a repeat of them. Swapping these two calls
            // would change both values, and existing ciphertext would no longer decrypt.
            iv = deriveBytes.GetBytes(blockSize / 8);
        }

        /// <summary>
        /// DecryptFile      暗号化してあるファイルを一時的に復号化する。
        /// </summary>
        /// <param name="FileName">暗号化してあるフルパスのファイル名</param>
        /// <returns>作成された一時的なフルパスのファイル名</returns>
        public static string DecryptFile(string FileName)
        {
            try
            {
                // The encrypted name is the given name with its last character replaced, so
                // "Data.xml" gives "Data.xm_", and a name already ending in "_" maps to itself. An
                // empty name makes Substring throw, and the catch then returns that empty name.
                string EnctyptionData = FileName.Substring(0, FileName.Length - 1);
                EnctyptionData = EnctyptionData + "_";
                if (File.Exists(EnctyptionData))
                {
                    StreamReader sr = new StreamReader(EnctyptionData, System.Text.Encoding.GetEncoding("UTF-8"));
                    string Data = sr.ReadToEnd();
                    sr.Close();
                    string DecriptionData = DecryptString(Data);

                    // GetTempFileName creates an empty file with a .tmp extension.
                    // DeleteDecryptFile checks for that extension before it deletes anything, and
                    // the encrypted source is left untouched.
                    string TempFile = Path.GetTempFileName();
                    StreamWriter sw = new StreamWriter(TempFile, false, System.Text.Encoding.GetEncoding("UTF-8"));
                    sw.Write(DecriptionData);
                    sw.Close();

                    return TempFile;
                }
                // With no encrypted file, the caller gets its own name back and can read the plain
                // file directly. A failed read or decrypt returns that name too.
                return FileName;
            }
            catch (Exception)
            {
                return FileName;
            }
        }

        //DecryptoXMLFile       暗号化してあるファイルの復号化し、XMLファイルを作成する。
        public static string DecryptXMLFile(string fileName)
        {
            // Unlike DecryptFile, this method writes the plain text to fileName itself, replacing
            // any file already there. The "_" name is derived outside the try, so an empty
            // fileName throws to the caller.
            string EnctyptionData = fileName.Substring(0, fileName.Length - 1);
            EnctyptionData = EnctyptionData + "_";

            try
            {
                if (File.Exists(EnctyptionData))
                {
                    StreamReader sr = new StreamReader(EnctyptionData, System.Text.Encoding.GetEncoding("UTF-8"));
                    string Data = sr.ReadToEnd();
                    sr.Close();
                    string DecriptionData = DecryptString(Data);

                    StreamWriter sw = new StreamWriter(fileName, false, System.Text.Encoding.GetEncoding("UTF-8"));
                    sw.Write(DecriptionData);
                    sw.Close();
                    return fileName;
                }
                // With no encrypted file, or on any failure, the "_" name is returned instead of
                // fileName. A caller can therefore tell that no plain file was produced by
                // comparing the result with its argument, unless fileName already ends in "_".
                return EnctyptionData;
            }
            catch (Exception)
            {
                return EnctyptionData;
            }
        }

        /// <summary>
        /// EncryptFile     ファイルを暗号化する。
        /// </summary>
        /// <param name="fileName">暗号化したいフルパスのファイル名</param>
        /// <returns>暗号化された、フルパスのファイル名</returns>
        public static string EncryptFile(string fileName)
        {
            try
            {
                string RawData = fileName;
                if (File.Exists(RawData))
                {
                    StreamReader sr = new StreamReader(RawData, System.Text.Encoding.GetEncoding("UTF-8"));
                    string Data = sr.ReadToEnd();
                    sr.Close();
                    string EncryptionData = EncryptString(Data);

                    // This uses the same naming as DecryptFile: "Data.xml" is written as
                    // "Data.xm_", replacing any older encrypted copy.
                    RawData = fileName.Substring(0, fileName.Length - 1) + "_";

                    StreamWriter sw = new StreamWriter(RawData, false, System.Text.Encoding.GetEncoding("UTF-8"));
                    sw.Write(EncryptionData);
                    sw.Close();
                    // The plain file goes only once the encrypted one is written. A name that
                    // already ends in "_" was written over in place.
                    if (RawData != fileName)
                    {
                        File.Delete(fileName);
                    }

                    return RawData;
                }
                return fileName;
            }
            catch (Exception)
            {
                // On any failure the plain file is still in place, because deleting it is the last
                // step.
                return fileName;
            }
        }

        //DeleteDecryptFile         復号化した一時ファイルを削除する。
        public static void DeleteDecryptFile(string FileName)
        {
            try
            {
                // Only names with a .tmp extension, compared case-insensitively, are deleted, so a
                // caller's own file returned by DecryptFile stays in place. A null name makes
                // ToLower throw, and that exception is swallowed like a failed delete.
                if (Path.GetExtension(FileName).ToLower() == ".tmp")
                {
                    File.Delete(FileName);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// BCP Setting Toolのインストール先を取得する。
        /// </summary>
        /// <param name="sPath">BCP Setting Toolの実行ファイルがあるディレクトリ情報</param>
        /// <returns>インストール先</returns>
        public static string GetBCPSettingToolRootPath(string sPath)
        {
            // Registry.GetValue returns null when the key is absent, and returns the supplied ""
            // when the key exists without an InstallLocation value, so both cases are tested. The
            // WOW6432Node key is tried first, then the native key, and last the folder that holds
            // sPath.
            string BCPSettingToolFolder;

            //インストーラーでインストールしたルートパス取得
            BCPSettingToolFolder = (string)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{014474BB-FDA4-42DD-8BFB-2B1D96D8C4E3}", "InstallLocation", "");
            if (BCPSettingToolFolder == null || BCPSettingToolFolder == "")
            {
                BCPSettingToolFolder = (string)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{014474BB-FDA4-42DD-8BFB-2B1D96D8C4E3}", "InstallLocation", "");
            }
            if (BCPSettingToolFolder == null || BCPSettingToolFolder == "")
            {
                // GetDirectoryName drops the file part, so a path such as "D:\Tool\App.exe" gives
                // "D:\Tool".
                BCPSettingToolFolder = Path.GetDirectoryName(sPath);
            }

            return BCPSettingToolFolder;
        }

        /// <summary>
        /// GetFileBinaryData      ファイルの内容をすべて読み込む。
        /// </summary>
        /// <param name="FileName">フルパスのファイル名</param>
        /// <returns>ファイルの内容（読み込めない場合はnull）</returns>
        public static byte[] GetFileBinaryData(string FileName)
        {
            try
            {
                // Any failure, such as a missing file or denied access, returns null rather than
                // throwing, so callers must test for null. An existing empty file gives a
                // zero-length array instead.
                return File.ReadAllBytes(FileName);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// WriteFileBinaryData    データをファイルに書き込む（既存ファイルは上書き）。
        /// </summary>
        /// <param name="FileName">フルパスのファイル名</param>
        /// <param name="Data">書き込むデータ</param>
        /// <returns>true:正常 false:書き込み失敗</returns>
        public static bool WriteFileBinaryData(string FileName, byte[] Data)
        {
            try
            {
                // WriteAllBytes creates or truncates the file. A null Data throws
                // ArgumentNullException, which returns false like any other I/O failure.
                File.WriteAllBytes(FileName, Data);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// GetFileStringData      テキストファイルを１行ずつ読み込み、Dataの後ろに追加する。
        /// </summary>
        /// <param name="FileName">フルパスのファイル名</param>
        /// <param name="Data">読み込んだ行の格納先</param>
        /// <returns>true:正常 false:読み込み失敗</returns>
        public static bool GetFileStringData(string FileName, List<string> Data)
        {
            try
            {
                // The file is decoded with the system's default encoding. Lines are appended to
                // whatever Data already holds, and a failure partway through leaves the lines read
                // so far in Data while the method returns false.
                using (StreamReader sr = new StreamReader(FileName, Encoding.Default))
                {
                    string Line;
                    while ((Line = sr.ReadLine()) != null)
                    {
                        Data.Add(Line);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// WriteFileStringArray   Dataの各要素を１行（CR LF区切り）としてファイルに書き込む。
        /// </summary>
        /// <param name="FileName">フルパスのファイル名</param>
        /// <param name="Data">書き込む行</param>
        /// <returns>true:正常 false:書き込み失敗</returns>
        public static bool WriteFileStringArray(string FileName, List<string> Data)
        {
            try
            {
                StringBuilder Text = new StringBuilder();
                // Every line, the last one included, is followed by CR LF: ["a","b"] gives
                // "a\r\nb\r\n", and an empty list writes a zero-byte file.
                foreach (string Line in Data)
                {
                    Text.Append(Line).Append("\r\n");
                }
                // GetBytes writes no byte order mark, so the file holds the lines only.
                File.WriteAllBytes(FileName, Encoding.Default.GetBytes(Text.ToString()));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// SetCommandData         コマンド文字列をコントロールコードで囲んだ送信データを作成する。
        ///                        ControlCode[0] + コマンド + ControlCode[1] + ControlCode[2]
        /// </summary>
        /// <param name="Command">コマンド文字列</param>
        /// <param name="ControlCode">コントロールコード（3バイト）</param>
        /// <returns>送信データ</returns>
        public static byte[] SetCommandData(string Command, byte[] ControlCode)
        {
            // The buffer length counts encoded bytes, not characters. For example, Command "AB"
            // with ControlCode {c0,c1,c2} gives the five bytes c0,'A','B',c1,c2. A ControlCode
            // shorter than three bytes throws IndexOutOfRangeException, which is not caught here.
            byte[] CommandData = Encoding.Default.GetBytes(Command);
            byte[] SendData = new byte[CommandData.Length + 3];

            SendData[0] = ControlCode[0];
            Array.Copy(CommandData, 0, SendData, 1, CommandData.Length);
            SendData[CommandData.Length + 1] = ControlCode[1];
            SendData[CommandData.Length + 2] = ControlCode[2];
            return SendData;
        }

        //SetExistenceData      保存されているデータが存在しているのかを確認する。
        // パラメータ　　　Data     書き合わせる文字列
        //              Default  Dataがnullだった場合の返却
        public static string SetExistenceData(string Data, string Default)
        {
            // Only null selects Default; an empty string is returned as it is.
            if (Data != null)
                return Data;
            else
                return Default;
        }
    }
}
