using CDFCUIContracts.Abstracts;
using JalnoVio.Models;
using System;
using System.Collections.ObjectModel;

namespace JalnoVio.ViewModels.ProduceTasking
{
    /// <summary>
    /// The task's source sectors as a row of blocks, each marked copied or skipped.
    /// </summary>
    public class TaskMapTabViewerViewModel : ITabModel
    {
        public enum BlockState
        {
            Waiting,
            Copied,
            Skipped
        }

        readonly ulong startSec;
        readonly ulong secCount;

        public TaskMapTabViewerViewModel(ProduceSetting setting)
        {
            Header = setting.SourceDevice.Name;
            startSec = setting.SourceStartSec;
            secCount = setting.SecCount;
            for (ulong i = 0; i < Math.Min(100UL, secCount); i++)
            {
                Blocks.Add(BlockState.Waiting);
            }
        }

        public string Header { get; }
        public ObservableCollection<BlockState> Blocks { get; } = new ObservableCollection<BlockState>();

        /// <summary>
        /// The first source sector of block i; i = Blocks.Count gives the end of the range.
        /// </summary>
        ulong BlockStart(int i)
        {
            return startSec + (ulong)((decimal)secCount * i / Blocks.Count);
        }

        /// <summary>
        /// Marks every block wholly before curSector copied, unless it was skipped.
        /// </summary>
        public void Update(ulong curSector)
        {
            for (var i = 0; i < Blocks.Count && BlockStart(i + 1) <= curSector; i++)
            {
                if (Blocks[i] == BlockState.Waiting)
                {
                    Blocks[i] = BlockState.Copied;
                }
            }
        }

        public void MarkSkipped(ulong firstSec, ulong count)
        {
            for (var i = 0; i < Blocks.Count; i++)
            {
                if (BlockStart(i) < firstSec + count && BlockStart(i + 1) > firstSec)
                {
                    Blocks[i] = BlockState.Skipped;
                }
            }
        }
    }
}
