using System;
using System.Windows.Forms;
using System.IO;

namespace Synchronization.Tools    // Wave File Parser
{
	/// <summary>
	/// Class for working with a sound file.
	/// </summary>
	public class WaveFile
    {
        /// <summary>
        /// Each stays null until Read finds the matching chunk; fact is optional.
        /// </summary>
        public RiffChunk maindata;
        public FormatChunk format;
        public FactChunk fact;
        public DataChunk data;


        /// <summary>
        /// Read a file into this WaveFile structure
        /// </summary>
        /// <param name="fileName">The name of the Wave File to read </param>
        /// <returns>True for success, False for an error.</returns>
        public bool Read(string fileName)  
        {
			string nextChunk;

            WaveFileReader reader = new WaveFileReader(fileName);
			
			maindata = reader.ReadMainFileHeader();
			
			if( maindata != null )
			{
                maindata.FileName = fileName;

                // Scanning stops once the reader reaches the length stated in the RIFF header.
                while (reader.GetPosition() < maindata.dwFileLength)
				{
					// Get the next Chunk name 
					nextChunk = reader.GetChunkName();
					
					// Chunk IDs are four characters, so the format ID carries a trailing space.
					if( nextChunk == "fmt ")
					{
						format = reader.ReadFormatHeader();
						// A chunk ending exactly at the stated file length is the last one, so
						// scanning stops there.
						if( (reader.GetPosition() + format.dwChunkSize) == maindata.dwFileLength )
							break;
						else 								
							continue;
					}
					else if (nextChunk == "fact") 
					{
						fact = reader.ReadFactHeader();
						if( (reader.GetPosition() + fact.dwChunkSize) == maindata.dwFileLength ) 
							break;
						else 
							continue;
					}
					else if (nextChunk == "data") 
					{
						data = reader.ReadDataHeader();
						if( (reader.GetPosition() + data.dwChunkSize) == maindata.dwFileLength ) 
							break;
						else 
							continue;
					}
					else if (reader.GetPosition() >= maindata.dwFileLength)
					{
                        break;
					}
					else 
					{
						// Unknown chunks are skipped; if skipping throws, scanning ends and
						// IsValid decides the result.
						try
						{
							reader.AdvanceToNext();
						}
						catch (Exception)
						{
							break;
						}
					}
				}
			}

			// False whenever a required chunk is missing, even if some headers were read.
			return IsValid();
		}

        /// <summary>
        /// Check if the Wave file is valid
        /// </summary>
        private bool IsValid()
        {
            // Needs the RIFF, format and data chunks, plus at least one filled sample array.
            if( null != maindata && null != format && null != data)
            {
                if (data.longArray != null || data.byteArray != null || data.shortArray != null)
                    return true;
            }
            return false;
        }
    }

    public class RiffChunk
    {
        public string FileName;
        
        public string sGroupID;
        public uint dwFileLength;
        public string sRiffType;

    }

    public class FormatChunk 
    {
        public string sChunkID;
        public uint dwChunkSize;
        public ushort wFormatTag;
        public ushort wChannels;			// 1 for mono, 2 for stereo
        public uint dwSamplesPerSec;		// Frequency in Hz, Sampling Fequency
        public uint dwAvgBytesPerSec;		// Frequency in Hz, Usefull for buffer size
        /// <summary>
        /// For 16-bit stereo this is 2 channels × 2 bytes = 4.
        /// </summary>
        public ushort wBlockAlign;			// The block alignement (sample length)
        public uint dwBitsPerSample;		// Number of bits in a sample (ex.,. 8 or 16)
    }

    public class FactChunk 
    {
        public string sChunkID;
        public uint   dwChunkSize;
        public uint   dwNumSamples;

    }


    public class DataChunk 
    {
        public string sChunkID;				// Should be equivalent to "data"
        public uint   dwChunkSize;			// 32 bits. length of the data 
        public System.Int64 lFilePosition;	// Actual buffer start position in the file
        public uint dwMinLength;			// dwSamplesPerSec * wBlockAlign (1 sec of snd)
        public double dSecLength;			// Total length of the file in seconds (dwChunkSize / dwMinLength
        public uint dwNumSamples;			// The sample denisty
    
        public byte[] byteArray;
        public short[] shortArray;
        public long[] longArray;
    }
}
