using JalnoVioEntities.Enums;
using JalnoVioEntities.Interfaces;

namespace JalnoVio.Models
{
    /// <summary>
    /// Creates the producer for one kind of copy.
    /// </summary>
    public interface IProducerProvider
    {
        string Name { get; }
        CopyType CopyType { get; }
        /// <summary>
        /// Opens the source and the destination; a failure to open throws IOException.
        /// </summary>
        IProducer CreateProducer(IObjectDevice objectDevice, ProduceSetting setting);
    }
}
