using JalnoVio.Models;
using JalnoVioEntities.Enums;
using JalnoVioEntities.Interfaces;
using JalnoVioEntities.Producers;
using System;
using System.ComponentModel.Composition;
using System.IO;

namespace JalnoVio.Producers
{
    /// <summary>
    /// Copies the source's sectors into the image file at DestinationPath.
    /// </summary>
    [Export(typeof(IProducerProvider))]
    public class ImageProducerProvider : IProducerProvider
    {
        public string Name => "镜像文件";
        public CopyType CopyType => CopyType.IMG;

        public IProducer CreateProducer(IObjectDevice objectDevice, ProduceSetting setting)
        {
            Stream image;
            try
            {
                image = new FileStream(setting.DestinationPath, FileMode.Create, FileAccess.Write, FileShare.Read);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new IOException(e.Message, e);
            }
            return new SectorProducer(objectDevice.OpenDisk(false), objectDevice.StartSector, image, 0, objectDevice.SectorSize);
        }
    }
}
