using System;

namespace JalnoVio.Interfaces
{
    /// <summary>
    /// One line of the log tab.
    /// </summary>
    public interface INotificationRecordInfo
    {
        DateTime Time { get; }
        string Text { get; }
    }

    public class NotificationRecordInfo : INotificationRecordInfo
    {
        public NotificationRecordInfo(string text)
        {
            Time = DateTime.Now;
            Text = text;
        }

        public DateTime Time { get; }
        public string Text { get; }
    }
}
