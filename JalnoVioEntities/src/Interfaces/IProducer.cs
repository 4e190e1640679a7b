using System;

namespace JalnoVioEntities.Interfaces
{
    /// <summary>
    /// Copies a range of sectors from a source to a destination.
    /// </summary>
    public interface IProducer : IDisposable
    {
        /// <summary>
        /// Returns a negative code for a setting that cannot run, and 0 when ready.
        /// </summary>
        int Init(ulong srcStartSec, ulong dstStartSec, ulong secCount, uint bufferSize, bool b55AA, uint secSkip);
        /// <summary>
        /// The next source sector to copy.
        /// </summary>
        ulong CurSector { get; }
        /// <summary>
        /// Copies until the range is done (true) or Stop is called (false).
        /// </summary>
        bool Run();
        void Stop();
        /// <summary>
        /// Raised with the first source sector and the count of sectors that could not be read.
        /// </summary>
        event Action<ulong, ulong> SectorsSkipped;
    }
}
