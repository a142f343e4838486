using System;
using System.Security.Cryptography;
using System.Text;

namespace com.quaretra.superstar.client {
	/// <summary>
	/// Symmetric text cipher on AES (CBC, PKCS7): UTF-8 text in, base64 text out. The asset tables
	/// use the built-in key; the keyed calls derive an AES key from the given bytes (SHA-256) and put
	/// a random IV in front of the data.
	/// </summary>
	public static class CipherSimple {
		// Key material of this project: SHA-256 of the label gives the key, its MD5 the IV.
		private const string TABLE_KEY_LABEL = "com.quaretra.superstar.client.CipherSimple/tables";

		private static Aes CreateAes(byte[] key, byte[] iv) {
			Aes aes = Aes.Create();
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			aes.Key = key;
			if (null != iv) {
				aes.IV = iv;
			}
			return aes;
		}

		private static Aes CreateTableAes() {
			byte[] label = Encoding.UTF8.GetBytes(TABLE_KEY_LABEL);
			return CreateAes(SHA256.HashData(label), MD5.HashData(label));
		}

		public static ICryptoTransform createEncryptor() {
			using (Aes aes = CreateTableAes()) {
				return aes.CreateEncryptor();
			}
		}

		public static ICryptoTransform createDecryptor() {
			using (Aes aes = CreateTableAes()) {
				return aes.CreateDecryptor();
			}
		}

		public static string encrypt(string plain, ICryptoTransform encryptor) {
			byte[] data = Encoding.UTF8.GetBytes(plain);
			return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
		}

		public static string decrypt(string crypt, ICryptoTransform decryptor) {
			byte[] data = Convert.FromBase64String(crypt.Trim());
			return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
		}

		public static string encrypt(string plain, byte[] key) {
			using (Aes aes = CreateAes(SHA256.HashData(key), null)) {
				aes.GenerateIV();
				byte[] data = Encoding.UTF8.GetBytes(plain);
				byte[] body = aes.EncryptCbc(data, aes.IV);
				byte[] all = new byte[aes.IV.Length + body.Length];
				Buffer.BlockCopy(aes.IV, 0, all, 0, aes.IV.Length);
				Buffer.BlockCopy(body, 0, all, aes.IV.Length, body.Length);
				return Convert.ToBase64String(all);
			}
		}

		public static string decryptForBase64(string crypt, byte[] key) {
			byte[] all = Convert.FromBase64String(crypt.Trim());
			using (Aes aes = CreateAes(SHA256.HashData(key), null)) {
				int ivLength = aes.BlockSize / 8;
				byte[] iv = new byte[ivLength];
				Buffer.BlockCopy(all, 0, iv, 0, ivLength);
				return Encoding.UTF8.GetString(aes.DecryptCbc(new ReadOnlySpan<byte>(all, ivLength, all.Length - ivLength), iv));
			}
		}
	}
}
