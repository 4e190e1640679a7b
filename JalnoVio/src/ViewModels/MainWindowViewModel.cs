/*
 * Builds and drives the main window of a sector-copy tool. The constructor loads the local device
 * object (`ComObject`) and turns its devices and partitions into a three-level tree under a
 * local-computer root; `SelectedUnit` feeds the property tab and gates the start command. Starting
 * a copy, or resuming one from a saved log, wraps a producer in a `MainProduceTaskViewModel`, adds
 * it to the task and map collections, and records the source unit in `UnitsBeingProduced` until
 * the task reports it has finished. Refresh rebuilds the tree on a `BackgroundWorker` only when
 * the task list is empty. Closing asks for confirmation while unfinished tasks remain, then exits
 * the device object.
 */
using JalnoVioEntities.DeviceObjects ;
using JalnoVioEntities.Enums;
using JalnoVioEntities.Interfaces;
using JalnoVio.Interfaces;
using JalnoVio.ViewModels;
using JalnoVio.ViewModels.ProduceTasking;
using RENMEREXMessageBoxes.MessageBoxes;
using JalnoVio.Models;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Interop;
using Prism.Mvvm;
using Prism.Commands;
using EventLogger;
using System.Windows.Threading;
using MahApps.Metro;
using MahApps.Metro.Controls;
using System.IO;
using System.Linq;
using System.Management;
using Ookii.Dialogs.Wpf;
using Mouse = System.Windows.Input.Mouse;
using DriveType = JalnoVioEntities.Enums.DriveType;
using RENMEREXCultures.Managers;
using CDFCUIContracts.Abstracts;
using JalnoVio.Producers;
using JalnoVioEntities.Producers;

namespace JalnoVio.ViewModels
{
	public class MainWindowViewModel : BindableBase
    {
        public ObservableCollection<StorageUnit> LocalStorageUnits { get; set; } = new ObservableCollection<StorageUnit>();
        /// <summary>
        /// Source units of running tasks; consulted so one unit cannot be copied twice at once, and
        /// each entry is removed by the task's PropertyChanged handler once the task reports
        /// Finished.
        /// </summary>
        private List<StorageUnit> UnitsBeingProduced = new List<StorageUnit>();
        public ObservableCollection<ITabModel> InfoTabModels { get; set; } = new ObservableCollection<ITabModel>();
		public ObservableCollection<TaskMapTabViewerViewModel> TaskMapViewModels { get; set; } = new ObservableCollection<TaskMapTabViewerViewModel>();
        public ObservableCollection<MainProduceTaskViewModel> MainProduceTaskViewItems { get; set; } = new ObservableCollection<MainProduceTaskViewModel>();
        /// <summary>
        /// `LoadInfo` must succeed before `LoadStorageUnitsTree`, because the tree reads
        /// `ComObject.Devices`; a load failure is logged and rethrown, so no view model is created.
        /// The dispatcher's Invoke is stored for callers that need to marshal work onto the UI
        /// thread.
        /// </summary>
        public MainWindowViewModel(Dispatcher dispatcher)
        {
            try
            {
				LoadInfo();
            }
            catch (Exception e)
            {
				Logger.WriteLine("MainWindowViewModel构造方法出错!");
				throw e;
            }
			LoadStorageUnitsTree();
			// These getters create the two tab models lazily; `LoadStorageUnitsTree` has already
			// created the property tab through the `SelectedUnit` setter.
			InfoTabModels.Add(PropertyInfoTabModel);
			InfoTabModels.Add(NtfRecordInfoViewerViewModel);
			UpdateInvoker = dispatcher.Invoke;
        }

		public ComObject ComObject { get; private set; }
		public Action<Action> UpdateInvoker { get; private set ; }
		#region Methods

		/// <summary>
		/// 完整的遍历清空树形列表
		/// </summary>
		/// <param name="unit"></param>
		private void TraverseClearUnits(StorageUnit unit)
		{
			// Depth-first: each child's subtree is emptied before the child's own list is cleared,
			// so no nested collection keeps references after a rebuild.
			foreach (var item in unit.Children)
			{
				TraverseClearUnits(item);
			}
			unit.Children.Clear();
		}
		/// <summary>
		/// 加载存储单元树
		/// </summary>
		private void LoadStorageUnitsTree()
        {
			// On a rebuild the existing roots are emptied in place rather than replaced, so
			// bindings to the `LocalStorageUnits` collection stay attached.
			if (this.LocalStorageUnits == null)
				this.LocalStorageUnits = new ObservableCollection<StorageUnit>();
			else
			{
				foreach (var item in this.LocalStorageUnits)
				{
					TraverseClearUnits(item);
				}
				this.LocalStorageUnits.Clear();
			}
			// The tree has three levels: the local-computer root, one node per device, and one
			// node per partition of that device. For example, two disks with three and one
			// partitions give 1 root, 2 device nodes and 4 partition nodes.
			var localStorageUnit = StorageUnit.LocalComputer;
			
			ComObject.Devices.ForEach(p =>
			{
				var deviceStorageUnit = new StorageUnit(p);
				p.Partitions.ForEach(q =>
				{
					var partitionStorageUnit = new StorageUnit(q);
					deviceStorageUnit.Children.Add(partitionStorageUnit);
				}
				);
				localStorageUnit.Children.Add(deviceStorageUnit);
			}
			);
			LocalStorageUnits.Add(localStorageUnit);
			// Selecting the root fills the property tab and disables the start command, since the
			// root has the `LocalComputer` drive type.
			this.SelectedUnit = localStorageUnit;
        }
        private void LoadInfo()
        {
            try
            {
				var com = JalnoVioEntities.DeviceObjects.ComObject.LocalObject;
				// An empty device list counts as a failure, so the constructor never builds an
				// empty tree.
				if (com.Devices.Count == 0)
				{
					Logger.WriteLine("未能获取设备基本信息");
					throw new Exception("未获取到设备信息");
				}
				ComObject = com;
				Logger.WriteLine("加载设备基本信息结束");
            }
            catch (Exception e)
            {
				Logger.WriteLine("MainWindowViewModel->LoadInfo" + e.Source+ ":" +e.Message);
				throw e;
            }
        }
		/// <summary>
		/// Releases the current device object and fetches a fresh one; it runs on the refresh
		/// worker's thread. If no object was ever loaded it does nothing, and unlike `LoadInfo` it
		/// does not check for an empty device list.
		/// </summary>
		public void ReloadInfo()
		{
			if (ComObject != null)
			{
				try
				{
					ComObject.Exit();
					ComObject = JalnoVioEntities.DeviceObjects.ComObject.LocalObject;
				}
				catch (Exception e)
				{
					Logger.WriteLine("MainWindowViewModel->ReloadInfo对象退出错误。" + e.Message);
					throw;
				}
			}
		}
		#endregion
		#region Properties
		StorageUnit selectedUnit;
        public StorageUnit SelectedUnit
        {
            get { return selectedUnit; }
            set
            {
                // The field is assigned directly, then pushed to the property tab. An error from
                // the tab is only logged, so the selection and the command refresh still take
                // effect.
                selectedUnit = value;
                try
                {
					PropertyInfoTabModel.ObjectUnit = selectedUnit;
                }
                catch (Exception e)
                {
                    Logger.WriteCallerLine(e.Message, nameof(SelectedUnit));
                }
                // Makes the start button re-evaluate its rule whenever the selection changes,
                // including when it is set to null.
                StartProducingCommand.RaiseCanExecuteChanged();
            }
        }

        bool isTaskListShown;
        public bool IsTaskListShown
        {
            get{return isTaskListShown;}
            set{this.SetProperty(ref isTaskListShown,value);}
        }
        bool isBackgroundWorking;
		public bool IsBackgroundWorking
		{
			get { return isBackgroundWorking; }
			set { this.SetProperty(ref isBackgroundWorking, value); }
		}

		PropertyInfoTabModel propertyInfoTabModel;
		/// <summary>
		/// Created on first access and kept for the lifetime of the view model, so the same
		/// instance stays in `InfoTabModels`.
		/// </summary>
		public PropertyInfoTabModel PropertyInfoTabModel { get { return propertyInfoTabModel ?? (propertyInfoTabModel = new PropertyInfoTabModel()); } }
		ITabModel selectedTabModel;
		public ITabModel SelectedTabModel
		{
			get{return selectedTabModel;}
			set{this.SetProperty(ref  selectedTabModel, value);}
		}
        bool isProducing;
        public bool IsProducing
        {
            get{return isProducing;}
            set{this.SetProperty(ref isProducing ,value);}
        }
		int curTaskCount;
		public int CurTaskCount
		{
			get { return curTaskCount; }
			set { this.SetProperty(ref curTaskCount, value); }
		}
		TaskMapTabViewerViewModel selectedTaskMapVM;
		public TaskMapTabViewerViewModel SelectedTaskMapVM
		{
			get { return selectedTaskMapVM; }
			set { this.SetProperty(ref selectedTaskMapVM, value); }
		}
        ProduceTask selectedTaskItem;
        public ProduceTask SelectedTaskItem
        {
            get{return selectedTaskItem;}
            set{this.SetProperty(ref selectedTaskItem,value);}
        }
        NotificationRecordInfoViewerViewModel ntfRecordInfoViewerViewModel;
        public NotificationRecordInfoViewerViewModel NtfRecordInfoViewerViewModel
        {
			get
			{
				// Created on first access with an empty record list; the constructor adds it to
				// `InfoTabModels`, and starting a task selects it.
				return ntfRecordInfoViewerViewModel ??
					(ntfRecordInfoViewerViewModel = new NotificationRecordInfoViewerViewModel()
					{
						RecordItems = new ObservableCollection<INotificationRecordInfo>()
					});
			}
		}
        /// <summary>
        /// Set only after the close handler has exited the device object, and only when the close
        /// was not cancelled.
        /// </summary>
        public bool Closed { get; private set; }
		#endregion
		#region Commands

		DelegateCommand<CancelEventArgs> closingCommand;
        public DelegateCommand<CancelEventArgs> ClosingCommand
        {
            get
            {
                // The argument is the window's closing event. Setting Cancel keeps the window open
                // when the user declines. Tasks are looked up via `Finished`, but on confirmation
                // only those still in the Waiting state are disposed before the list is cleared.
                return closingCommand ?? (closingCommand = new DelegateCommand<CancelEventArgs>((e) => 
                {
                    if(this.MainProduceTaskViewItems.FirstOrDefault(p=>!p.Finished)!=null)
                    {
                        var r = RENMEREXMessageBox.Show("尚有任务未完成,确定退出吗?", MessageBoxButton.YesNo);
                        if(r == MessageBoxResult.Yes)
                        {
                            foreach (var item in this.MainProduceTaskViewItems)
                            {
                                if(item.CurState==States.Waiting)
                                    item.Dispose();
                            }
                            this.MainProduceTaskViewItems.Clear();
                        }
                        else
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                    ComObject.Exit(); 
                    Closed = true;
                }));
            }
        }

		DelegateCommand<RoutedPropertyChangedEventArgs<object>> selectedDeviceChangedCommand;
		public DelegateCommand<RoutedPropertyChangedEventArgs<object>> SelectedDeviceChangedCommand
		{
			get
			{
				// Handles tree selection changes. A new value that is not a `StorageUnit` leaves
				// the selection unchanged, and the event is marked handled so it does not bubble
				// further.
				return selectedDeviceChangedCommand ?? (selectedDeviceChangedCommand
					= new DelegateCommand<RoutedPropertyChangedEventArgs<object>>((e) =>
					{
						if (e.NewValue is StorageUnit item)
						{
							this.SelectedUnit = item;
						}
                        e.Handled = true ;
					}));
			}
		}

        /// <summary>
        /// Same rule as the command's can-execute lambda: a non-null selection that is a device or
        /// partition, not the local-computer root.
        /// </summary>
        private bool CanStartProducingCommand { get { return selectedUnit != null && selectedUnit.DriveType != DriveType.LocalComputer; } }
        DelegateCommand startProducingCommand;
        public DelegateCommand StartProducingCommand
        {
            get
            {
                return startProducingCommand ?? (startProducingCommand
                    = new DelegateCommand(() =>
                    {
						if (selectedUnit == null) return;
						// Refuses a unit that is still the source of a running task; the entry is
						// cleared only when that task reports Finished.
						if (UnitsBeingProduced.Contains(selectedUnit))
						{
							RENMEREXMessageBox.Show("抱歉，当前对象正在拷贝中，请等待完成拷贝或中止拷贝");
							return;
						}

						// At most 8 tasks may be unfinished at once. With 8 running, a ninth is
						// refused, while finished tasks kept in the list do not count.
						if (this.MainProduceTaskViewItems.Count(p => !p.Finished) >= 8)
						{
							RENMEREXMessageBox.Show("当前并行执行任务数超出限制(8)!");
							return;
						}
						
						// A null result from the settings dialog means the user cancelled, so
						// nothing is created.
						var producerSetting = MessageBoxes.ProduceSettingMessageBox.Show(selectedUnit.ObjectDevice,this);

						if (producerSetting == null) return;
						try
						{
							var producer = producerSetting.ProducerProvider.CreateProducer(selectedUnit.ObjectDevice, producerSetting);
							if (producer == null) 
								return;
							// Init returns a status code where any negative value is an error; the
							// task is only created after a non-negative result.
							int initResult = producer.Init(
								producerSetting.SourceStartSec,
								producerSetting.DestinationStartSec,
								producerSetting.SecCount,
								producerSetting.BufferSize,
								producerSetting.B55AA,
								producerSetting.SecSkip);
							if (initResult < 0)
							{
								Logger.WriteLine("MainWindowViewModel->StartProducing初始化错误.错误码:" + initResult);
								RENMEREXMessageBox.Show("初始化错误,请尝试重启程序.");
								return;
							}
							var tvm = new MainProduceTaskViewModel(this, producer, producerSetting);
							this.MainProduceTaskViewItems.Add(tvm);
							this.TaskMapViewModels.Add(tvm.TaskMapTabViewModel);
							this.SelectedTaskMapVM = tvm.TaskMapTabViewModel;
							// The selection is copied into a local so the handler removes the unit
							// that started this task, even if `SelectedUnit` changes later.
							var unit = selectedUnit;
							UnitsBeingProduced.Add(unit);
							// Every property change of the task is checked, and the unit is
							// removed once `Finished` becomes true.
							tvm.PropertyChanged += (sender, e) => { if (tvm.Finished) UnitsBeingProduced.Remove(unit); };
							tvm.Start();
							this.IsTaskListShown = true;
							this.IsProducing = true;
							this.SelectedTabModel = this.NtfRecordInfoViewerViewModel;
						}
						catch (IOException ex)
						{
							Logger.WriteLine("MainWindowViewModel->StartProducing IO错误:" + ex.Message);
							RENMEREXMessageBox.Show("IO错误:" + ex.Message);
						}
						catch (NullReferenceException e)
						{
							Logger.WriteLine("MainWindowViewModel->StartProducing空引用错误:" + e.Source);
							RENMEREXMessageBox.Show("未知错误!");
						}
                    },()=>selectedUnit != null && selectedUnit.DriveType != DriveType.LocalComputer));
            }
        }

        DelegateCommand refreshCommand;
        public DelegateCommand RefreshCommand
        {
            get
            {
                return refreshCommand ?? (refreshCommand
                    = new DelegateCommand(() =>
                    {
						// Any task left in the list, finished or not, blocks a refresh, because
						// device objects are re-created underneath them. This list is only emptied
						// in the closing handler.
						if (this.MainProduceTaskViewItems.FirstOrDefault() != null)
						{
							RENMEREXMessageBox.Show("关闭当前执行的任务以执行刷新功能");
						}
						else
						{
							// `ReloadInfo` runs off the UI thread. The completion handler then
							// rebuilds the tree and clears the busy flag; a worker started from
							// the UI thread raises this completion on that thread, which is where
							// the bound collections are changed. The handler does not inspect the
							// worker's error, so the tree is rebuilt either way.
							var bw = new BackgroundWorker();
							this.IsBackgroundWorking = true;
							bw.DoWork += (sender, e) =>
							{
								ReloadInfo();
							};
							bw.RunWorkerCompleted += (sender, e) =>
							{
								LoadStorageUnitsTree();
                            
								this.IsBackgroundWorking = false;
							};
							bw.RunWorkerAsync();
						}
                        //刷新后，原先选中的元素可能会不在可视范围内，导致不能正常操作窗体右下角的复选框，需要将SelectedItem设为Null
                        SelectedUnit = null;
					}));
            }
        }

        DelegateCommand showTaskListSwitchCommand;
        public DelegateCommand ShowTaskListSwitchCommand
        {
            get
            {
                return showTaskListSwitchCommand ?? (showTaskListSwitchCommand
                    = new DelegateCommand(() =>
                    {
                        IsTaskListShown = !IsTaskListShown;
                    }));
            }
        }

        DelegateCommand aboutInfoCommand;
        public DelegateCommand AboutInfoCommand
        {
            get
            {
                return aboutInfoCommand ?? (aboutInfoCommand
                    = new DelegateCommand(() =>
                    {
                        JalnoVio.MessageBoxes.AboutMessageBox.Show();
                    }));
            }
        }

        DelegateCommand loadLogCommand;
        public DelegateCommand LoadLogCommand
        {
            get
            {
                return loadLogCommand ?? (loadLogCommand
                    = new DelegateCommand(() =>
                    {
                        // Opens an image-log file and, if it describes a device-to-device copy,
                        // resumes that copy from the sector where the log stopped.
                        VistaOpenFileDialog openFileDialog = new VistaOpenFileDialog();
                        openFileDialog.Multiselect = false;
                        openFileDialog.Filter = $"{ManagerLocator.FindResourceString("ImageLog") }|*.iml|(所有文件)|*.*";
                        if (openFileDialog.ShowDialog() == true)
                        {
                            ImageLog log = null;
                            try
                            {
                                // A load failure is reported and leaves `log` null, which falls
                                // through to the logged "not loaded" branch below.
                                log = ImageLog.LoadFromPath(openFileDialog.FileName);
                            }
                            catch (Exception ex)
                            {
                                RENMEREXMessageBox.Show($"{ManagerLocator.FindResourceString("ErrorLoadingLog")}:{ex.Message}");
                            }
                            if (log != null)
                            {
                                try
                                {
                                    // The settings are rebuilt from the log against the current
                                    // device object. Copy types other than device-to-device are
                                    // read but nothing is started for them.
                                    ProduceSetting setting = ProduceSetting.LoadFromLog(log, ComObject);
                                    if (setting != null)
                                    {
                                        if(setting.CopyType == JalnoVioEntities.Enums.CopyType.DeviceToDevice)
                                        {
                                            var producer = setting.ProducerProvider.CreateProducer(setting.SourceDevice, setting);
                                            // Start sectors move forward and the count shrinks by
                                            // the log's current sector. For example, source start
                                            // 0, destination start 2048, count 10000 and current
                                            // sector 4000 resume at source 4000 and destination
                                            // 6048 with 6000 sectors left.
                                            int initResult = producer.Init(
                                            setting.SourceStartSec + log.CurrentSector,
                                            setting.DestinationStartSec + log.CurrentSector,
                                            setting.SecCount - log.CurrentSector,
                                            setting.BufferSize,
                                            setting.B55AA,
                                            setting.SecSkip);
                                            if (initResult < 0)
                                            {
                                                Logger.WriteLine("MainWindowViewModel->StartProducing初始化错误.错误码:" + initResult);
                                                RENMEREXMessageBox.Show("初始化错误!");
                                                return;
                                            }
                                            var tvm = new MainProduceTaskViewModel(this, producer, setting);
                                            this.MainProduceTaskViewItems.Add(tvm);
                                            this.TaskMapViewModels.Add(tvm.TaskMapTabViewModel);
                                            this.SelectedTaskMapVM = tvm.TaskMapTabViewModel;
                                            // Looks at each device node under the roots, together
                                            // with its partitions, and picks the first node whose
                                            // device matches the log's source. If nothing matches,
                                            // `unit` is null and that null is tracked.
                                            var unit = LocalStorageUnits.SelectMany(p => p.Children).SelectMany(p => p.Children.Concat(new[] { p })).FirstOrDefault(p => p.ObjectDevice == setting.SourceDevice);
                                            UnitsBeingProduced.Add(unit);
                                            tvm.PropertyChanged += (sender, e) => { if (tvm.Finished) UnitsBeingProduced.Remove(unit); };
                                            // The log is handed to the task before it starts, so
                                            // its state is in place before Start runs.
                                            tvm.LoadLog(log);
                                            tvm.Start();
                                            this.IsTaskListShown = true;
                                            this.IsProducing = true;
                                            this.SelectedTabModel = this.NtfRecordInfoViewerViewModel;
                                        }
                                    }
                                    
                                }
                                catch (Exception ex)
                                {
                                    RENMEREXMessageBox.Show($"日志读取错误:{ex.Message}");
                                    return;
                                }
                            }
                            else
                            {
                                Logger.WriteLine("MainWindowViewModel->LoadLog " + ManagerLocator.FindResourceString("Error") + "日志未能成功加载!");
                            }
                        }
                    }));
            }
        }
        DelegateCommand _helpCommand;
        public DelegateCommand HelpCommand
        {
            get
            {
                return _helpCommand ?? (_helpCommand = new DelegateCommand(() =>
                {
                    try
                    {
                        // Opens the help page with the default handler. Any error from the launch
                        // is swallowed, so the command never throws.
                        System.Diagnostics.Process.Start("http://www.helpsite.example");
                    }
                    catch (Exception)//如果你打开过慢或者调用出错，则截取异常
                    {
                        return;
                    }
                }));
            }
        }
      
		#endregion
	}
}
