using JalnoVio.Models;
using JalnoVioEntities.Enums;
using JalnoVioEntities.Interfaces;
using JalnoVioEntities.Producers;
using System.ComponentModel.Composition;

namespace JalnoVio.Producers
{
    /// <summary>
    /// Copies the source's sectors onto the destination disk.
    /// </summary>
    [Export(typeof(IProducerProvider))]
    public class DeviceProducerProvider : IProducerProvider
    {
        public string Name => "设备到设备";
        public CopyType CopyType => CopyType.DeviceToDevice;

        public IProducer CreateProducer(IObjectDevice objectDevice, ProduceSetting setting)
        {
            var destination = setting.DestinationDevice;
            return new SectorProducer(objectDevice.OpenDisk(false), objectDevice.StartSector, destination.OpenDisk(true), destination.StartSector, objectDevice.SectorSize);
        }
    }
}
