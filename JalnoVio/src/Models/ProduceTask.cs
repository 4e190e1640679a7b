using JalnoVioEntities.Enums;
using JalnoVioEntities.Interfaces;
using Prism.Mvvm;

namespace JalnoVio.Models
{
    /// <summary>
    /// A copy as the task list shows it: its setting, its producer, its state and progress.
    /// </summary>
    public class ProduceTask : BindableBase
    {
        public ProduceTask(IProducer producer, ProduceSetting setting)
        {
            Producer = producer;
            Setting = setting;
        }

        public IProducer Producer { get; }
        public ProduceSetting Setting { get; }

        States curState;
        public States CurState
        {
            get { return curState; }
            protected set
            {
                SetProperty(ref curState, value);
                RaisePropertyChanged(nameof(Finished));
            }
        }

        public bool Finished => CurState != States.Waiting && CurState != States.Running;

        int progress;
        /// <summary>
        /// Percent of the sectors copied.
        /// </summary>
        public int Progress
        {
            get { return progress; }
            protected set { SetProperty(ref progress, value); }
        }
    }
}
