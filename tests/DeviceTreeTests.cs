using JalnoVio.Models;
using JalnoVio.ViewModels;
using JalnoVioEntities.DeviceObjects;
using System.Linq;
using Xunit;

namespace JalnoVio.Tests
{
    public class DeviceTreeTests
    {
        [Fact]
        public void ListsDisksWithTheirPartitionsAndShowsAPartitionsProperties()
        {
            var folder = DiskImages.NewFolder();
            DiskImages.Write(folder, "disk0", 200, true, (10, 50), (100, 80));
            DiskImages.Write(folder, "disk1", 64, false, (1, 60));

            var disks = ComObject.LocalObject.Devices;

            Assert.Equal(new[] { "disk0", "disk1" }, disks.Select(p => p.Name));
            Assert.Equal(200UL * 512, disks[0].Size);
            Assert.Equal(new[] { "C:", "D:" }, disks[0].Partitions.Select(p => p.Name));
            Assert.Equal(new[] { 10UL, 100UL }, disks[0].Partitions.Select(p => p.StartSector));
            Assert.Equal(new[] { 50UL * 512, 80UL * 512 }, disks[0].Partitions.Select(p => p.Size));
            // disk1's table is not signed with 55 AA.
            Assert.Empty(disks[1].Partitions);

            var tab = new PropertyInfoTabModel { ObjectUnit = new StorageUnit(disks[0].Partitions[1]) };
            var elems = tab.InfoElems.ToDictionary(p => p.Name, p => p.Value);
            Assert.Equal("D:", elems["名称"]);
            Assert.Equal((80 * 512).ToString(), elems["大小(字节)"]);
            Assert.Equal("D", elems["盘符"]);
            Assert.Equal("100", elems["起始扇区"]);
            Assert.Null(StorageUnit.LocalComputer.StateInfoElems);
        }

        [Fact]
        public void AnEmptyFolderGivesNoDisks()
        {
            DiskImages.NewFolder();

            Assert.Empty(ComObject.LocalObject.Devices);
        }
    }
}
