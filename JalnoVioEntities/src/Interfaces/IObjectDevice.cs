using DriveType = JalnoVioEntities.Enums.DriveType;
using System.IO;

namespace JalnoVioEntities.Interfaces
{
    /// <summary>
    /// A disk or a partition on a disk.
    /// </summary>
    public interface IObjectDevice
    {
        string Name { get; }
        /// <summary>
        /// Size in bytes.
        /// </summary>
        ulong Size { get; }
        int SectorSize { get; }
        DriveType DriveType { get; }
        /// <summary>
        /// The first sector of this object on its disk; 0 for a whole disk.
        /// </summary>
        ulong StartSector { get; }
        /// <summary>
        /// Opens the whole disk that holds this object for raw reading, or for reading and writing.
        /// </summary>
        Stream OpenDisk(bool write);
    }
}
