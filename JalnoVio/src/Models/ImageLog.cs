using JalnoVioEntities.Enums;
using System.IO;
using System.Xml.Serialization;

namespace JalnoVio.Models
{
    /// <summary>
    /// The log (.iml) of a copy: its setting, with devices by name, and how far it has come.
    /// </summary>
    public class ImageLog
    {
        public ImageLog()
        {
        }

        public ImageLog(ProduceSetting setting)
        {
            SourceName = setting.SourceDevice.Name;
            DestinationName = setting.DestinationDevice?.Name;
            CopyType = setting.CopyType;
            SourceStartSec = setting.SourceStartSec;
            DestinationStartSec = setting.DestinationStartSec;
            SecCount = setting.SecCount;
            BufferSize = setting.BufferSize;
            SecSkip = setting.SecSkip;
            B55AA = setting.B55AA;
            DestinationPath = setting.DestinationPath;
        }

        public string SourceName { get; set; }
        public string DestinationName { get; set; }
        public CopyType CopyType { get; set; }
        public ulong SourceStartSec { get; set; }
        public ulong DestinationStartSec { get; set; }
        public ulong SecCount { get; set; }
        public uint BufferSize { get; set; }
        public uint SecSkip { get; set; }
        public bool B55AA { get; set; }
        public string DestinationPath { get; set; }
        /// <summary>
        /// Sectors already copied, counted from SourceStartSec.
        /// </summary>
        public ulong CurrentSector { get; set; }
        /// <summary>
        /// Where the log is read from and saved to.
        /// </summary>
        [XmlIgnore]
        public string FilePath { get; set; }

        /// <summary>
        /// Throws when the file cannot be read or is not a log.
        /// </summary>
        public static ImageLog LoadFromPath(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                var log = (ImageLog)new XmlSerializer(typeof(ImageLog)).Deserialize(stream);
                log.FilePath = path;
                return log;
            }
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            using (var stream = File.Create(FilePath))
            {
                new XmlSerializer(typeof(ImageLog)).Serialize(stream, this);
            }
        }
    }
}
