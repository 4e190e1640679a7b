using JalnoVio.Models;
using JalnoVioEntities.DeviceObjects;
using JalnoVioEntities.Enums;
using JalnoVioEntities.Interfaces;
using JalnoVioEntities.Producers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace JalnoVio.Tests
{
    public class CopyTests
    {
        /// <summary>
        /// The exported provider of that copy type, as the settings dialog offers it.
        /// </summary>
        internal static IProducerProvider Provider(CopyType copyType)
        {
            CompositionTests.ComposeProgram();
            return ServiceProvider.GetAllInstances<IProducerProvider>().Single(p => p.CopyType == copyType);
        }

        /// <summary>
        /// Creates, initializes and runs the producer as StartProducingCommand and the task do.
        /// </summary>
        static void Produce(ProduceSetting setting)
        {
            using (var producer = setting.ProducerProvider.CreateProducer(setting.SourceDevice, setting))
            {
                Assert.Equal(0, producer.Init(setting.SourceStartSec, setting.DestinationStartSec, setting.SecCount, setting.BufferSize, setting.B55AA, setting.SecSkip));
                Assert.True(producer.Run());
            }
        }

        [Fact]
        public void CopiesAPartitionIntoAnImageFile()
        {
            var folder = DiskImages.NewFolder();
            var disk = DiskImages.Write(folder, "disk0", 300, true, (20, 200));
            var partition = ComObject.LocalObject.Devices[0].Partitions[0];

            Produce(new ProduceSetting(partition) { ProducerProvider = Provider(CopyType.IMG), SourceStartSec = 30, SecCount = 170, BufferSize = 16, DestinationPath = folder + ".img" });

            Assert.Equal(disk.Skip((20 + 30) * 512).Take(170 * 512), File.ReadAllBytes(folder + ".img"));
        }

        [Fact]
        public void CopiesADiskOntoAnotherFromTheDestinationStartSector()
        {
            var folder = DiskImages.NewFolder();
            var source = DiskImages.Write(folder, "disk0", 100, false);
            var destination = DiskImages.Write(folder, "disk1", 150, false);
            var devices = ComObject.LocalObject.Devices;

            Produce(new ProduceSetting(devices[0]) { ProducerProvider = Provider(CopyType.DeviceToDevice), DestinationDevice = devices[1], DestinationStartSec = 40, BufferSize = 32 });

            var copied = File.ReadAllBytes(Path.Combine(folder, "disk1"));
            Assert.Equal(destination.Take(40 * 512), copied.Take(40 * 512));
            Assert.Equal(source, copied.Skip(40 * 512).Take(100 * 512));
            Assert.Equal(destination.Skip(140 * 512), copied.Skip(140 * 512));
        }

        /// <summary>
        /// A disk whose reads fail where they touch the bytes from failFrom to failTo.
        /// </summary>
        class FailingStream : MemoryStream
        {
            readonly long failFrom;
            readonly long failTo;

            public FailingStream(byte[] data, long failFrom, long failTo) : base(data)
            {
                this.failFrom = failFrom;
                this.failTo = failTo;
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                if (Position < failTo && Position + count > failFrom)
                {
                    throw new IOException("bad sector");
                }
                return base.Read(buffer, offset, count);
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void UnreadableSectorsAreSkippedFilledAndReported(bool b55AA)
        {
            var data = new byte[64 * 512];
            new Random(1).NextBytes(data);
            var destination = new MemoryStream();
            var skipped = new List<(ulong, ulong)>();
            using (var producer = new SectorProducer(new FailingStream(data, 20 * 512, 21 * 512), 0, destination, 0, 512))
            {
                producer.SectorsSkipped += (first, count) => skipped.Add((first, count));
                Assert.Equal(0, producer.Init(0, 0, 64, 8, b55AA, 4));
                Assert.True(producer.Run());
            }

            // Reading 16-23 fails, so 16-19 are skipped; then reading 20-27 fails, so 20-23 are.
            Assert.Equal(new[] { (16UL, 4UL), (20UL, 4UL) }, skipped);
            var copied = destination.ToArray();
            var fill = Enumerable.Range(0, 8 * 512).Select(i => b55AA ? (byte)(i % 2 == 0 ? 0x55 : 0xAA) : (byte)0);
            Assert.Equal(fill, copied.Skip(16 * 512).Take(8 * 512));
            Assert.Equal(data.Take(16 * 512), copied.Take(16 * 512));
            Assert.Equal(data.Skip(24 * 512), copied.Skip(24 * 512));
        }

        [Fact]
        public void InitRefusesZeroSectorsZeroBufferAndZeroSkip()
        {
            var producer = new SectorProducer(new MemoryStream(), 0, new MemoryStream(), 0, 512);

            Assert.True(producer.Init(0, 0, 0, 8, false, 1) < 0);
            Assert.True(producer.Init(0, 0, 8, 0, false, 1) < 0);
            Assert.True(producer.Init(0, 0, 8, 8, false, 0) < 0);
            Assert.Equal(0, producer.Init(0, 0, 8, 8, false, 1));
        }
    }
}
