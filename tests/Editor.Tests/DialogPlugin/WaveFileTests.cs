/*
 * Builds small PCM wave files in memory and checks that WaveFile reads their format and samples
 * back. Wave assembles the RIFF bytes, and Read writes them to a temporary file because
 * WaveFile.Read takes a path. Each test then inspects the returned object, or the null that stands
 * for a failed read.
 */
using System;
using System.IO;
using System.Text;
using Synchronization.Tools;
using Xunit;

namespace Editor.Tests
{
    public class WaveFileTests
    {
        private static byte[] Wave(short channels, int rate, short bits, byte[] samples, bool withExtraChunk)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.ASCII))
            {
                // The optional LIST chunk is 12 bytes, an 8-byte header plus its 4-byte "INFO"
                // body. It sits between "fmt " and "data", so a reader must skip it to reach the
                // samples.
                int extra = withExtraChunk ? 8 + 4 : 0;
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                // The RIFF size counts everything after this field: 4 for "WAVE", 8 + 16 for the
                // fmt chunk, the LIST chunk if there is one, and 8 plus the sample bytes for the
                // data chunk.
                writer.Write(4 + 8 + 16 + extra + 8 + samples.Length);
                writer.Write(Encoding.ASCII.GetBytes("WAVE"));
                writer.Write(Encoding.ASCII.GetBytes("fmt "));
                writer.Write(16);
                writer.Write((short)1);
                writer.Write(channels);
                writer.Write(rate);
                // Byte rate and block align follow from the arguments; 2 channels at 8000 Hz and
                // 16 bits give 32000 bytes per second and 4 bytes per frame.
                writer.Write(rate * channels * bits / 8);
                writer.Write((short)(channels * bits / 8));
                writer.Write(bits);
                if (withExtraChunk)
                {
                    writer.Write(Encoding.ASCII.GetBytes("LIST"));
                    writer.Write(4);
                    writer.Write(Encoding.ASCII.GetBytes("INFO"));
                }
                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(samples.Length);
                writer.Write(samples);
                return stream.ToArray();
            }
        }

        private static WaveFile Read(byte[] bytes)
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(file, bytes);
                WaveFile wave = new WaveFile();
                // A false from Read becomes null, and the temporary file is deleted whether or not
                // the read succeeds.
                return wave.Read(file) ? wave : null;
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void SixteenBitStereoIsReadAsShortSamples()
        {
            // 8000 frames of two 16-bit channels make 32000 bytes, which read as 16000 shorts
            // lasting 32000 / 32000 = 1.0 second. The first two bytes are little-endian, so the
            // first short is 0x1234.
            byte[] samples = new byte[8000 * 2 * 2];
            samples[0] = 0x34; samples[1] = 0x12;
            WaveFile wave = Read(Wave(2, 8000, 16, samples, true));

            Assert.NotNull(wave);
            Assert.Equal(2, wave.format.wChannels);
            Assert.Equal(8000u, wave.format.dwSamplesPerSec);
            Assert.Equal(16000, wave.data.shortArray.Length);
            Assert.Equal(0x1234, wave.data.shortArray[0]);
            Assert.Equal(1.0, wave.data.dSecLength, 3);
        }

        [Fact]
        public void EightBitSamplesAreBytesAndNoWaveIsRejected()
        {
            // Three 8-bit mono samples make an odd-length data chunk written with no pad byte, and
            // the bytes come back unchanged in byteArray.
            WaveFile wave = Read(Wave(1, 100, 8, new byte[] { 1, 2, 3 }, false));
            Assert.Equal(new byte[] { 1, 2, 3 }, wave.data.byteArray);

            Assert.Null(Read(Encoding.ASCII.GetBytes("not a wave file at all")));
        }
    }
}
