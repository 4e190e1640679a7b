using JalnoVioEntities.DeviceObjects;
using JalnoVioEntities.Enums;
using JalnoVioEntities.Interfaces;
using Prism.Mvvm;
using System;
using System.Linq;

namespace JalnoVio.Models
{
    /// <summary>
    /// What one copy does: its source, its provider, the sectors and where they go.
    /// </summary>
    public class ProduceSetting : BindableBase
    {
        /// <summary>
        /// The whole source, 2048 sectors at a time, skipping as many when a read fails.
        /// </summary>
        public ProduceSetting(IObjectDevice sourceDevice)
        {
            SourceDevice = sourceDevice;
            secCount = sourceDevice.Size / (ulong)sourceDevice.SectorSize;
            bufferSize = secSkip = (uint)Math.Min(2048UL, secCount);
        }

        public IObjectDevice SourceDevice { get; }
        public IProducerProvider ProducerProvider { get; set; }
        public CopyType CopyType => ProducerProvider?.CopyType ?? CopyType.IMG;

        ulong sourceStartSec;
        public ulong SourceStartSec { get { return sourceStartSec; } set { SetProperty(ref sourceStartSec, value); } }
        ulong destinationStartSec;
        public ulong DestinationStartSec { get { return destinationStartSec; } set { SetProperty(ref destinationStartSec, value); } }
        ulong secCount;
        public ulong SecCount { get { return secCount; } set { SetProperty(ref secCount, value); } }
        uint bufferSize;
        public uint BufferSize { get { return bufferSize; } set { SetProperty(ref bufferSize, value); } }
        uint secSkip;
        public uint SecSkip { get { return secSkip; } set { SetProperty(ref secSkip, value); } }
        bool b55AA;
        public bool B55AA { get { return b55AA; } set { SetProperty(ref b55AA, value); } }
        string destinationPath;
        public string DestinationPath { get { return destinationPath; } set { SetProperty(ref destinationPath, value); } }
        IObjectDevice destinationDevice;
        /// <summary>
        /// The disk written by a device-to-device copy.
        /// </summary>
        public IObjectDevice DestinationDevice { get { return destinationDevice; } set { SetProperty(ref destinationDevice, value); } }

        /// <summary>
        /// The logged setting with its devices found again by name among the current ones, and
        /// its provider among the exported ones; null when a logged device is gone.
        /// </summary>
        public static ProduceSetting LoadFromLog(ImageLog log, ComObject comObject)
        {
            var devices = comObject.Devices.Cast<IObjectDevice>().Concat(comObject.Devices.SelectMany(p => p.Partitions)).ToList();
            var source = devices.FirstOrDefault(p => p.Name == log.SourceName);
            var destination = devices.FirstOrDefault(p => p.Name == log.DestinationName);
            if (source == null || (log.CopyType == CopyType.DeviceToDevice && destination == null))
            {
                return null;
            }
            return new ProduceSetting(source)
            {
                ProducerProvider = ServiceProvider.GetAllInstances<IProducerProvider>().First(p => p.CopyType == log.CopyType),
                SourceStartSec = log.SourceStartSec,
                DestinationStartSec = log.DestinationStartSec,
                SecCount = log.SecCount,
                BufferSize = log.BufferSize,
                SecSkip = log.SecSkip,
                B55AA = log.B55AA,
                DestinationPath = log.DestinationPath,
                DestinationDevice = destination
            };
        }
    }
}
