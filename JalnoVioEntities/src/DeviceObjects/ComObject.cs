using LocalDevices;
using System.Collections.Generic;
using System.Linq;

namespace JalnoVioEntities.DeviceObjects
{
    /// <summary>
    /// The computer's disks, as the device library reports them.
    /// </summary>
    public class ComObject
    {
        ComObject(List<Device> devices)
        {
            Devices = devices;
        }

        /// <summary>
        /// A new object with the disks present now.
        /// </summary>
        public static ComObject LocalObject
        {
            get
            {
                return new ComObject(LocalDisk.GetDisks().Select(p => new Device(p)).ToList());
            }
        }

        public List<Device> Devices { get; }

        /// <summary>
        /// Releases the disks; the object holds none afterwards.
        /// </summary>
        public void Exit()
        {
            Devices.ForEach(p => p.Partitions.Clear());
            Devices.Clear();
        }
    }
}
