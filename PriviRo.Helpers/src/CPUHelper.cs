/*
 * Reads the local processor's name and core count through WMI's Win32_Processor class. ComHelper
 * hands out one lazily created CPUEntity, which in turn lazily creates and keeps a single
 * ManagementClass. Each property call enumerates fresh instances and reads only the first one. An
 * exception while reading that value is logged with the localized "Error" resource and becomes an
 * empty string or 0.
 */
using System;
using System.Management;

using RENMEREXCultures.Managers;
using EventLogger;

namespace PriviRo.Helpers
{
    public static class ComHelper
    {
        public static CPUEntity CPU
        {
            get
            {
                return CPUEntity.LocalEntity;
            }
        }
    }

    public class CPUEntity
    {
        //=========

        private static CPUEntity localEntity;

        private ManagementClass mc;

        //=========

        private CPUEntity()
        {
        }

        //=========

        internal static CPUEntity LocalEntity
        {
            get
            {
                // Created on first access; later calls return the same object.
                return localEntity ?? (localEntity = new CPUEntity());
            }
        }

        private ManagementClass Mc
        {
            get
            {
                // Built once and reused by both properties.
                return mc ?? (mc = new ManagementClass("Win32_Processor"));
            }
        }

        //=========

        public string Name
        {
            get
            {
                using (var instances = Mc.GetInstances())
                foreach (ManagementBaseObject item in instances)
                {
                    // Disposes the item even when the return below leaves the loop early.
                    using (item)
                    try
                    {
                        // Returns on the first instance, so only one processor's name is reported;
                        // with no instances the loop ends and the empty string below is returned.
                        return item.Properties["Name"].Value.ToString();
                    }
                    catch (Exception e)
                    {
                        Logger.WriteLine("CPUEntity->Name " + ManagerLocator.FindResourceString("Error") + e.Message);
                        return string.Empty;
                    }
                }
                return string.Empty;
            }
        }

        public int NumberOfCores
        {
            get
            {
                using (var instances = Mc.GetInstances())
                foreach (ManagementBaseObject item in instances)
                {
                    using (item)
                    try
                    {
                        // A null value or non-numeric text throws and lands in the catch, giving
                        // 0.
                        return int.Parse(item.Properties["NumberOfCores"].Value.ToString());
                    }
                    catch (Exception e)
                    {
                        Logger.WriteLine("CPUEntity->NumberOfCores " + ManagerLocator.FindResourceString("Error") + e.Message);
                        return 0;
                    }
                }
                return 0;
            }
        }
    }
}
