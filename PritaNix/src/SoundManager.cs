/*
 * Sets the wave-out volume to Config.SoundVolume, passing a zero device handle, unless the setting
 * is -1.
 */
using System;

namespace PritaNix {

    static class SoundManager {

        public static void ResetVolume() {
            if (Config.SoundVolume != -1) {
                Interop.PInvoke.waveOutSetVolume(IntPtr.Zero, Config.SoundVolume);
            }
        }
    }
}
