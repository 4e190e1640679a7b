using DriveType = JalnoVioEntities.Enums.DriveType;
using JalnoVioEntities.Interfaces;
using LocalDevices;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JalnoVioEntities.DeviceObjects
{
    public class Device : IObjectDevice
    {
        readonly LocalDisk disk;

        internal Device(LocalDisk disk)
        {
            this.disk = disk;
            Partitions = disk.Partitions.Select(p => new Partition(this, p)).ToList();
        }

        public string Name => disk.Name;
        public ulong Size => disk.Size;
        public int SectorSize => LocalDisk.SectorSize;
        public DriveType DriveType => DriveType.Device;
        public ulong StartSector => 0;
        public List<Partition> Partitions { get; }

        public Stream OpenDisk(bool write)
        {
            return disk.Open(write);
        }
    }
}
