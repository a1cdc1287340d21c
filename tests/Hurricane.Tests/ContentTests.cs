/*
 * Checks the shared FileSystem against a fresh temp content root. Loose files are found, listed
 * and deserialized from XML. Pack files written here in ContentPacker's layout are then read, with
 * plain and DataEncrypt-encrypted entries, both streamed and preloaded. The test changes the
 * global BaseRoot and packing mode, so its finally block restores both and deletes the temp
 * folder.
 */
using System;
using System.IO;
using System.Text;
using Xunit;
using com.talrerex.HurricaneXOL.Engine;

namespace Hurricane.Tests
{
    public class ContentTests
    {
        /// <summary>
        /// Deserialize maps the XML's Value and Name elements onto these public fields.
        /// </summary>
        public class Sample
        {
            public int Value;
            public string Name;
        }

        /// <summary>
        /// Takes ownership of the stream and disposes it after copying out every byte.
        /// </summary>
        private static byte[] ReadAll(Stream stream)
        {
            using (stream)
            {
                MemoryStream copy = new MemoryStream();
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }

        // ContentPacker's layout: 7 bytes, entry count, {name, encrypt, offset, size} per entry, then the data.
        private static void WritePack(string path, string[] names, bool[] encrypt, byte[][] data)
        {
            // Builds the whole file for a given first data offset. Entry offsets depend on the
            // header's length, which is only known once it is written, so it is run twice.
            Func<int, byte[]> header = first =>
            {
                MemoryStream stream = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(new byte[7]);
                writer.Write(names.Length);
                // Offsets add up, so each entry starts right after the one before it.
                for (int i = 0, offset = first; i < names.Length; offset += data[i].Length, i++)
                {
                    writer.Write(names[i]);
                    writer.Write(encrypt[i]);
                    writer.Write(offset);
                    writer.Write(data[i].Length);
                }
                foreach (byte[] bytes in data)
                    writer.Write(bytes);
                return stream.ToArray();
            };
            // The first pass with offset 0 gives the header length as the total minus both
            // payloads. The offsets are fixed-size ints, so the second pass has the same length
            // and correct offsets.
            int dataStart = header(0).Length - data[0].Length - data[1].Length;
            File.WriteAllBytes(path, header(dataStart));
        }

        [Fact]
        public void FileSystemReadsFoldersAndPacks()
        {
            // A unique folder per run, ending in a slash because the paths below are joined by
            // concatenation.
            string root = Path.Combine(Path.GetTempPath(), "content-" + Guid.NewGuid().ToString("N")) + "/";
            FileSystem fs = FileSystem.Instance;
            string oldRoot = FileSystem.BaseRoot;
            try
            {
                Directory.CreateDirectory(root + "Data/Sub");
                File.WriteAllText(root + "Data/a.txt", "loose");
                File.WriteAllText(root + "Data/Sub/b.xml", "<Sample><Value>7</Value><Name>seven</Name></Sample>");
                FileSystem.BaseRoot = root;
                fs.MapCategories();

                // Before packing mode, loose files are found under any category asked for; a
                // missing file gives false or null.
                Assert.Equal("loose", Encoding.UTF8.GetString(ReadAll(fs.LoadStream(PackingOptions.Gamedata, "Data/a.txt"))));
                Assert.True(fs.FileExist(PackingOptions.UI, "Data/Sub/b.xml"));
                Assert.False(fs.FileExist(PackingOptions.UI, "Data/c.xml"));
                Assert.Null(fs.LoadStream(PackingOptions.UI, "Data/c.xml"));
                // Without a filter only a.txt in Data comes back; with the .xml filter the nested
                // Sub/b.xml is returned.
                Assert.Equal(new[] { "Data/a.txt" }, fs.GetFiles(PackingOptions.Default, "Data"));
                Assert.Equal(new[] { "Data/Sub/b.xml" }, fs.GetFiles(PackingOptions.Default, "Data", ".xml"));
                Sample sample = fs.Deserialize<Sample>(PackingOptions.Gamedata, "Data/Sub/b.xml");
                Assert.Equal(7, sample.Value);
                Assert.Equal("seven", sample.Name);
                // Text that is not XML comes back as null.
                Assert.Null(fs.Deserialize<Sample>(PackingOptions.Gamedata, "Data/a.txt"));

                byte[] plain = Encoding.UTF8.GetBytes("plain entry");
                byte[] secret = Encoding.UTF8.GetBytes("secret entry");
                WritePack(root + "pack.dat", new[] { "Pack/Plain.txt", "Pack/Secret.txt" }, new[] { false, true }, new[] { plain, new DataEncrypt().Encrypto(secret) });
                fs.AddContentFile(PackingOptions.Sfx, root + "pack.dat", true, false);
                fs.IsPackingMode = true;
                // Pack lookups ignore case and accept backslashes; the encrypted entry comes back
                // decrypted.
                Assert.Equal(plain, ReadAll(fs.LoadStream(PackingOptions.Sfx, "pack/plain.txt")));
                Assert.Equal(secret, ReadAll(fs.LoadStream(PackingOptions.Sfx, "Pack\\Secret.txt")));
                Assert.Equal(secret, fs.LoadStreamByte(PackingOptions.Sfx, "Pack/Secret.txt"));
                Assert.True(fs.FileExist(PackingOptions.Sfx, "Pack/Plain.txt"));

                // A preloaded pack holds its entries decrypted in memory, whole for every load.
                WritePack(root + "preload.dat", new[] { "Pack/Plain.txt", "Pack/Secret.txt" }, new[] { false, true }, new[] { plain, new DataEncrypt().Encrypto(secret) });
                // The final true preloads the pack; two loads of the same entry both return the
                // whole plain bytes.
                fs.AddContentFile(PackingOptions.Skeleton, root + "preload.dat", true, true);
                Assert.Equal(secret, ReadAll(fs.LoadStream(PackingOptions.Skeleton, "Pack/Secret.txt")));
                Assert.Equal(secret, ReadAll(fs.LoadStream(PackingOptions.Skeleton, "Pack/Secret.txt")));
            }
            finally
            {
                fs.IsPackingMode = false;
                FileSystem.BaseRoot = oldRoot;
                Directory.Delete(root, true);
            }
        }
    }
}
