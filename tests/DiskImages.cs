using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalnoVio.Tests
{
    /// <summary>
    /// Disk images in a new temporary folder that the device library is pointed at.
    /// </summary>
    static class DiskImages
    {
        public static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("LOCALDEVICES_FOLDER", folder);
            return folder;
        }

        /// <summary>
        /// A disk of random sectors whose sector 0 lists the partitions (start, count) and ends in
        /// 55 AA when signed.
        /// </summary>
        public static byte[] Write(string folder, string name, int sectors, bool signed, params (uint start, uint count)[] partitions)
        {
            var data = new byte[sectors * 512];
            new Random(name.GetHashCode()).NextBytes(data);
            Array.Clear(data, 446, 66);
            for (var i = 0; i < partitions.Length; i++)
            {
                data[446 + 16 * i + 4] = 0x07;
                BitConverter.GetBytes(partitions[i].start).CopyTo(data, 446 + 16 * i + 8);
                BitConverter.GetBytes(partitions[i].count).CopyTo(data, 446 + 16 * i + 12);
            }
            if (signed)
            {
                data[510] = 0x55;
                data[511] = 0xAA;
            }
            File.WriteAllBytes(Path.Combine(folder, name), data);
            return data;
        }
    }
}
