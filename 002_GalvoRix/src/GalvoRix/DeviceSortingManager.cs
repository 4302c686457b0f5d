/*
 * Builds a fixed-size array of video capture devices with one slot per supported GarraRex device,
 * placing each device in its configured slot where possible. Devices from DirectShow are filtered
 * with GarraRexDevice.IsGarraRexDevice. Those whose DevicePath maps to a free slot go there first,
 * and the rest are queued. Queued devices then fill free slots from index 0 upward until the
 * allowed count is reached. Unfilled slots keep empty DsDevice objects, which IsDeviceAssigned
 * treats as free.
 */
using DirectShowLib;
using System.Collections.Generic;

namespace GalvoRix
{
    public class DeviceSortingManager
    {
        /// <summary>
        /// The slot logic depends on GarraRexDevice.IsValidDevice reporting this empty device as
        /// not valid.
        /// </summary>
        private static DsDevice CreateEmptyDevice()
        {
            return new DsDevice(null);
        }

        private static bool IsGarraRexDeviceExpectedSettingIdxExist(Dictionary<string, int> dict, DsDevice device)
        {
            return dict.ContainsKey(device.DevicePath);
        }

        private static int GetExpectedSettingIdx(Dictionary<string, int> dict, DsDevice device)
        {
            return dict[device.DevicePath];
        }

        private static bool IsDeviceAssigned(DsDevice[] sortedDeviceArr, int idx)
        {
            return GarraRexDevice.IsValidDevice(sortedDeviceArr[idx]);
        }

        public static DsDevice[] GetSortedDeviceArrayBySetting(Dictionary<string, int> deviceToSettingIdxDict, int maxNumOfGarraRexDeviceSupport, int maxNumOfGarraRexDeviceAllowed)
        {
            DsDevice[] devices = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);//System.Devices ex: Video capture source,  Video capture source ...

            // The length is the supported count; setting indices from the dictionary must fall
            // inside it, or indexing throws.
            DsDevice[] sortedDeviceArr = new DsDevice[maxNumOfGarraRexDeviceSupport];

            for (int i = 0; i < sortedDeviceArr.Length; i++)
            {
                sortedDeviceArr[i] = CreateEmptyDevice();
            }

            List<DsDevice> backupDevice = new List<DsDevice>();

            int allocatedCnt = 0;
            for (int j = 0;j < devices.Length; j++)
            {
                if (GarraRexDevice.IsGarraRexDevice(devices[j]))
                {
                    DsDevice device = devices[j];

                    if (IsGarraRexDeviceExpectedSettingIdxExist(deviceToSettingIdxDict, device))
                    {
                        int expectedSettingIdx = GetExpectedSettingIdx(deviceToSettingIdxDict, device);

                        if(!IsDeviceAssigned(sortedDeviceArr,expectedSettingIdx))//The setting index is empty, doing the assignment directly.
                        {
                            sortedDeviceArr[expectedSettingIdx] = device;
                            ++allocatedCnt;

                            // Stopping here leaves later devices unexamined, even as backups.
                            if (allocatedCnt == maxNumOfGarraRexDeviceAllowed)
                            {
                                break;
                            }
                        }
                        else//Remember this device in case
                        {
                            // A second device that claims an occupied slot, or one with no
                            // configured slot, waits for the fill pass in enumeration order.
                            backupDevice.Add(device);
                        }
                    }
                    else
                    {
                        backupDevice.Add(device);
                    }
                }
            }

            // Example: 4 supported, 2 allowed, dictionary {A: 1}, devices A, B, C. A takes slot 1
            // and B and C are queued; B fills slot 0, and the count of 2 ends the loop, so C stays
            // out and slots 2 and 3 stay empty.
            if (allocatedCnt < maxNumOfGarraRexDeviceAllowed)//After going all GarraRex device, we still have some empty slots
            {
                for (int i = 0; i < backupDevice.Count && allocatedCnt < maxNumOfGarraRexDeviceAllowed; ++i)
                {
                    for (int j = 0; j < sortedDeviceArr.Length; ++j)
                    {
                        if (!IsDeviceAssigned(sortedDeviceArr, j))
                        {
                            sortedDeviceArr[j] = backupDevice[i];
                            ++allocatedCnt;
                            break;
                        }
                    }
                }
            }

            return sortedDeviceArr;
        }
    }
}
