using JalnoVio.Models;
using JalnoVioEntities.DeviceObjects;
using JalnoVioEntities.Enums;
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace JalnoVio.Tests
{
    public class ResumeTests
    {
        [Fact]
        public void AHalfDoneDeviceToDeviceCopyResumesFromItsLog()
        {
            var folder = DiskImages.NewFolder();
            var source = DiskImages.Write(folder, "disk0", 100, false);
            DiskImages.Write(folder, "disk1", 100, false);
            var devices = ComObject.LocalObject.Devices;
            var setting = new ProduceSetting(devices[0]) { ProducerProvider = CopyTests.Provider(CopyType.DeviceToDevice), DestinationDevice = devices[1], SourceStartSec = 10, DestinationStartSec = 5, SecCount = 80, BufferSize = 8, SecSkip = 2, B55AA = true };
            using (var producer = setting.ProducerProvider.CreateProducer(setting.SourceDevice, setting))
            {
                producer.Init(10, 5, 40, 8, true, 2);
                producer.Run();
            }
            new ImageLog(setting) { FilePath = folder + ".iml", CurrentSector = 40 }.Save();

            var log = ImageLog.LoadFromPath(folder + ".iml");
            var loaded = ProduceSetting.LoadFromLog(log, ComObject.LocalObject);

            Assert.Equal(new object[] { "disk0", "disk1", CopyType.DeviceToDevice, 10UL, 5UL, 80UL, 8U, 2U, true },
                new object[] { loaded.SourceDevice.Name, loaded.DestinationDevice.Name, loaded.ProducerProvider.CopyType, loaded.SourceStartSec, loaded.DestinationStartSec, loaded.SecCount, loaded.BufferSize, loaded.SecSkip, loaded.B55AA });
            // Initialized as LoadLogCommand does.
            using (var producer = loaded.ProducerProvider.CreateProducer(loaded.SourceDevice, loaded))
            {
                Assert.Equal(0, producer.Init(loaded.SourceStartSec + log.CurrentSector, loaded.DestinationStartSec + log.CurrentSector, loaded.SecCount - log.CurrentSector, loaded.BufferSize, loaded.B55AA, loaded.SecSkip));
                Assert.Equal(50UL, producer.CurSector);
                Assert.True(producer.Run());
            }
            var copied = File.ReadAllBytes(Path.Combine(folder, "disk1"));
            Assert.Equal(source.Skip(10 * 512).Take(80 * 512), copied.Skip(5 * 512).Take(80 * 512));
        }

        [Fact]
        public void NoSettingLoadsWhenTheSourceIsGoneAndNoLogFromAFileThatIsNotOne()
        {
            var folder = DiskImages.NewFolder();
            DiskImages.Write(folder, "disk1", 100, false);
            var log = new ImageLog { SourceName = "disk0", DestinationName = "disk1", CopyType = CopyType.DeviceToDevice, SecCount = 100 };

            Assert.Null(ProduceSetting.LoadFromLog(log, ComObject.LocalObject));

            File.WriteAllText(folder + ".iml", "not a log");
            Assert.ThrowsAny<Exception>(() => ImageLog.LoadFromPath(folder + ".iml"));
        }
    }
}
