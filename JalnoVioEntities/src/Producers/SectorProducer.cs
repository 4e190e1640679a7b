using JalnoVioEntities.Interfaces;
using System;
using System.IO;

namespace JalnoVioEntities.Producers
{
    /// <summary>
    /// Copies sectors from a source stream to a destination stream, a buffer at a time; sectors
    /// that cannot be read are skipped, filled in the destination and reported.
    /// </summary>
    public class SectorProducer : IProducer
    {
        readonly Stream source;
        readonly Stream destination;
        readonly ulong sourceBaseSec;
        readonly ulong destinationBaseSec;
        readonly int sectorSize;
        ulong srcStartSec;
        ulong dstStartSec;
        ulong endSec;
        uint bufferSize;
        bool b55AA;
        uint secSkip;
        volatile bool stopping;

        /// <param name="sourceBaseSec">Where sector 0 of the source lies in the source stream.</param>
        /// <param name="destinationBaseSec">Where sector 0 of the destination lies in the destination stream.</param>
        public SectorProducer(Stream source, ulong sourceBaseSec, Stream destination, ulong destinationBaseSec, int sectorSize)
        {
            this.source = source;
            this.sourceBaseSec = sourceBaseSec;
            this.destination = destination;
            this.destinationBaseSec = destinationBaseSec;
            this.sectorSize = sectorSize;
        }

        public event Action<ulong, ulong> SectorsSkipped;

        public ulong CurSector { get; private set; }

        public int Init(ulong srcStartSec, ulong dstStartSec, ulong secCount, uint bufferSize, bool b55AA, uint secSkip)
        {
            if (secCount == 0)
            {
                return -1;
            }
            if (bufferSize == 0)
            {
                return -2;
            }
            if (secSkip == 0)
            {
                return -3;
            }
            this.srcStartSec = srcStartSec;
            this.dstStartSec = dstStartSec;
            endSec = srcStartSec + secCount;
            this.bufferSize = bufferSize;
            this.b55AA = b55AA;
            this.secSkip = secSkip;
            CurSector = srcStartSec;
            return 0;
        }

        public bool Run()
        {
            var buffer = new byte[Math.Max(bufferSize, secSkip) * sectorSize];
            while (CurSector < endSec)
            {
                if (stopping)
                {
                    return false;
                }
                var count = (int)Math.Min((ulong)bufferSize, endSec - CurSector);
                try
                {
                    source.Position = (long)((sourceBaseSec + CurSector) * (ulong)sectorSize);
                    for (int read = 0, n; read < count * sectorSize; read += n)
                    {
                        n = source.Read(buffer, read, count * sectorSize - read);
                        if (n == 0)
                        {
                            throw new EndOfStreamException();
                        }
                    }
                }
                catch (IOException)
                {
                    count = (int)Math.Min((ulong)secSkip, endSec - CurSector);
                    for (var i = 0; i < count * sectorSize; i++)
                    {
                        buffer[i] = b55AA ? (i % 2 == 0 ? (byte)0x55 : (byte)0xAA) : (byte)0;
                    }
                    SectorsSkipped?.Invoke(CurSector, (ulong)count);
                }
                destination.Position = (long)((destinationBaseSec + dstStartSec + CurSector - srcStartSec) * (ulong)sectorSize);
                destination.Write(buffer, 0, count * sectorSize);
                CurSector += (ulong)count;
            }
            destination.Flush();
            return true;
        }

        public void Stop()
        {
            stopping = true;
        }

        public void Dispose()
        {
            source.Dispose();
            destination.Dispose();
        }
    }
}
