using System;
using System.IO;
using System.Text;

namespace Synchronization.Tools
{
	/// <summary>
	/// Reads the chunks of a RIFF wave file one after another. The file is read into memory at
	/// once, so no handle stays open.
	/// </summary>
	public class WaveFileReader
	{
		private readonly BinaryReader m_Reader;
		private FormatChunk m_Format;

		public WaveFileReader(string fileName)
		{
			m_Reader = new BinaryReader(new MemoryStream(File.ReadAllBytes(fileName)), Encoding.ASCII);
		}

		public long GetPosition()
		{
			return m_Reader.BaseStream.Position;
		}

		/// <summary>
		/// Reads the four-character id of the next chunk.
		/// </summary>
		public string GetChunkName()
		{
			return new string(m_Reader.ReadChars(4));
		}

		/// <summary>
		/// The "RIFF" header; null when the file is no RIFF wave file.
		/// </summary>
		public RiffChunk ReadMainFileHeader()
		{
			if (m_Reader.BaseStream.Length < 12)
				return null;
			RiffChunk chunk = new RiffChunk();
			chunk.sGroupID = GetChunkName();
			chunk.dwFileLength = m_Reader.ReadUInt32();
			chunk.sRiffType = GetChunkName();
			if (chunk.sGroupID != "RIFF" || chunk.sRiffType != "WAVE")
				return null;
			return chunk;
		}

		public FormatChunk ReadFormatHeader()
		{
			FormatChunk chunk = new FormatChunk();
			chunk.sChunkID = "fmt ";
			chunk.dwChunkSize = m_Reader.ReadUInt32();
			long end = GetPosition() + chunk.dwChunkSize;
			chunk.wFormatTag = m_Reader.ReadUInt16();
			chunk.wChannels = m_Reader.ReadUInt16();
			chunk.dwSamplesPerSec = m_Reader.ReadUInt32();
			chunk.dwAvgBytesPerSec = m_Reader.ReadUInt32();
			chunk.wBlockAlign = m_Reader.ReadUInt16();
			chunk.dwBitsPerSample = m_Reader.ReadUInt16();
			SeekTo(end);
			m_Format = chunk;
			return chunk;
		}

		public FactChunk ReadFactHeader()
		{
			FactChunk chunk = new FactChunk();
			chunk.sChunkID = "fact";
			chunk.dwChunkSize = m_Reader.ReadUInt32();
			long end = GetPosition() + chunk.dwChunkSize;
			chunk.dwNumSamples = m_Reader.ReadUInt32();
			SeekTo(end);
			return chunk;
		}

		/// <summary>
		/// Reads the samples in the width the format chunk gives: 8 bits into byteArray, 16 into
		/// shortArray, 32 into longArray. Without a format chunk before it the samples are bytes.
		/// </summary>
		public DataChunk ReadDataHeader()
		{
			DataChunk chunk = new DataChunk();
			chunk.sChunkID = "data";
			chunk.dwChunkSize = m_Reader.ReadUInt32();
			chunk.lFilePosition = GetPosition();
			long available = Math.Min(chunk.dwChunkSize, m_Reader.BaseStream.Length - chunk.lFilePosition);
			uint bits = m_Format != null ? m_Format.dwBitsPerSample : 8;
			if (m_Format != null)
			{
				chunk.dwMinLength = m_Format.dwSamplesPerSec * m_Format.wBlockAlign;
				if (chunk.dwMinLength != 0)
					chunk.dSecLength = (double)chunk.dwChunkSize / chunk.dwMinLength;
			}

			if (bits == 16)
			{
				chunk.shortArray = new short[available / 2];
				for (int i = 0; i < chunk.shortArray.Length; ++i)
					chunk.shortArray[i] = m_Reader.ReadInt16();
				chunk.dwNumSamples = (uint)chunk.shortArray.Length;
			}
			else if (bits == 32)
			{
				chunk.longArray = new long[available / 4];
				for (int i = 0; i < chunk.longArray.Length; ++i)
					chunk.longArray[i] = m_Reader.ReadInt32();
				chunk.dwNumSamples = (uint)chunk.longArray.Length;
			}
			else
			{
				chunk.byteArray = m_Reader.ReadBytes((int)available);
				chunk.dwNumSamples = (uint)chunk.byteArray.Length;
			}
			SeekTo(chunk.lFilePosition + chunk.dwChunkSize);
			return chunk;
		}

		/// <summary>
		/// Skips the chunk whose id was just read.
		/// </summary>
		public void AdvanceToNext()
		{
			uint size = m_Reader.ReadUInt32();
			SeekTo(GetPosition() + size);
		}

		/// <summary>
		/// Chunks are word aligned: an odd size is followed by a pad byte.
		/// </summary>
		private void SeekTo(long position)
		{
			if ((position & 1) != 0)
				position++;
			m_Reader.BaseStream.Position = Math.Min(position, m_Reader.BaseStream.Length);
		}
	}
}
