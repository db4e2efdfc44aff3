/*
 * Keeps a StorageDevice picked through the Guide by driving its asynchronous selector as a small
 * state machine, which moves at most one step per Update call. StartRequestStorageDevice marks
 * that a device is needed, NowRequestingStorageDevice marks that the selector is open, and
 * StorageDeviceSelectorResult holds its pending result. Each step that opens Guide UI waits until
 * Guide.IsVisible is false.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace CaldaTix
{
    static class MyStorageDevice
    {
        public static StorageDevice Device = null;
        
        static bool StartRequestStorageDevice = false;
        static bool NowRequestingStorageDevice = false;
        static IAsyncResult StorageDeviceSelectorResult;

        static public void Update()
        {
            // With no device, a request is raised on every call until a selection succeeds.
            if (Device == null)
            {
                StartRequestStorageDevice = true;
            }

            // If the device is removed, an error box is shown, the device is dropped, and a new
            // request is raised.
            if (Device != null && !Device.IsConnected && !Guide.IsVisible)
            {
                Guide.BeginShowMessageBox(
                    Texts.DeviceRemovedMessageBox_Title,
                    Texts.DeviceRemovedMessageBox_Text,
                    new string[] { Texts.OKMessageBox_Button }, 0, MessageBoxIcon.Error, null, null);

                Device = null;
                StartRequestStorageDevice = true;
            }

            if (StartRequestStorageDevice && !NowRequestingStorageDevice && !Guide.IsVisible)
            {
                NowRequestingStorageDevice = true;
                // The arguments ask for 204800 bytes (200 × 1024) of space and one directory, with
                // no callback and no state; the result is polled in the next step.
                StorageDeviceSelectorResult = Guide.BeginShowStorageDeviceSelector(
                    204800,
                    1,
                    null, null);
            }

            if (NowRequestingStorageDevice && StorageDeviceSelectorResult.IsCompleted)
            {
                Device = Guide.EndShowStorageDeviceSelector(StorageDeviceSelectorResult);
                NowRequestingStorageDevice = false;

                // When no device comes back, StartRequestStorageDevice stays true, so a later
                // Update reopens the selector once the error box has closed.
                if (Device == null)
                {
                    Guide.BeginShowMessageBox(
                        Texts.DeviceMessageBox_Title,
                        Texts.DeviceMessageBox_Text,
                        new string[] { Texts.OKMessageBox_Button }, 0, MessageBoxIcon.Error, null, null);
                }
                else
                {
                    StartRequestStorageDevice = false;
                }
            }
        }
    }
}
