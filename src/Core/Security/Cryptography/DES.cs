/*
 * Encrypts strings with DES to Base64 text and decrypts them back, with UTF-8 on both sides. Each
 * call builds a fresh algorithm from the key string alone, so one key string always gives the same
 * key and IV, and one text always the same ciphertext.
 */
namespace DORLERO.Core.Security.Cryptography {
	using System;
	using System.Security.Cryptography;
	using System.Text;

	/// <summary>
	/// 用 DES 加密和解密字符串，密文为 Base64
	/// </summary>
	public sealed class DES {
		public static string EncryptData(string data, string key) {
			byte[] bytes = Encoding.UTF8.GetBytes(data);
			using (ICryptoTransform transform = CreateAlgorithm(key).CreateEncryptor())
				return Convert.ToBase64String(transform.TransformFinalBlock(bytes, 0, bytes.Length));
		}

		public static string DecryptData(string data, string key) {
			byte[] bytes = Convert.FromBase64String(data);
			using (ICryptoTransform transform = CreateAlgorithm(key).CreateDecryptor())
				return Encoding.UTF8.GetString(transform.TransformFinalBlock(bytes, 0, bytes.Length));
		}

		/// <summary>
		/// 由密钥字符串的 MD5 得到 DES 的密钥（前 8 字节）和 IV（后 8 字节）
		/// </summary>
		private static SymmetricAlgorithm CreateAlgorithm(string key) {
			byte[] hash;
			using (MD5 md5 = MD5.Create())
				hash = md5.ComputeHash(Encoding.UTF8.GetBytes(key ?? string.Empty));
			byte[] desKey = new byte[8], desIV = new byte[8];
			Array.Copy(hash, 0, desKey, 0, 8);
			// MD5 gives 16 bytes: the first 8 become the key and the last 8 the IV.
			Array.Copy(hash, 8, desIV, 0, 8);
			SymmetricAlgorithm des = System.Security.Cryptography.DES.Create();
			des.Key = desKey;
			des.IV = desIV;
			return des;
		}
	}
}
