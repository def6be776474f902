using System;
using System.Security.Cryptography;
using System.Text;

namespace priraTia
{
	public class CryptoString
	{
		/// <summary>
		/// AES-256 in CBC mode; the key and the IV are derived from the key string, so the result
		/// of a text is the same each time and stays short enough for the nvarchar(50) columns.
		/// </summary>
		private static Aes CreateAES(string Key)
		{
			Aes aes = Aes.Create();
			byte[] bytKey = Encoding.UTF8.GetBytes(Key ?? "");
			aes.Key = SHA256.HashData(bytKey);
			aes.IV = MD5.HashData(bytKey);
			return aes;
		}//end of CreateAES()

		public static string EncryptAES(string Text,string Key)
		{
			using (Aes aes = CreateAES(Key))
			{
				byte[] bytText = Encoding.UTF8.GetBytes(Text ?? "");
				return Convert.ToBase64String(aes.EncryptCbc(bytText,aes.IV));
			}
		}//end of EncryptAES()

		/// <summary>
		/// Returns "" when the text is empty or was not encrypted with this key.
		/// </summary>
		public static string DecryptAES(string Text,string Key)
		{
			if (string.IsNullOrEmpty(Text)) return "";
			using (Aes aes = CreateAES(Key))
			{
				try
				{
					return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(Text),aes.IV));
				}
				catch (FormatException)
				{
					return "";
				}
				catch (CryptographicException)
				{
					return "";
				}
			}
		}//end of DecryptAES()
	}
}
