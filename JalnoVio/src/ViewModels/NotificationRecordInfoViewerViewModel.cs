/*
 * Backs a log tab. It holds a bindable list of notification records and the record the user has
 * selected, and takes its tab header from a localized resource string.
 */
using RENMEREXCultures.Managers;
using JalnoVio.Interfaces;
using CDFCUIContracts.Abstracts;
using Prism.Mvvm;
using System.Collections.ObjectModel;

namespace JalnoVio.ViewModels
{
    public class NotificationRecordInfoViewerViewModel : BindableBase, ITabModel
    {
        public ObservableCollection<INotificationRecordInfo> RecordItems { get; set; } = new ObservableCollection<INotificationRecordInfo>();
        INotificationRecordInfo selectedRecordInfo;
        public INotificationRecordInfo SelectedRecordInfo
        {
            get
            {
                return selectedRecordInfo;
            }
            set
            {
                // SetProperty stores the new record and raises change notification only when it
                // differs from the current one.
                SetProperty<INotificationRecordInfo>(ref selectedRecordInfo, value);
            }
        }

        public string Header => ManagerLocator.FindResourceString("Log");
    }

}
