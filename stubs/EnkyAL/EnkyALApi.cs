// Stand-in for the Enky AL USB dongle's native driver (EnkyALApi_X64/_X86 bindings, not available here):
// no dongle is ever found; every call answers with a driver error code at once and never blocks.
using System;

namespace DORLELIO.Licensing.Core.EnkyAL
{
    public class EnkyALApi_X64
    {
        private const int FindKeyNotFound = 3, HandleNotFound = 4;

        private static int _lastError = FindKeyNotFound;

        private static int Fail(int code) => _lastError = code;

        public static int EnkyALFindAll(int[] keyHandles, int[] keyNumbers)
        {
            Array.Clear(keyHandles, 0, keyHandles.Length);
            Array.Clear(keyNumbers, 0, keyNumbers.Length);
            return Fail(FindKeyNotFound);
        }

        public static int EnkyALFind(string appID, int[] keyHandles, int[] keyNumbers) => EnkyALFindAll(keyHandles, keyNumbers);
        public static int EnkyALGetLastError() => _lastError;
        public static int EnkyALCheckSuperPin(int keyHandle, string superPin) => Fail(HandleNotFound);
        public static int EnkyALSetSuperPin(int keyHandle, string superPin) => Fail(HandleNotFound);
        public static int EnkyALAdminLogoff(int keyHandle) => Fail(HandleNotFound);
        public static int EnkyALOpen(int keyHandle, int pin1, int pin2, int pin3, int pin4) => Fail(HandleNotFound);
        public static int EnkyALClose(int keyHandle) => Fail(HandleNotFound);
        public static int EnkyALCheckExist(int keyHandle) => Fail(HandleNotFound);
        public static int EnkyALGetUid(int keyHandle, byte[] uid) => Fail(HandleNotFound);
        public static int EnkyALReadStorage(int keyHandle, int startAddr, int length, byte[] buffer) => Fail(HandleNotFound);
        public static int EnkyALWriteStorage(int keyHandle, int startAddr, int length, byte[] buffer) => Fail(HandleNotFound);
        public static int EnkyALPageLogin(int keyHandle, int pageNo, byte[] password, int length) => Fail(HandleNotFound);
        public static int EnkyALPageLogout(int keyHandle, int pageNo) => Fail(HandleNotFound);
        public static int EnkyALReadPage(int keyHandle, int pageNo, int startAddr, ref int length, byte[] buffer) => Fail(HandleNotFound);
        public static int EnkyALWritePage(int keyHandle, int pageNo, int startAddr, int length, byte[] buffer) => Fail(HandleNotFound);
        public static int EnkyALReadMem(int keyHandle, int start, int length, byte[] buffer) => Fail(HandleNotFound);
        public static int EnkyALWriteMem(int keyHandle, int start, int length, byte[] buffer) => Fail(HandleNotFound);
        public static int EnkyALTriDesEncrypt(int keyHandle, int buffSize, byte[] buffer) => Fail(HandleNotFound);
        public static int EnkyALTriDesDecrypt(int keyHandle, int buffSize, byte[] buffer) => Fail(HandleNotFound);
        public static int EnkyALLed(int keyHandle, int state) => Fail(HandleNotFound);
        public static int EnkyALGetAppID(int keyHandle, byte[] appId) => Fail(HandleNotFound);
        public static int EnkyALSetAppID(int keyHandle, char[] appId) => Fail(HandleNotFound);
    }

    /// <summary>The 32-bit binding answers the same.</summary>
    public class EnkyALApi_X86 : EnkyALApi_X64
    {
    }
}
