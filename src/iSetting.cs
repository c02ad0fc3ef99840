/*
 * Contract each settings tab implements: takes a HID device, localizes its text, resets, and
 * applies pending changes.
 */
using Saitek.Devices;

namespace RATTE
{
    interface ISetting
    {
        HidDevice Device
        {
            set;
        }

        bool IsApplyNeeded
        {
            get;
        }

        void ApplyLocalizationStrings();

        void Reset();

        void Apply();
    }
}
