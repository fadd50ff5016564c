/*
 * Percent-encodes text for URL query values, and gives an uppercase hex SHA-256 digest of a
 * string.
 */
using System.Security.Cryptography;
using System.Text;

namespace commons.utils
{
	public class UrlEncoder
	{
		public static string UrlEncode(string value)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(value);
			return UrlEncode(bytes);
		}

		public static string UrlEncode(byte[] bytes)
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (byte b in bytes)
			{
				// Digits, ASCII letters and - _ . ! ~ * ' ( ) pass through unchanged, and a space
				// becomes '+'. Every other UTF-8 byte becomes %XX, so 'é' (bytes C3 A9) gives
				// %C3%A9.
				if ((b >= 48 && b <= 57) || (b >= 97 && b <= 122) || (b >= 65 && b <= 90) || b == 45 || b == 95 || b == 46 || b == 33 || b == 126 || b == 42 || b == 39 || b == 40 || b == 41)
				{
					stringBuilder.Append((char)b);
				}
				else if (b == 32)
				{
					stringBuilder.Append('+');
				}
				else
				{
					string hex = b.ToString("X");
					stringBuilder.Append('%');
					// "X" gives one digit for values below 16, so a byte of 10 is padded to %0A.
					if (hex.Length == 1)
					{
						stringBuilder.Append('0');
					}
					stringBuilder.Append(hex);
				}
			}
			return stringBuilder.ToString();
		}

		public static string ComputeSHA256(string toEncode)
		{
			HashAlgorithm hashAlgorithm = new SHA256Managed();
			byte[] hash = hashAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(toEncode));
			StringBuilder stringBuilder = new StringBuilder();
			foreach (byte b in hash)
			{
				// Padding keeps two digits per byte, so the digest is 64 hex characters.
				stringBuilder.Append(b.ToString("X").PadLeft(2, '0'));
			}
			return stringBuilder.ToString();
		}
	}
}
