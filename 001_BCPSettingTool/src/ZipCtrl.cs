/*
 * Moves customization files between a zip archive and a fixed product-named folder under the
 * shared Documents folder. Export zips the whole folder and then deletes every entry except .xm_
 * and .jso_ files whose names do not begin with "BCP Setting Tool ". Import writes each entry flat
 * into the folder, overwriting existing files and skipping any entry that resolves outside it.
 * Both methods report any exception only as a false result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;

namespace BCP_Setting_Tool
{
    public class ZipCtrl
    {
        public bool ExportCustomFile(string ZipFileName)
        {
            //カスタマイズファイルが格納されているルートフォルダ
            string strOutFullPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "SOLVIMEX TEC", Application.ProductName);
            try
            {
                // ディレクトリを指定してzipファイルを作成
                if(File.Exists(ZipFileName) == true)
                {
                    // 上書きのときは削除する。
                    File.Delete(ZipFileName);
                }
                // CreateFromDirectory does not overwrite, which is why an existing file is deleted
                // first. With includeBaseDirectory false, entry names are relative to the root
                // folder.
                ZipFile.CreateFromDirectory(strOutFullPath, ZipFileName, CompressionLevel.Optimal, false, Encoding.UTF8);

                List<string> DeleteFileNames = new List<string>();

                // The names are collected first and the entries deleted in a second pass, because
                // deleting entries during the walk over Entries would change the collection being
                // walked.
                using (ZipArchive archive = ZipFile.Open(ZipFileName, ZipArchiveMode.Update))
                {
                    //指定されたファイルが含まれていない場合は削除する。
                    foreach (var entry in archive.Entries)
                    {
                        string extension = System.IO.Path.GetExtension(entry.Name).ToLower();
                        // && binds tighter than ||. An entry is kept only when it is .xm_ or .jso_
                        // and its name does not begin with the 17-character prefix. Example: "BCP
                        // Setting Tool a.xm_" is removed.
                        if (extension != ".xm_"
                            && extension != ".jso_"
                            || entry.Name.Length > 17 && entry.Name.Substring(0, 17) == "BCP Setting Tool ")
                        {
                            // The full name finds an entry in a subfolder again below.
                            DeleteFileNames.Add(entry.FullName);
                        }

                    }
                }

                using (ZipArchive archive = ZipFile.Open(ZipFileName, ZipArchiveMode.Update))
                {
                    foreach (var entryName in DeleteFileNames)
                    {
                        archive.GetEntry(entryName).Delete();
                    }
                }

                return true;
            }
            catch (Exception)
            {
            }
            return false;

        }

        public bool ImportCustomFile(string ZipFileName)
        {
            //カスタマイズファイルが格納されているルートフォルダ
            string strOutFullPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "SOLVIMEX TEC", Application.ProductName);

            try
            {
                // 指定したzipファイルを展開
                string baseFullPath = Path.GetFullPath(strOutFullPath);
                // The trailing separator keeps a sibling folder from passing the check below.
                // Example: a root of "X\Tool" must not accept "X\ToolB\a".
                if (!baseFullPath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                {
                    baseFullPath += Path.DirectorySeparatorChar;
                }
                using (var archive = ZipFile.OpenRead(ZipFileName))
                {
                    foreach (var entry in archive.Entries)
                    {
                        // Only entry.Name, the last path segment, is used, so files from
                        // subfolders land directly in the root. A folder entry has an empty Name
                        // and resolves to the root itself, which lacks the trailing separator and
                        // is skipped.
                        string fileName = Path.GetFullPath(Path.Combine(strOutFullPath, entry.Name));
                        if (!fileName.StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase))
                        {
                            // 展開先フォルダ外を指すエントリは展開しない
                            continue;
                        }
                        // Existing files are overwritten. If an exception occurs partway through,
                        // the entries already extracted stay in place and the method returns
                        // false.
                        entry.ExtractToFile(fileName, true);
                    }
                }
                return true;
            }
            catch(Exception)
            {

            }
            return false;


        }


    }
}
