using System.Text;

namespace DORLELIO.Licensing.Core.EnkyAL;

/// <summary>
/// Shared access to enkey AL drivers
/// </summary>
public static class EnkyALAccess {

    /// <summary>
    /// Size of data page
    /// </summary>
    private const int _pageSize = 256;

    #region Variables

    /// <summary>
    /// Set of handles of detected keys
    /// </summary>
    public static int[] KeyHandles = new int[8];

    /// <summary>
    /// Set of secret handles of detected keys
    /// </summary>
    public static int[] KeyNumbers = new int[8];
    /// <summary>
    /// All four open PINs parse to zero. They are passed unchanged on every EnkyALOpen call.
    /// </summary>
    private static int uPin1 = Convert.ToInt32("00000000", 16);
    private static int uPin2 = Convert.ToInt32("00000000", 16);
    private static int uPin3 = Convert.ToInt32("00000000", 16);
    private static int uPin4 = Convert.ToInt32("00000000", 16);
    /// <summary>
    /// Bytes are cast to char before this lookup, so only the byte values 0x00 and 0xFF match. Both
    /// mark the end of text read back from the key.
    /// </summary>
    private static List<char> _escapeChars = [(char)0x00, (char)0xFF]; // match {0x00, 0xFF}

    /// <summary>
    /// This checks the bitness of the process, not the OS. A 32-bit process on a 64-bit OS uses the
    /// X86 driver.
    /// </summary>
    private static bool _is64Bit => Environment.Is64BitProcess;
    #endregion

    #region C# binding functions

    /// <summary>
    /// Find out all keys
    /// </summary>
    /// <returns>Error code</returns>
    public static ErrorCode EnkyALFind() {
        // Results are written into the static KeyHandles and KeyNumbers arrays, which hold 8
        // entries. Each search overwrites what the previous one stored, for every caller.
        return _is64Bit
            ? (ErrorCode)EnkyALApi_X64.EnkyALFindAll(KeyHandles, KeyNumbers)
            : (ErrorCode)EnkyALApi_X86.EnkyALFindAll(KeyHandles, KeyNumbers);
    }

    /// <summary>
    /// Acquire administrator privilege
    /// </summary>
    /// <param name="keyHandle">Key handle</param>
    /// <param name="superPin">Administrator password</param>
    /// <returns>Error code</returns>
    public static ErrorCode EnkyALCheckSuperPin(int keyHandle, string superPin) {
        // The PIN string goes to the driver as passed. Any string marshalling happens in the
        // binding.
        return _is64Bit
            ? (ErrorCode)EnkyALApi_X64.EnkyALCheckSuperPin(keyHandle, superPin)
            : (ErrorCode)EnkyALApi_X86.EnkyALCheckSuperPin(keyHandle, superPin);
    }

    /// <summary>
    /// Setup administrator password
    /// </summary>
    /// <param name="keyHandle">Key handle</param>
    /// <param name="superPin">Administrator password</param>
    /// <returns>Error code</returns>
    public static ErrorCode EnkyALSetSuperPin(int keyHandle, string superPin) {
        // The new password is passed to the driver unchanged.
        return _is64Bit
            ? (ErrorCode)EnkyALApi_X64.EnkyALSetSuperPin(keyHandle, superPin)
            : (ErrorCode)EnkyALApi_X86.EnkyALSetSuperPin(keyHandle, superPin);
    }

    /// <summary>
    /// Cancel administrator privilege
    /// </summary>
    /// <param name="keyHandle">Key handle</param>
    /// <returns>Error code</returns>
    public static ErrorCode EnkyALAdminLogoff(int keyHandle) {
        // This ends the admin rights gained through EnkyALCheckSuperPin.
        return _is64Bit
            ? (ErrorCode)EnkyALApi_X64.EnkyALAdminLogoff(keyHandle)
            : (ErrorCode)EnkyALApi_X86.EnkyALAdminLogoff(keyHandle);
    }

    /// <summary>
    /// This reports the driver's last error, which is useful when a call above returns a generic
    /// failure code.
    /// </summary>
    public static ErrorCode EnkyALGetLastError() => _is64Bit
        ? (ErrorCode)EnkyALApi_X64.EnkyALGetLastError()
        : (ErrorCode)EnkyALApi_X86.EnkyALGetLastError();

    #endregion

    #region Encapsulated functions

    /// <summary>
    /// Find out good keys
    /// </summary>
    /// <param name="appID">Application ID</param>
    /// <returns>Error code</returns>
    public static ErrorCode EnkyALFind(string appID) {
        // This fills the same shared arrays as the parameterless search, limited to keys matching
        // appID.
        return _is64Bit
            ? (ErrorCode)EnkyALApi_X64.EnkyALFind(appID, KeyHandles, KeyNumbers)
            : (ErrorCode)EnkyALApi_X86.EnkyALFind(appID, KeyHandles, KeyNumbers);
    }

    /// <summary>
    /// Open a key
    /// </summary>
    /// <param name="keyHandle">Key handle</param>
    /// <returns>Error code</returns>
    private static ErrorCode EnkyALOpen(int keyHandle) {
        // The native open runs on a pool thread so a hung driver cannot block the caller for more
        // than the wait below.
        var task = Task.Factory
            .StartNew<int>(() => {
                return _is64Bit
                    ? EnkyALApi_X64.EnkyALOpen(keyHandle, uPin1, uPin2, uPin3, uPin4)
                    : EnkyALApi_X86.EnkyALOpen(keyHandle, uPin1, uPin2, uPin3, uPin4);
            });

        // How long to wait for the key to open
        task.Wait(TimeSpan.FromSeconds(1));

        // After a timeout the native call keeps running in the background and its result is
        // dropped. The key may still end up open with no matching close.
        if (task.IsCompleted) {
            return (ErrorCode)task.Result;
        }
        else {
            // This code comes from this wrapper, not from the driver.
            return ErrorCode.E_OperationTimeout;
        }
    }

    /// <summary>
    /// Close a key
    /// </summary>
    /// <param name="keyHandle">Key handle</param>
    /// <returns>Error code</returns>
    private static ErrorCode EnkyALClose(int keyHandle) {
        // The close is private and called only from EnkyALLed, to pair with EnkyALOpen.
        return _is64Bit
            ? (ErrorCode)EnkyALApi_X64.EnkyALClose(keyHandle)
            : (ErrorCode)EnkyALApi_X86.EnkyALClose(keyHandle);
    }

    /// <summary>
    /// Detect whether a key is in existence
    /// </summary>
    /// <param name="keyHandle">Key handle</param>
    /// <returns>Error code</returns>
    public static ErrorCode EnkyALCheckExist(int keyHandle) {
        // This checks for presence only and does not open the key.
        return _is64Bit
            ? (ErrorCode)EnkyALApi_X64.EnkyALCheckExist(keyHandle)
            : (ErrorCode)EnkyALApi_X86.EnkyALCheckExist(keyHandle);
    }

    /// <summary>
    /// Get key unique identification code
    /// </summary>
    /// <param name="keyHandle">Key handle</param>
    /// <param name="uid">[out]unique identification code</param>
    /// <returns>Error code</returns>
    public static ErrorCode EnkyALGetUid(int keyHandle, out string uid) {
        // The driver fills at most this 32-byte buffer.
        Byte[] uidBuffer = new byte[32];
        var status = _is64Bit
            ? EnkyALApi_X64.EnkyALGetUid(keyHandle, uidBuffer)
            : EnkyALApi_X86.EnkyALGetUid(keyHandle, uidBuffer);

        // All 32 bytes are decoded with no truncation, so a shorter UID keeps trailing '\0' chars.
        // Compare it only after trimming them.
        uid = new string(System.Text.Encoding.ASCII.GetChars(uidBuffer));

        return (ErrorCode)status;
    }

    /// <summary>
    /// Read from a key
    /// </summary>
    /// <param name="keyHandle">Key handle</param>
    /// <param name="startAddr">Start address of the read data</param>
    /// <param name="length">Data length</param>
    /// <param name="pBuffer">Payload</param>
    /// <returns>Error code</returns>
    public static ErrorCode EnkyALReadStorage(int keyHandle, int startAddr, int length, byte[] pBuffer) {
        // startAddr and length are passed unchecked. pBuffer must hold at least length bytes.
        return _is64Bit
            ? (ErrorCode)EnkyALApi_X64.EnkyALReadStorage(keyHandle, startAddr, length, pBuffer)
            : (ErrorCode)EnkyALApi_X86.EnkyALReadStorage(keyHandle, startAddr, length, pBuffer);
    }

    /// <summary>
    /// Write to a key
    /// </summary>
    /// <param name="keyHandle">Key handle</param>
    /// <param name="startAddr">Start address of the written data</param>
    /// <param name="length">Data length</param>
    /// <param name="pBuffer">Payload</param>
    /// <returns>Error code</returns>
    public static ErrorCode EnkyALWriteStorage(int keyHandle, int startAddr, int length, byte[] pBuffer) {
        // The same bounds rule applies as for reading: pBuffer must hold at least length bytes.
        return _is64Bit
            ? (ErrorCode)EnkyALApi_X64.EnkyALWriteStorage(keyHandle, startAddr, length, pBuffer)
            : (ErrorCode)EnkyALApi_X86.EnkyALWriteStorage(keyHandle, startAddr, length, pBuffer);
    }

    /// <summary>
    /// Verify the page password
    /// </summary>
    /// <param name="keyHandle">Key handle</param>
    /// <param name="pageNo">Page No</param>
    /// <param name="password">Passwprd</param>
    /// <param name="length">Password length</param>
    /// <returns>Error code</returns>
    public static ErrorCode EnkyALPageLogin(int keyHandle, int pageNo, byte[] password, int length) {
        // length tells the driver how many bytes of password to use. It should not be more than
        // password.Length.
        return _is64Bit
            ? (ErrorCode)EnkyALApi_X64.EnkyALPageLogin(keyHandle, pageNo, password, length)
            : (ErrorCode)EnkyALApi_X86.EnkyALPageLogin(keyHandle, pageNo, password, length);
    }

    /// <summary>
    /// Logout from a page
    /// </summary>
    /// <param name="keyHandle">Key handle</param>
    /// <param name="pageNo">Page No</param>
    /// <returns>Error code</returns>
    public static ErrorCode EnkyALPageLogout(int keyHandle, int pageNo) {
        return _is64Bit
            ? (ErrorCode)EnkyALApi_X64.EnkyALPageLogout(keyHandle, pageNo)
            : (ErrorCode)EnkyALApi_X86.EnkyALPageLogout(keyHandle, pageNo);
    }

    /// <summary>
    /// Read a page
    /// </summary>
    /// <param name="keyHandle">Key handle</param>
    /// <param name="pageNo">Page No</param>
    /// <param name="startAddr">Start address</param>
    /// <param name="length">Data length</param>
    /// <param name="pBuffer">Data</param>
    /// <returns>Error code</returns>
    public static ErrorCode EnkyALReadPage(int keyHandle, int pageNo, int startAddr, ref int length, byte[] pBuffer) {
        // The driver may update length through ref.
        return _is64Bit
               ? (ErrorCode)EnkyALApi_X64.EnkyALReadPage(keyHandle, pageNo, startAddr, ref length, pBuffer)
               : (ErrorCode)EnkyALApi_X86.EnkyALReadPage(keyHandle, pageNo, startAddr, ref length, pBuffer);
    }


    /// <summary>
    /// Read a page
    /// </summary>
    /// <param name="keyHandle">Key handle</param>
    /// <param name="pageNo">Page No</param>
    /// <param name="data">Data</param>
    /// <returns>Error code</returns>
    public static ErrorCode EnkyALReadPage(int keyHandle, int pageNo, out string data) {
        // length goes in as the buffer size and is passed by ref, so the driver may change it. The
        // string below ignores that value.
        int length = _pageSize; // Data length is 256 bytes one time
        Byte[] pBuffer = new byte[length]; ;

        // The read always starts at address 0 and covers one whole page.
        var result = EnkyALReadPage(keyHandle, pageNo, 0, ref length, pBuffer);

        // Decoding stops at the first 0x00 or 0xFF byte, so text never holds either value. The
        // length the driver returns through ref is not used here. If the read fails, the buffer
        // stays all zero and data comes back empty, so callers must check the returned code rather
        // than the string.
        data = new string(System.Text.Encoding.ASCII.GetChars(pBuffer
                .TakeWhile((b) => { return !_escapeChars.Contains((char)b); }) // Contains escape character 0xFF, need to truncate
                .ToArray<byte>())
            );

        return result;
    }

    /// <summary>
    /// Write a page
    /// </summary>
    /// <param name="keyHandle">Key handle</param>
    /// <param name="pageNo">Page No</param>
    /// <param name="startAddr">Start address</param>
    /// <param name="length">Data length</param>
    /// <param name="pBuffer">Payload</param>
    /// <returns>Error code</returns>
    public static ErrorCode EnkyALWritePage(int keyHandle, int pageNo, int startAddr, int length, byte[] pBuffer) {
        // The driver gets exactly the given length.
        return _is64Bit
            ? (ErrorCode)EnkyALApi_X64.EnkyALWritePage(keyHandle, pageNo, startAddr, length, pBuffer)
            : (ErrorCode)EnkyALApi_X86.EnkyALWritePage(keyHandle, pageNo, startAddr, length, pBuffer);
    }

    /// <summary>
    /// Every char goes through Convert.ToByte, which throws OverflowException for any char above
    /// 0xFF, so only Latin-1 text can be written. Array.Resize then sets the buffer to exactly 256
    /// bytes: longer text is cut off and shorter text is padded with 0x00. A 10-char string is
    /// written as 10 data bytes followed by 246 zeros, which the string reader treats as the end of
    /// the text.
    /// </summary>
    public static ErrorCode EnkyALWritePage(int keyHandle, int pageNo, string data) {
        Byte[] newBuffer = data.ToCharArray().Select(Convert.ToByte).ToArray();

        // Data overflow process
        Array.Resize(ref newBuffer, _pageSize);

        // Parameter operate_ Addr forcibly sets zero
        return EnkyALWritePage(keyHandle, pageNo, 0, newBuffer.Length, newBuffer);
    }

    /// <summary>
    /// Read from the memory
    /// </summary>
    /// <param name="keyHandle">Key handle</param>
    /// <param name="start">Start address</param>
    /// <param name="length">Data length</param>
    /// <param name="pBuffer">Data</param>
    /// <returns>Error code</returns>
    public static ErrorCode EnkyALReadMem(int keyHandle, int start, int length, byte[] pBuffer) {
        // The start and length bounds are left to the driver.
        return _is64Bit
            ? (ErrorCode)EnkyALApi_X64.EnkyALReadMem(keyHandle, start, length, pBuffer)
            : (ErrorCode)EnkyALApi_X86.EnkyALReadMem(keyHandle, start, length, pBuffer);
    }

    /// <summary>
    /// Write the memory
    /// </summary>
    /// <param name="keyHandle">Key handle</param>
    /// <param name="start">Start address</param>
    /// <param name="length">Data length</param>
    /// <param name="pBuffer">Data</param>
    /// <returns>Error code</returns>
    public static ErrorCode EnkyALWriteMem(int keyHandle, int start, int length, byte[] pBuffer) {
        // The start and length bounds are left to the driver.
        return _is64Bit
            ? (ErrorCode)EnkyALApi_X64.EnkyALWriteMem(keyHandle, start, length, pBuffer)
            : (ErrorCode)EnkyALApi_X86.EnkyALWriteMem(keyHandle, start, length, pBuffer);
    }

    /// <summary>
    /// 3DES encryption from the memory
    /// </summary>
    /// <param name="keyHandle">Key handle</param>
    /// <param name="buffSize">Buffsize</param>
    /// <param name="pBuffer">Payload</param>
    /// <returns>Error code</returns>
    public static ErrorCode EnkyALTriDesEncrypt(int keyHandle, int buffSize, byte[] pBuffer) {
        // The data in pBuffer is transformed in place on the key. buffSize is passed as given.
        return _is64Bit
            ? (ErrorCode)EnkyALApi_X64.EnkyALTriDesEncrypt(keyHandle, buffSize, pBuffer)
            : (ErrorCode)EnkyALApi_X86.EnkyALTriDesEncrypt(keyHandle, buffSize, pBuffer);
    }

    /// <summary>
    /// 3DES decryption from the memory
    /// </summary>
    /// <param name="keyHandle">Key handle</param>
    /// <param name="buffSize">Buffsize</param>
    /// <param name="pBuffer">Payload</param>
    /// <returns>Error code</returns>
    public static ErrorCode EnkyALTriDesDecrypt(int keyHandle, int buffSize, byte[] pBuffer) {
        // The data in pBuffer is transformed in place, the same as for encryption.
        return _is64Bit
            ? (ErrorCode)EnkyALApi_X64.EnkyALTriDesDecrypt(keyHandle, buffSize, pBuffer)
            : (ErrorCode)EnkyALApi_X86.EnkyALTriDesDecrypt(keyHandle, buffSize, pBuffer);
    }

    /// <summary>
    /// Light control the indicator light
    /// </summary>
    /// <param name="keyHandle">Key handle</param>
    /// <param name="state">Indicator light state</param>
    /// <returns>Error code</returns>
    private static ErrorCode EnkyALLed(int keyHandle, LedState state) {
        // Open the key firstly
        var result = EnkyALOpen(keyHandle);

        // The key stays closed on failure, so there is nothing to release before returning.
        if (result != ErrorCode.E_Succeed) {
            return result;
        }

        // The LED call runs only between a successful open and the close below.
        result = (ErrorCode)(_is64Bit
            ? EnkyALApi_X64.EnkyALLed(keyHandle, (int)state)
            : EnkyALApi_X86.EnkyALLed(keyHandle, (int)state));

        // The close result is ignored, so the caller sees the LED result rather than the close
        // result.
        EnkyALClose(keyHandle);

        return result;
    }

    /// <summary>
    /// Get the application ID inside the key
    /// </summary>
    /// <param name="keyHandle">Key handle</param>
    /// <param name="applicationId">Application ID</param>
    /// <returns>Error code</returns>
    public static ErrorCode EnkyALGetApplicationId(int keyHandle, out string applicationId) {
        // This size matches the 64-char buffer that EnkyALSetApplicationId writes.
        Byte[] appBuff = new byte[64];
        var result = _is64Bit
                  ? EnkyALApi_X64.EnkyALGetAppID(keyHandle, appBuff)
                  : EnkyALApi_X86.EnkyALGetAppID(keyHandle, appBuff);

        // The ID ends at the first 0x00 or 0xFF, so the zero padding from the setter is dropped on
        // read.
        applicationId = new string(System.Text.Encoding.ASCII.GetChars(appBuff
                    .TakeWhile((b) => { return !_escapeChars.Contains((char)b); }) // Contains escape character 0xFF, need to truncate
                    .ToArray<byte>())
                );

        return (ErrorCode)result;
    }

    /// <summary>
    /// Write the application ID to inside the key
    /// </summary>
    /// <param name="keyHandle">Key handle</param>
    /// <param name="applicationId">Application ID</param>
    /// <returns>Error code</returns>
    public static ErrorCode EnkyALSetApplicationId(int keyHandle, string applicationId) {
        // Array.Resize truncates IDs longer than 64 chars and pads shorter ones with '\0'. This
        // gives a fixed 64-char buffer that the driver receives.
        char[] appBuff = applicationId.ToCharArray();

        Array.Resize(ref appBuff, 64);

        return _is64Bit
            ? (ErrorCode)EnkyALApi_X64.EnkyALSetAppID(keyHandle, appBuff)
            : (ErrorCode)EnkyALApi_X86.EnkyALSetAppID(keyHandle, appBuff);
    }

    #endregion
}
