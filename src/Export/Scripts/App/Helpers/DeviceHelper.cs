
/*
 * Read-only properties that describe the running platform and hardware, mostly passed straight
 * through from UnityEngine.SystemInfo.
 */
namespace Quavibex.Helpers
{
    public static class DeviceHelper
    {
        public static string DeviceType
        {
            get
            {
                // Only the Android, iPhone and WebGL players get their own names. Every other
                // platform, the editor included, reports "unity".
                switch (UnityEngine.Application.platform)
                {
                    case UnityEngine.RuntimePlatform.Android:
                        return "android";
                    case UnityEngine.RuntimePlatform.IPhonePlayer:
                        return "ios";
                    case UnityEngine.RuntimePlatform.WebGLPlayer:
                        return "webgl";
                }
                return "unity";
            }
        }

        public static string DeviceModel
        {
            get
            {
                return UnityEngine.SystemInfo.deviceModel;
            }
        }

        public static string OperatingSystem
        {
            get
            {
                return UnityEngine.SystemInfo.operatingSystem;
            }
        }

        public static string ProcessorType
        {
            get
            {
                return UnityEngine.SystemInfo.processorType;
            }
        }

        public static int ProcessorCount
        {
            get
            {
                return UnityEngine.SystemInfo.processorCount;
            }
        }

        public static string GraphicsDevice
        {
            get
            {
                return UnityEngine.SystemInfo.graphicsDeviceName;
            }
        }

        public static int GraphicsMemory
        {
            get
            {
                // SystemInfo reports this size in megabytes.
                return UnityEngine.SystemInfo.graphicsMemorySize;
            }
        }

        public static int SystemMemory
        {
            get
            {
                // Also in megabytes, as reported by SystemInfo.
                return UnityEngine.SystemInfo.systemMemorySize;
            }
        }
    }
}
