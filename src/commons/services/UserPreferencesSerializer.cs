/*
 * Stores a sequence of values as one binary blob under a preference key, with a format version
 * first. The writer buffers values in memory and stores the blob only when Save is called. The
 * reader must read values back in the same order and types as they were written. A version
 * mismatch is only logged as a warning, and reading goes on.
 */
using commons.logging;
using System.IO;

namespace commons.services
{
	public static class UserPreferencesBinaryHelper
	{
		public static UserPreferencesBinaryReader GetReader(UserPreferenceService userPreferenceService, string key, int formatVersion)
		{
			byte[] storedBytes = userPreferenceService.LoadBinaryValue(key);
			// When no value is stored, the result is a null reader, so callers must handle the
			// case where nothing has been saved yet.
			if (storedBytes != null)
			{
				return new UserPreferencesBinaryReader(new BinaryReader(new MemoryStream(storedBytes)), formatVersion);
			}
			return null;
		}

		public static UserPreferencesBinaryWriter GetWriter(UserPreferenceService userPreferenceService, string key, int saveFormat)
		{
			return new UserPreferencesBinaryWriter(userPreferenceService, key, saveFormat);
		}
	}

	public class UserPreferencesBinaryReader
	{
		private BinaryReader _reader;

		public UserPreferencesBinaryReader(BinaryReader binaryReader, int formatVersion)
		{
			_reader = binaryReader;
			// The version is the first Int32 of the blob, as written by the writer's constructor.
			int savedVersion = _reader.ReadInt32();
			if (savedVersion != formatVersion)
			{
				LoggerManager.GetLogger(typeof(UserPreferencesBinaryReader)).Warn("invalid save format : " + savedVersion + ". Expecting " + formatVersion);
			}
		}

		public int ReadInt()
		{
			return _reader.ReadInt32();
		}

		public long ReadLong()
		{
			return _reader.ReadInt64();
		}

		public float ReadFloat()
		{
			return _reader.ReadSingle();
		}

		public bool ReadBoolean()
		{
			return _reader.ReadBoolean();
		}

		public byte[] ReadBytes(int length)
		{
			return _reader.ReadBytes(length);
		}

		public string ReadString()
		{
			// A leading boolean marks whether a string follows, as WriteString writes it, so null
			// round-trips.
			bool hasString = _reader.ReadBoolean();
			if (hasString)
			{
				return _reader.ReadString();
			}
			return null;
		}
	}

	public class UserPreferencesBinaryWriter
	{
		private MemoryStream _memoryStream;

		private BinaryWriter _writer;

		private string _key;

		private UserPreferenceService _userPreferenceService;

		internal UserPreferencesBinaryWriter(UserPreferenceService userPreferenceService, string key, int saveFormat)
		{
			_key = key;
			_userPreferenceService = userPreferenceService;
			_memoryStream = new MemoryStream();
			_writer = new BinaryWriter(_memoryStream);
			_writer.Write(saveFormat);
		}

		public void WriteInt(int value)
		{
			_writer.Write(value);
		}

		public void WriteLong(long value)
		{
			_writer.Write(value);
		}

		public void WriteFloat(float value)
		{
			_writer.Write(value);
		}

		public void WriteString(string value)
		{
			_writer.Write(value != null);
			if (value != null)
			{
				_writer.Write(value);
			}
		}

		public void WriteBytes(byte[] bytes)
		{
			// Writes the raw bytes with no length prefix, so the reader must already know the
			// count to pass to ReadBytes.
			_writer.Write(bytes);
		}

		public void WriteBoolean(bool value)
		{
			_writer.Write(value);
		}

		public void Save()
		{
			// Nothing reaches the preference service before this call. Each call stores everything
			// written so far, including the version header.
			_userPreferenceService.SaveValue(_key, _memoryStream.ToArray());
		}
	}
}
