using EventLogger;
using JalnoVio.Interfaces;
using JalnoVio.Models;
using JalnoVioEntities.Enums;
using JalnoVioEntities.Interfaces;
using Prism.Commands;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace JalnoVio.ViewModels.ProduceTasking
{
    /// <summary>
    /// A copy in the task list: runs its producer in the background and keeps the main window's
    /// progress, notifications, map and the task's log up to date.
    /// </summary>
    public class MainProduceTaskViewModel : ProduceTask, IDisposable
    {
        readonly MainWindowViewModel mainWindowViewModel;
        ImageLog log;

        public MainProduceTaskViewModel(MainWindowViewModel mainWindowViewModel, IProducer producer, ProduceSetting setting)
            : base(producer, setting)
        {
            this.mainWindowViewModel = mainWindowViewModel;
            TaskMapTabViewModel = new TaskMapTabViewerViewModel(setting);
            producer.SectorsSkipped += (first, count) => mainWindowViewModel.UpdateInvoker(() =>
            {
                TaskMapTabViewModel.MarkSkipped(first, count);
                Notify($"扇区{first}起{count}个读取失败,已跳过");
            });
        }

        public TaskMapTabViewerViewModel TaskMapTabViewModel { get; }

        /// <summary>
        /// The task goes on writing this log instead of starting a new one.
        /// </summary>
        public void LoadLog(ImageLog log)
        {
            this.log = log;
        }

        public void Start()
        {
            if (log == null)
            {
                log = new ImageLog(Setting) { FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", $"{DateTime.Now:yyyyMMddHHmmssfff}.iml") };
            }
            CurState = States.Running;
            UpdateTaskCount();
            Notify("任务开始");
            var timer = new Timer(p => mainWindowViewModel.UpdateInvoker(Report), null, 1000, 1000);
            Task.Run(() => Producer.Run()).ContinueWith(t =>
            {
                timer.Dispose();
                Producer.Dispose();
                if (t.IsFaulted)
                {
                    Logger.WriteLine("MainProduceTaskViewModel->Start拷贝错误:" + t.Exception.InnerException.Message);
                }
                mainWindowViewModel.UpdateInvoker(() =>
                {
                    Report();
                    CurState = t.IsFaulted ? States.Error : t.Result ? States.Finished : States.Stopped;
                    Notify(t.IsFaulted ? "任务出错:" + t.Exception.InnerException.Message : t.Result ? "任务完成" : "任务已停止");
                    UpdateTaskCount();
                });
            });
        }

        /// <summary>
        /// Brings progress, the map and the log up to the producer's current sector.
        /// </summary>
        void Report()
        {
            log.CurrentSector = Producer.CurSector - Setting.SourceStartSec;
            Progress = (int)(log.CurrentSector * 100 / Setting.SecCount);
            TaskMapTabViewModel.Update(Producer.CurSector);
            try
            {
                log.Save();
            }
            catch (Exception e)
            {
                Logger.WriteLine("MainProduceTaskViewModel->Report日志保存错误:" + e.Message);
            }
        }

        void Notify(string text)
        {
            mainWindowViewModel.NtfRecordInfoViewerViewModel.RecordItems.Add(new NotificationRecordInfo(Setting.SourceDevice.Name + ":" + text));
        }

        void UpdateTaskCount()
        {
            mainWindowViewModel.CurTaskCount = mainWindowViewModel.MainProduceTaskViewItems.Count(p => !p.Finished);
            mainWindowViewModel.IsProducing = mainWindowViewModel.CurTaskCount > 0;
        }

        DelegateCommand closeCommand;
        /// <summary>
        /// Stops the task if it runs and takes it off the lists.
        /// </summary>
        public DelegateCommand CloseCommand
        {
            get
            {
                return closeCommand ?? (closeCommand = new DelegateCommand(() =>
                {
                    if (!Finished)
                    {
                        Producer.Stop();
                    }
                    mainWindowViewModel.MainProduceTaskViewItems.Remove(this);
                    mainWindowViewModel.TaskMapViewModels.Remove(TaskMapTabViewModel);
                    UpdateTaskCount();
                }));
            }
        }

        public void Dispose()
        {
            Producer.Dispose();
        }
    }
}
