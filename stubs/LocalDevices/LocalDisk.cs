// Stand-in for the device library that reads the computer's disks: each file in the folder named by
// LOCALDEVICES_FOLDER (default: "devices" beside the program) is one disk of 512-byte sectors, and each
// used entry of the MBR partition table in its sector 0 (when that sector ends in 55 AA) is a partition,
// lettered C, D, E, ... in order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LocalDevices
{
    public class LocalPartition
    {
        public char Sign { get; internal set; }
        public ulong StartSector { get; internal set; }
        public ulong SectorCount { get; internal set; }
    }

    public class LocalDisk
    {
        public const int SectorSize = 512;

        readonly string path;

        LocalDisk(string path)
        {
            this.path = path;
            Name = Path.GetFileName(path);
            Size = (ulong)new FileInfo(path).Length;
        }

        public string Name { get; }
        public ulong Size { get; }
        public List<LocalPartition> Partitions { get; } = new List<LocalPartition>();

        /// <summary>
        /// Opens the whole disk for raw reading, or for reading and writing.
        /// </summary>
        public Stream Open(bool write)
        {
            return new FileStream(path, FileMode.Open, write ? FileAccess.ReadWrite : FileAccess.Read, FileShare.ReadWrite);
        }

        public static List<LocalDisk> GetDisks()
        {
            var folder = Environment.GetEnvironmentVariable("LOCALDEVICES_FOLDER") ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "devices");
            var disks = new List<LocalDisk>();
            if (!Directory.Exists(folder))
            {
                return disks;
            }
            var sign = 'C';
            foreach (var file in Directory.GetFiles(folder).OrderBy(p => p, StringComparer.Ordinal))
            {
                var disk = new LocalDisk(file);
                var mbr = new byte[SectorSize];
                int read;
                using (var stream = disk.Open(false))
                {
                    read = stream.Read(mbr, 0, SectorSize);
                }
                for (var entry = 446; read == SectorSize && mbr[510] == 0x55 && mbr[511] == 0xAA && entry < 510; entry += 16)
                {
                    var count = BitConverter.ToUInt32(mbr, entry + 12);
                    if (mbr[entry + 4] != 0 && count != 0)
                    {
                        disk.Partitions.Add(new LocalPartition { Sign = sign++, StartSector = BitConverter.ToUInt32(mbr, entry + 8), SectorCount = count });
                    }
                }
                disks.Add(disk);
            }
            return disks;
        }
    }
}
