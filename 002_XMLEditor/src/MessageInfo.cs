/*
 * Loads message tables from encrypted JSON files and saves them back encrypted. Reading decrypts
 * to a file, parses it into MessageEntry, then deletes that decrypted file. Saving writes plain
 * JSON under the shared documents folder and then encrypts that file.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace XML_Editor
{
    /// <summary>
    /// The JSON is an object whose "Message" array holds items keyed "id" and "Msg".
    /// </summary>
    [DataContract]
    public class MessageEntry
    {
        [System.Runtime.Serialization.DataMember(Name = "Message")]
        public CommandData[] Command { get; set; }

        [DataContract]
        public class CommandData
        {
            [System.Runtime.Serialization.DataMember(Name = "id")]
            public string CommandName { get; set; }
            [System.Runtime.Serialization.DataMember(Name = "Msg")]
            public string CommandCode { get; set; }
        }
    }
    
    public class MessageInfo
    {                    
        public static MessageEntry GetMessageFromJson(string FileName, string Language)
        {
			// Reads root\json\<Language>\<FileName>; the returned path names the decrypted copy,
			// which is parsed and then deleted.
			string DecryptFile = Utility.DecryptFile(Path.Combine(Utility.GetBCPSettingToolRootPath(""),"json",Language,FileName));
            StreamReader reader = new StreamReader(DecryptFile, Encoding.GetEncoding("UTF-8"));
			string json = reader.ReadToEnd();
			reader.Close();

			// Text read as UTF-8 is re-encoded as UTF-16 bytes, which the JSON serializer detects,
			// so the parse sees the same characters.
			MemoryStream stream = new MemoryStream(Encoding.Unicode.GetBytes(json));
			MessageEntry result = (MessageEntry)new DataContractJsonSerializer(typeof(MessageEntry)).ReadObject(stream);
			Utility.DeleteDecryptFile(DecryptFile);
			return result;
        }
		public static MessageEntry GetCustomMessageFromJson(string FileName)
		{
			string DecryptFile = Utility.DecryptFile(FileName);
			try
			{
				StreamReader reader = new StreamReader(DecryptFile, Encoding.GetEncoding("UTF-8"));
				string json = reader.ReadToEnd();
				reader.Close();

				MemoryStream stream = new MemoryStream(Encoding.Unicode.GetBytes(json));
				MessageEntry result = (MessageEntry)new DataContractJsonSerializer(typeof(MessageEntry)).ReadObject(stream);
				Utility.DeleteDecryptFile(DecryptFile);
				return result;
			}
			catch (Exception)
			{
				// Any failure, from decryption through parsing, yields null, so callers must check
				// for it.
				return null;
			}
        }

		public static bool SaveCustomMessageJson(string FileName, MessageEntry Message)
		{
			string DecryptFile = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments);
			// Only the file name part of FileName is kept, so the file always lands in this fixed
			// folder.
			DecryptFile = DecryptFile + "\\SOLVIMEX TEC\\BCP Setting Tool\\" + Path.GetFileName(FileName);
			DataContractJsonSerializer pSerializer = new DataContractJsonSerializer(typeof(MessageEntry));

			// FileMode.Create overwrites an existing file; this line is outside the try, so its
			// exceptions propagate instead of returning false.
			FileStream fileStream = new FileStream(DecryptFile, FileMode.Create);

			try
			{
				// ファイルに書き込む
				pSerializer.WriteObject(fileStream, Message);
			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
				fileStream.Close();
				// Encryption runs even when writing failed, and the method then returns false.
				Utility.EncryptFile(DecryptFile);
			}
			return true;
		}
    }
}
