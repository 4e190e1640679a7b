using DriveType = JalnoVioEntities.Enums.DriveType;
using JalnoVioEntities.Interfaces;
using LocalDevices;
using System.IO;

namespace JalnoVioEntities.DeviceObjects
{
    public class Partition : IObjectDevice
    {
        readonly Device device;
        readonly LocalPartition partition;

        internal Partition(Device device, LocalPartition partition)
        {
            this.device = device;
            this.partition = partition;
        }

        public char Sign => partition.Sign;
        public string Name => Sign + ":";
        public ulong Size => partition.SectorCount * (ulong)SectorSize;
        public int SectorSize => device.SectorSize;
        public DriveType DriveType => DriveType.Partition;
        public ulong StartSector => partition.StartSector;

        public Stream OpenDisk(bool write)
        {
            return device.OpenDisk(write);
        }
    }
}
