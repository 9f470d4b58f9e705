using System;
using System.Security.Cryptography;
using System.Text;

namespace C1.TorveRex
{
	/// <summary>
	/// Security of the document: the standard security handler with RC4 40 bit (revision 2),
	/// RC4 128 bit (revision 3) or AES 128 bit (revision 4), the passwords and the permissions.
	/// The file is encrypted when a password is set or a permission is withdrawn.
	/// </summary>
	internal class PdfSecurity
	{
		static readonly byte[] s_padding =
		{
			0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08,
			0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A
		};

		byte[] _key;
		byte[] _ownerKey;
		byte[] _userKey;

		internal PdfSecurity()
		{
			Encryption = PdfEncryptionType.Standard40;
			AllowPrint = AllowCopyContent = AllowEditContent = AllowEditAnnotations = true;
		}

		#region properties
		public PdfEncryptionType Encryption { get; set; }
		public string UserPassword { get; set; }
		public string OwnerPassword { get; set; }
		public bool AllowPrint { get; set; }
		public bool AllowCopyContent { get; set; }
		public bool AllowEditContent { get; set; }
		public bool AllowEditAnnotations { get; set; }

		internal bool IsEncrypted
		{
			get
			{
				return !string.IsNullOrEmpty(UserPassword) || !string.IsNullOrEmpty(OwnerPassword)
					|| !AllowPrint || !AllowCopyContent || !AllowEditContent || !AllowEditAnnotations;
			}
		}

		int Revision
		{
			get { return Encryption == PdfEncryptionType.Standard40 ? 2 : Encryption == PdfEncryptionType.Standard128 ? 3 : 4; }
		}

		int KeyLength
		{
			get { return Encryption == PdfEncryptionType.Standard40 ? 5 : 16; }
		}

		/// <summary>
		/// The /P value: bits 3 (print), 4 (modify), 5 (copy), 6 (annotations); the reserved bits set.
		/// </summary>
		int Permissions
		{
			get
			{
				int p = unchecked((int)0xFFFFF0C0);
				if (AllowPrint) p |= 4 | (Revision > 2 ? 0x800 : 0);
				if (AllowEditContent) p |= 8 | (Revision > 2 ? 0x400 : 0);
				if (AllowCopyContent) p |= 16 | (Revision > 2 ? 0x200 : 0);
				if (AllowEditAnnotations) p |= 32 | (Revision > 2 ? 0x100 : 0);
				return p;
			}
		}
		#endregion

		#region keys
		static byte[] Pad(string password)
		{
			byte[] result = new byte[32];
			byte[] bytes = Encoding.GetEncoding(28591).GetBytes(password ?? string.Empty);
			int n = Math.Min(32, bytes.Length);
			Array.Copy(bytes, result, n);
			Array.Copy(s_padding, 0, result, n, 32 - n);
			return result;
		}

		static byte[] MD5Hash(params byte[][] parts)
		{
			using (MD5 md5 = MD5.Create())
			{
				for (int i = 0; i < parts.Length - 1; i++)
					md5.TransformBlock(parts[i], 0, parts[i].Length, null, 0);
				md5.TransformFinalBlock(parts[parts.Length - 1], 0, parts[parts.Length - 1].Length);
				return md5.Hash;
			}
		}

		/// <summary>
		/// Computes the O and U entries and the file key (algorithms 3.2 to 3.5 of the PDF reference)
		/// for the file identifier id.
		/// </summary>
		internal void Prepare(byte[] id)
		{
			if (!IsEncrypted)
			{
				_key = null;
				return;
			}
			int n = KeyLength;
			bool r3 = Revision >= 3;
			string owner = string.IsNullOrEmpty(OwnerPassword) ? UserPassword : OwnerPassword;
			// owner key
			byte[] hash = MD5Hash(Pad(owner));
			if (r3)
				for (int i = 0; i < 50; i++)
					hash = MD5Hash(hash);
			byte[] ownerRC4 = new byte[n];
			Array.Copy(hash, ownerRC4, n);
			_ownerKey = RC4(ownerRC4, Pad(UserPassword));
			if (r3)
				_ownerKey = RC4Rounds(ownerRC4, _ownerKey);
			// file key
			int p = Permissions;
			byte[] pBytes = { (byte)p, (byte)(p >> 8), (byte)(p >> 16), (byte)(p >> 24) };
			hash = MD5Hash(Pad(UserPassword), _ownerKey, pBytes, id);
			if (r3)
				for (int i = 0; i < 50; i++)
				{
					byte[] part = new byte[n];
					Array.Copy(hash, part, n);
					hash = MD5Hash(part);
				}
			_key = new byte[n];
			Array.Copy(hash, _key, n);
			// user key
			if (r3)
			{
				byte[] u = RC4Rounds(_key, RC4(_key, MD5Hash(s_padding, id)));
				_userKey = new byte[32];
				Array.Copy(u, _userKey, 16);
			}
			else
				_userKey = RC4(_key, s_padding);
		}

		/// <summary>
		/// RC4 with the key, then 19 more rounds with the key's bytes XORed with 1..19.
		/// </summary>
		static byte[] RC4Rounds(byte[] key, byte[] data)
		{
			byte[] k = new byte[key.Length];
			for (int i = 1; i <= 19; i++)
			{
				for (int j = 0; j < key.Length; j++)
					k[j] = (byte)(key[j] ^ i);
				data = RC4(k, data);
			}
			return data;
		}

		static byte[] RC4(byte[] key, byte[] data)
		{
			byte[] s = new byte[256];
			for (int i = 0; i < 256; i++)
				s[i] = (byte)i;
			for (int i = 0, j = 0; i < 256; i++)
			{
				j = (j + s[i] + key[i % key.Length]) & 0xFF;
				byte t = s[i]; s[i] = s[j]; s[j] = t;
			}
			byte[] result = new byte[data.Length];
			for (int k = 0, i = 0, j = 0; k < data.Length; k++)
			{
				i = (i + 1) & 0xFF;
				j = (j + s[i]) & 0xFF;
				byte t = s[i]; s[i] = s[j]; s[j] = t;
				result[k] = (byte)(data[k] ^ s[(s[i] + s[j]) & 0xFF]);
			}
			return result;
		}
		#endregion

		#region encryption
		/// <summary>
		/// Length of the data once encrypted: AES adds the 16 byte IV and pads to whole blocks.
		/// </summary>
		internal int GetStreamLength(byte[] data)
		{
			if (_key != null && Encryption == PdfEncryptionType.Aes128)
				return 16 + (data.Length / 16 + 1) * 16;
			return data.Length;
		}

		/// <summary>
		/// Encrypts a string or stream of object objId with the object's key; the data itself when
		/// the document is not encrypted.
		/// </summary>
		internal byte[] Encrypt(int objId, byte[] data)
		{
			if (_key == null)
				return data;
			bool aes = Encryption == PdfEncryptionType.Aes128;
			byte[] salt = aes ? new byte[] { 0x73, 0x41, 0x6C, 0x54 } : new byte[0];
			byte[] objKey = MD5Hash(_key, new byte[] { (byte)objId, (byte)(objId >> 8), (byte)(objId >> 16), 0, 0 }, salt);
			byte[] key = new byte[Math.Min(_key.Length + 5, 16)];
			Array.Copy(objKey, key, key.Length);
			if (!aes)
				return RC4(key, data);
			using (Aes cipher = Aes.Create())
			{
				cipher.Key = key;
				cipher.GenerateIV();
				cipher.Mode = CipherMode.CBC;
				cipher.Padding = PaddingMode.PKCS7;
				using (ICryptoTransform enc = cipher.CreateEncryptor())
				{
					byte[] body = enc.TransformFinalBlock(data, 0, data.Length);
					byte[] result = new byte[16 + body.Length];
					Array.Copy(cipher.IV, result, 16);
					Array.Copy(body, 0, result, 16, body.Length);
					return result;
				}
			}
		}

		/// <summary>
		/// Writes the encryption dictionary.
		/// </summary>
		internal int Write(TorveRexDocumentBase doc)
		{
			int id = doc.BeginObj("Encryption");
			doc.BeginDict();
			doc.AddDictEntry("Filter", "/Standard");
			int r = Revision;
			doc.AddDictEntry("V", r == 2 ? 1 : r == 3 ? 2 : 4);
			doc.AddDictEntry("R", r);
			doc.AddDictEntry("Length", KeyLength * 8);
			if (r == 4)
			{
				doc.AddDictEntry("CF", "<< /StdCF << /CFM /AESV2 /AuthEvent /DocOpen /Length 16 >> >>");
				doc.AddDictEntry("StmF", "/StdCF");
				doc.AddDictEntry("StrF", "/StdCF");
			}
			doc.AddDictEntry("O", TorveRexDocumentBase.FmtHex(_ownerKey));
			doc.AddDictEntry("U", TorveRexDocumentBase.FmtHex(_userKey));
			doc.AddDictEntry("P", Permissions);
			doc.EndDict();
			doc.EndObj();
			return id;
		}
		#endregion
	}
}
