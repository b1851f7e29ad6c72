using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using Microsoft.Win32;

namespace XML_Editor
{
    class Utility
    {
        /// <summary>
        /// 暗号化
        /// </summary>
        /// <param name="sourceString">暗号化する文字列</param>
        /// <returns></returns>
        public static string EncryptString(string sourceString)
        {
            var rijndael = new RijndaelManaged();
            byte[] key, iv;
            GenerateKeyFromPassword("<ENCRYPTION_PASSWORD>", rijndael.KeySize, out key, rijndael.BlockSize, out iv);
            rijndael.Key = key;
            rijndael.IV = iv;
            //文字列をバイト型配列に変換
            var sourceBytes = System.Text.Encoding.UTF8.GetBytes(sourceString);
            using (var encryptor = rijndael.CreateEncryptor())
            {
                //バイト型配列を暗号化する
                var encryptedBytes = encryptor.TransformFinalBlock(sourceBytes, 0, sourceBytes.Length);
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
                string EnctyptionData = FileName.Substring(0, FileName.Length - 1);
                EnctyptionData = EnctyptionData + "_";
                if (File.Exists(EnctyptionData))
                {
                    StreamReader sr = new StreamReader(EnctyptionData, System.Text.Encoding.GetEncoding("UTF-8"));
                    string Data = sr.ReadToEnd();
                    sr.Close();
                    string DecriptionData = DecryptString(Data);

                    string TempFile = Path.GetTempFileName();
                    StreamWriter sw = new StreamWriter(TempFile, false, System.Text.Encoding.GetEncoding("UTF-8"));
                    sw.Write(DecriptionData);
                    sw.Close();

                    return TempFile;
                }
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
                    string DecriptionData = EncryptString(Data);

                    File.Delete(RawData);
                    RawData = fileName.Substring(0, fileName.Length - 1) + "_";

                    StreamWriter sw = new StreamWriter(RawData, false, System.Text.Encoding.GetEncoding("UTF-8"));
                    sw.Write(DecriptionData);
                    sw.Close();

                    return RawData;
                }
                return fileName;
            }
            catch (Exception)
            {
                return fileName;
            }
        }

        //DeleteDecryptFile         復号化した一時ファイルを削除する。
        public static void DeleteDecryptFile(string FileName)
        {
            try
            {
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
            string BCPSettingToolFolder;

            //インストーラーでインストールしたルートパス取得
            BCPSettingToolFolder = (string)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{014474BB-FDA4-42DD-8BFB-2B1D96D8C4E3}", "InstallLocation", "");
            if (BCPSettingToolFolder == null || BCPSettingToolFolder == "")
            {
                BCPSettingToolFolder = (string)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{014474BB-FDA4-42DD-8BFB-2B1D96D8C4E3}", "InstallLocation", "");
            }
            if (BCPSettingToolFolder == null || BCPSettingToolFolder == "")
            {
                BCPSettingToolFolder = Path.GetDirectoryName(sPath);
            }

            return BCPSettingToolFolder;
        }

        //SetExistenceData      保存されているデータが存在しているのかを確認する。
        // パラメータ　　　Data     書き合わせる文字列
        //              Default  Dataがnullだった場合の返却
        public static string SetExistenceData(string Data, string Default)
        {
            if (Data != null)
                return Data;
            else
                return Default;
        }
    }
}
