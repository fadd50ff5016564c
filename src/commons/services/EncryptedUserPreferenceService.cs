/*
 * Wraps another preference service so that both keys and values are stored XORed with a 32-byte
 * key derived from a constant string. Text keys and values go to UTF-8, are XORed, then
 * Base64-encoded; binary values are only XORed. XOR with the same key stream undoes itself, so
 * decoding runs the same transform. Every call starts at the first key byte, so the same key
 * always encodes to the same stored key and a lookup finds what was saved.
 */
using System;
using System.Text;

namespace commons.services
{
	public class EncryptedUserPreferenceService : UserPreferenceService, Service
	{
		private UserPreferenceService _delegate;

		/// <summary>
		/// Saved data reads back correctly only while this string yields the same characters, since
		/// the derived key must match.
		/// </summary>
		private static readonly string ENCODING_KEY = string.Concat(Math.Log(123456789.0), Math.Log(7536842190.0));

		public EncryptedUserPreferenceService(UserPreferenceService @delegate)
		{
			_delegate = @delegate;
		}

		public void SaveValue(string key, string value)
		{
			_delegate.SaveValue(EncodeText(key), EncodeText(value));
		}

		public void SaveValue(string key, byte[] value)
		{
			_delegate.SaveValue(EncodeText(key), EncodeBytes(value));
		}

		public string LoadValue(string key)
		{
			// The key is encoded exactly as in SaveValue so the lookup reaches the saved entry. A
			// missing entry returns null without decoding.
			string storedValue = _delegate.LoadValue(EncodeText(key));
			if (storedValue != null)
			{
				return DecodeText(storedValue);
			}
			return null;
		}

		public byte[] LoadBinaryValue(string key)
		{
			byte[] storedBytes = _delegate.LoadBinaryValue(EncodeText(key));
			if (storedBytes == null)
			{
				return null;
			}
			return DecodeBytes(storedBytes);
		}

		private string DecodeText(string encodedValue)
		{
			byte[] encodedBytes = Convert.FromBase64String(encodedValue);
			byte[] decodedBytes = DecodeBytes(encodedBytes);
			return Encoding.UTF8.GetString(decodedBytes);
		}

		private static byte[] DecodeBytes(byte[] bytes)
		{
			return EncodeBytes(bytes);
		}

		private static string EncodeText(string rawText)
		{
			byte[] rawBytes = Encoding.UTF8.GetBytes(rawText);
			byte[] encodedBytes = EncodeBytes(rawBytes);
			return Convert.ToBase64String(encodedBytes);
		}

		private static byte[] EncodeBytes(byte[] bytes)
		{
			// A new transform on each call restarts the key stream at offset 0. Sharing one
			// transform would shift the key for every later call.
			XORCryptoTransform transform = new XORCryptoTransform(CreateCryptoKey(ENCODING_KEY, 32));
			byte[] result = new byte[bytes.Length];
			transform.TransformBlock(bytes, 0, bytes.Length, result, 0);
			return result;
		}

		private static byte[] CreateCryptoKey(string inputKey, int keySize)
		{
			// Each character is mapped to a byte, and the bytes are repeated cyclically to fill
			// keySize, so [a,b,c] with a size of 5 gives [a,b,c,a,b].
			byte[] charBytes = Array.ConvertAll(inputKey.ToCharArray(), MagicalyConvertCharToByte);
			byte[] key = new byte[keySize];
			for (int i = 0; i < keySize; i++)
			{
				key[i] = charBytes[i % charBytes.Length];
			}
			return key;
		}

		private static byte MagicalyConvertCharToByte(char charValue)
		{
			// Adds 57 to the character code and keeps the low 8 bits, so '0' (48) gives 105.
			return (byte)((charValue + 57) % 256);
		}

		/// <summary>
		/// XORs data with a repeating key one byte at a time. _keyOffset carries over between
		/// calls, so data split into several blocks gives the same result as one call.
		/// </summary>
		private class XORCryptoTransform
		{
			private readonly byte[] _key;

			private int _keyOffset;

			public bool CanReuseTransform
			{
				get
				{
					return true;
				}
			}

			public bool CanTransformMultipleBlocks
			{
				get
				{
					return true;
				}
			}

			public int InputBlockSize
			{
				get
				{
					return _key.Length;
				}
			}

			public int OutputBlockSize
			{
				get
				{
					return _key.Length;
				}
			}

			public XORCryptoTransform(byte[] key)
			{
				_key = key;
			}

			public int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
			{
				// Both ends are clamped to the buffer lengths. The loop stops when either buffer
				// runs out and returns the number of bytes actually written.
				int inputEnd = Math.Min(inputBuffer.Length, inputOffset + inputCount);
				int outputEnd = Math.Min(outputBuffer.Length, outputOffset + inputCount);
				int written = 0;
				while (inputOffset < inputEnd && outputOffset < outputEnd)
				{
					outputBuffer[outputOffset++] = (byte)(inputBuffer[inputOffset++] ^ _key[_keyOffset]);
					_keyOffset = (_keyOffset + 1) % _key.Length;
					written++;
				}
				return written;
			}

			public byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
			{
				byte[] outputBuffer = new byte[inputCount];
				TransformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, 0);
				return outputBuffer;
			}

			public void Dispose()
			{
				// Resetting the offset makes the next use start again at the first key byte.
				_keyOffset = 0;
			}
		}
	}
}
