/*
 * Drives the produce-settings dialog. The constructor builds a ProduceSetting for the source
 * device and lists every IProducerProvider instance registered with the service provider, and the
 * main window's devices serve as copy destinations. The confirm command runs CheckInput. On a
 * valid confirm, or on cancel, it sets IsEnabled to false, which is the cue for the dialog to
 * close. Cancel also sets ProduceSetting to null, so the window can tell the two outcomes apart.
 * CheckInput corrects out-of-range sector values in place, collects numbered error messages and
 * shows them together in one message box.
 */
using JalnoVio.Models;
using JalnoVioEntities.Interfaces;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using Ookii.Dialogs.Wpf;
using System.IO;
using RENMEREXMessageBoxes.MessageBoxes;
using RENMEREXCultures.Managers;
using EventLogger;

namespace JalnoVio.ViewModels
{
    public class ProduceSettingWindowViewModel : BindableBase
    {
        public ObservableCollection<IProducerProvider> ProducerProviders { get; set; } = new ObservableCollection<IProducerProvider>();

        MainWindowViewModel mainWindowViewModel;
        public ProduceSettingWindowViewModel(IObjectDevice objectDevice, MainWindowViewModel mainWindowViewModel)
        {
            ProduceSetting = new ProduceSetting(objectDevice);
            // Fills the provider list once, at construction, from the instances the service
            // provider returns at that moment.
            foreach (var provider in JalnoVioEntities.Interfaces.ServiceProvider.GetAllInstances<IProducerProvider>())
            {
                ProducerProviders.Add(provider);
            }
            this.mainWindowViewModel = mainWindowViewModel;
        }

        public ProduceSetting ProduceSetting { get; private set; }

        /// <summary>
        /// The disks a device-to-device copy can write to.
        /// </summary>
        public List<JalnoVioEntities.DeviceObjects.Device> DestinationDevices => mainWindowViewModel.ComObject.Devices;

        private bool isEnabled = true;
        /// <summary>
        /// Doubles as the close signal: it starts true and is set false only by ConfirmCommand, and
        /// ProduceSettingWindow reads it while closing to choose its DialogResult.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                SetProperty<bool>(ref isEnabled, value);
            }
        }

        IProducerProvider _selectedProvider = null;
        public IProducerProvider SelectedProvider
        {
            get
            {
                return _selectedProvider;
            }
            set
            {
                // Pushes the chosen provider into ProduceSetting before storing it here and
                // raising change notification.
                ProduceSetting.ProducerProvider = value;
                SetProperty<IProducerProvider>(ref _selectedProvider, value);
            }
        }

        private DelegateCommand<bool?> confirmCommand;
        public DelegateCommand<bool?> ConfirmCommand
        {
            get
            {
                // Creates the command on first access and reuses it afterwards.
                return confirmCommand ?? (confirmCommand = new DelegateCommand<bool?>((e) =>
                        {
                            // A null parameter means neither confirm nor cancel was given, so
                            // nothing happens.
                            if(e == null)
                            {
                                return;
                            }

                            if (e.Value)
                            {
                                // If validation fails, IsEnabled stays true and the dialog remains
                                // open, now showing the corrected start and count values.
                                if (CheckInput())
                                {
                                    IsEnabled = false;
                                }
                            }
                            else
                            {
                                // Nulling the setting is how cancel is told apart from a valid
                                // confirm, since both disable the view model.
                                ProduceSetting = null;
                                IsEnabled = false;
                            }
                        }
                        ));
            }
        }

        private bool CheckInput()
        {

            IObjectDevice sourceDevice = ProduceSetting.SourceDevice;
            // A reported sector size of 0 is treated as 512, which also keeps the divisions below
            // from dividing by zero.
            var sectorSize = sourceDevice.SectorSize == 0 ? 512 : (ulong)sourceDevice.SectorSize;
            StringBuilder errors = new StringBuilder();
            // Numbers the error lines as "1.", "2." and so on; it goes up only when a numbered
            // message is added.
            byte serial = 1;

            // Example: a 1,048,576-byte source with 512-byte sectors has 2048 sectors, so any
            // start of 2048 or more is reported and reset to 0 before the next check.
            if (ProduceSetting.SourceStartSec >= sourceDevice.Size / sectorSize)
            {
                errors.Append(string.Format("{0}.{1}.\n", serial++, ManagerLocator.FindResourceString("IllegalSourceDeviceStartAddressWord")));
                ProduceSetting.SourceStartSec = 0;
            }
            // Example: with 2048 sectors, start 2000 and count 100, the end is 2100, so count is
            // cut to 2048 - 2000 = 48.
            if (ProduceSetting.SourceStartSec + ProduceSetting.SecCount > sourceDevice.Size / sectorSize)
            {
                errors.Append(string.Format("{0}.{1}.\n", serial++, ManagerLocator.FindResourceString("OutOfSourceDeviceWord")));
                ProduceSetting.SecCount = sourceDevice.Size / sectorSize - ProduceSetting.SourceStartSec;
            }
            if (ProduceSetting.CopyType == JalnoVioEntities.Enums.CopyType.IMG)
            {
                if (ProduceSetting.DestinationPath == null)
                {
                    errors.Append(string.Format("{0}.{1}.\n", serial++, ManagerLocator.FindResourceString("UnSpecifiedFilePathWord")));
                }
                else
                {
                    // Rejects an image path that starts with the source partition's own Sign,
                    // because the image would then be written onto the partition being read.
                    if (ProduceSetting.SourceDevice.DriveType == JalnoVioEntities.Enums.DriveType.Partition)
                    {
                        JalnoVioEntities.DeviceObjects.Partition part = ProduceSetting.SourceDevice as JalnoVioEntities.DeviceObjects.Partition;
                        if (part != null && ProduceSetting.DestinationPath != null)
                        {
                            if (ProduceSetting.DestinationPath.StartsWith(part.Sign.ToString()))
                            {
                                errors.Append(string.Format("{0}.{1}.\n", serial++, ManagerLocator.FindResourceString("CannotCopyThePartitonToSelfPath")));
                            }
                        }
                    }
                    else if (ProduceSetting.SourceDevice.DriveType == JalnoVioEntities.Enums.DriveType.Device)
                    {
                        JalnoVioEntities.DeviceObjects.Device dev = ProduceSetting.SourceDevice as JalnoVioEntities.DeviceObjects.Device;
                        // For a whole device, the path is rejected if it starts with the Sign of
                        // any of that device's partitions.
                        if (dev != null && dev.Partitions.Exists((p) => ProduceSetting.DestinationPath != null && ProduceSetting.DestinationPath.StartsWith(p.Sign.ToString())))
                        {
                            errors.Append(string.Format("{0}.{1}.\n", serial++, ManagerLocator.FindResourceString("CannotCopyTheDeviceToSelf")));
                        }
                    }

                    try
                    {
                        // The first two characters of the path, such as "D:" from "D:\a.img", name
                        // the target drive. A shorter or unusable path raises an
                        // ArgumentException, which is caught below, so the free-space check is
                        // skipped.
                        DriveInfo driveInfo = new DriveInfo(ProduceSetting.DestinationPath.Substring(0, 2));
                        // Required space is this copy's bytes plus the bytes of the sectors that
                        // queued tasks still have left.
                        if ((ulong)driveInfo.TotalFreeSpace < (ulong)((long)ProduceSetting.SecCount * (long)sectorSize + mainWindowViewModel.MainProduceTaskViewItems.Select(p => (p.Setting.SecCount - p.Producer.CurSector + p.Setting.SourceStartSec) * (ulong)p.Setting.SourceDevice.SectorSize).Sum(p => (long)p)))
                        {
                            errors.Append(string.Format("{0}.{1}.\n", serial++, ManagerLocator.FindResourceString("CopySectorNumOutOfFreeRange")));
                        }

                    }
                    catch (ArgumentException ex)
                    {
                        Logger.WriteLine(ex.Message);
                    }
                }
            }

            // This message is added without a serial number, so it follows the numbered lines as
            // it is.
            if (ProduceSetting.SecCount < ProduceSetting.BufferSize)
            {
                errors.Append(ManagerLocator.FindResourceString("SectorCountLessThanBufferSize"));
            }


            // Any collected message blocks the confirm, including ones whose values were already
            // corrected above.
            if (errors.Length != 0)
            {
                RENMEREXMessageBox.Show(errors.ToString(), ManagerLocator.FindResourceString("InputError"), MessageBoxButton.OK);
                return false;
            }

            return true;
        }

        private DelegateCommand getFilePathCommand;
        public DelegateCommand GetFilePathCommand
        {
            get
            {
                return getFilePathCommand ?? (getFilePathCommand = new DelegateCommand(() =>
                        {
                            VistaSaveFileDialog fileDialog = new VistaSaveFileDialog();
                            if (fileDialog.ShowDialog() == true)
                            {
                                ProduceSetting.DestinationPath = fileDialog.FileName;
                            }
                        }));
            }
        }

    }
}
