using JalnoVioEntities.DeviceObjects;
using JalnoVioEntities.Enums;
using JalnoVioEntities.Interfaces;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JalnoVio.Models
{
    /// <summary>
    /// A node of the device tree: the local computer, a disk or a partition.
    /// </summary>
    public class StorageUnit
    {
        public static StorageUnit LocalComputer { get; } = new StorageUnit(null);

        public StorageUnit(IObjectDevice objectDevice)
        {
            ObjectDevice = objectDevice;
        }

        public IObjectDevice ObjectDevice { get; }
        public DriveType DriveType => ObjectDevice?.DriveType ?? DriveType.LocalComputer;
        public string Name => ObjectDevice?.Name ?? "本地计算机";
        public ObservableCollection<StorageUnit> Children { get; } = new ObservableCollection<StorageUnit>();

        /// <summary>
        /// The device's properties; null for the local computer.
        /// </summary>
        public List<PropInfoElem> StateInfoElems
        {
            get
            {
                if (ObjectDevice == null)
                {
                    return null;
                }
                var elems = new List<PropInfoElem>
                {
                    new PropInfoElem("名称", ObjectDevice.Name),
                    new PropInfoElem("大小(字节)", ObjectDevice.Size.ToString()),
                    new PropInfoElem("扇区大小", ObjectDevice.SectorSize.ToString()),
                    new PropInfoElem("类型", DriveType == DriveType.Device ? "磁盘" : "分区")
                };
                if (ObjectDevice is Partition partition)
                {
                    elems.Add(new PropInfoElem("盘符", partition.Sign.ToString()));
                    elems.Add(new PropInfoElem("起始扇区", partition.StartSector.ToString()));
                }
                return elems;
            }
        }
    }
}
