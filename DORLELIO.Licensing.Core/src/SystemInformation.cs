/*
 * Reads four machine identifiers through WMI queries made with ManagementObjectSearcher. Each
 * query runs on a separate task, and the caller waits at most 30 seconds for it. All four methods
 * share one back-off timestamp, _rescue. When any query overruns its wait, every method skips WMI
 * for the next 120 seconds and returns a fallback value instead. Exceptions inside a query are
 * logged and replaced by the same fallback.
 */
using System;
using System.Management;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
using DORLELIO.Licensing.Core.Helper;

namespace DORLELIO.Licensing.Core
{
    /// <summary>
    /// SystemInformationクラスは、システム情報を取得するための静的メソッドを提供します。
    /// </summary>
    public static class SystemInformation
    {
        /// <summary>
        /// タスクの最大タイムアウト時間（30秒）
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30.0);

        /// <summary>
        /// リトライ処理の待機時間（120秒）
        /// </summary>
        private static readonly TimeSpan TimeoutRetry = TimeSpan.FromSeconds(120.0);

        /// <summary>
        /// WMIの空の結果を表す定数
        /// </summary>
        private const string EmptyResult = "empty";

        /// <summary>
        /// 最後にタイムアウトした時刻（この時刻から待機時間が経過するまで取得を行わない）
        /// </summary>
        private static DateTime _rescue;

        /// <summary>
        /// ホスト名を非同期で取得します。
        /// </summary>
        /// <returns>ホスト名</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetHostname()
        {
            // _rescue starts at DateTime.MinValue, so the first call always queries. After a
            // timeout at time T, any call before T+120s takes this branch. For example, with a
            // timeout at 10s, a call at 100s sees 130 > 100 and skips WMI.
            if (_rescue.Add(TimeoutRetry) > DateTime.UtcNow)
            {
                Logging.LogInfo(strings.ClickNumber(3264));
                // During back-off the host name falls back to Environment.MachineName without
                // touching WMI.
                return Environment.MachineName;
            }

            // The query runs on a pool task so that a hanging WMI call can be abandoned by the
            // timed wait below instead of blocking the caller.
            Task<string> task = Task<string>.Factory.StartNew(() =>
            {
                try
                {
                    using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(strings.ClickNumber(5952)))
                    {
                        using (ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get())
                        {
                            // Returns the first object whose property is non-null and has
                            // non-empty text. Any later objects are ignored.
                            foreach (ManagementBaseObject managementBaseObject in managementObjectCollection)
                            {
                                object obj = managementBaseObject[strings.ClickNumber(4544)];
                                if (obj == null)
                                {
                                    continue;
                                }
                                if (string.IsNullOrEmpty(obj.ToString()))
                                {
                                    continue;
                                }
                                return obj.ToString();
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logging.LogError(strings.ClickNumber(6024), e);
                }
                // This is reached when no object qualified or an exception was logged. Unlike the
                // timeout paths, it returns the fixed fallback string, not
                // Environment.MachineName.
                return strings.ClickNumber(3508);
            });

            // Wait returns false once 30 seconds pass. The task is not cancelled and keeps
            // running, and its eventual result is discarded.
            if (task.Wait(Timeout))
            {
                return task.Result;
            }
            // Stamping the timeout time puts all four methods into the 120-second back-off,
            // because they share this field.
            _rescue = DateTime.UtcNow;
            Logging.LogInfo(strings.ClickNumber(3348));
            return Environment.MachineName;
        }

        /// <summary>
        /// BIOSのシリアルナンバーを取得します。
        /// </summary>
        /// <returns>BIOSのシリアルナンバー</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetBIOSSerialNumber()
        {
            // This is the same back-off check as in GetHostname, but it returns the fixed fallback
            // string rather than a machine name.
            if (_rescue.Add(TimeoutRetry) > DateTime.UtcNow)
            {
                Logging.LogInfo(strings.ClickNumber(3408));
                return strings.ClickNumber(3508);
            }

            Task<string> task = Task<string>.Factory.StartNew(() =>
            {
                try
                {
                    using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(strings.ClickNumber(6066)))
                    {
                        using (ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get())
                        {
                            foreach (ManagementBaseObject managementBaseObject in managementObjectCollection)
                            {
                                object obj = managementBaseObject[strings.ClickNumber(6118)];
                                if (obj == null)
                                {
                                    continue;
                                }
                                if (string.IsNullOrEmpty(obj.ToString()))
                                {
                                    continue;
                                }
                                // The first object with a non-null, non-empty value wins. An empty
                                // collection falls through to the fallback below.
                                return obj.ToString();
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logging.LogError(strings.ClickNumber(6146), e);
                }
                return strings.ClickNumber(3508);
            });

            if (task.Wait(Timeout))
            {
                return task.Result;
            }
            // A timeout here also suspends the other three methods for 120 seconds.
            _rescue = DateTime.UtcNow;
            Logging.LogInfo(strings.ClickNumber(3522));
            return strings.ClickNumber(3508);
        }

        /// <summary>
        /// BIOSの特性を取得します。
        /// </summary>
        /// <returns>BIOSの特性</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetBIOSCharacteristics()
        {
            if (_rescue.Add(TimeoutRetry) > DateTime.UtcNow)
            {
                Logging.LogInfo(strings.ClickNumber(3598));
                return strings.ClickNumber(3704);
            }

            Task<string> task = Task<string>.Factory.StartNew(() =>
            {
                try
                {
                    // This uses the same query text as GetBIOSSerialNumber but reads a different
                    // property from each object.
                    using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(strings.ClickNumber(6066)))
                    {
                        using (ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get())
                        {
                            foreach (ManagementBaseObject managementBaseObject in managementObjectCollection)
                            {
                                object obj = managementBaseObject[strings.ClickNumber(6204)];
                                if (obj == null)
                                {
                                    continue;
                                }
                                // The property is expected to be a ushort array. For any other
                                // type, as yields null, and the Length access below throws into
                                // the catch.
                                ushort[] array = obj as ushort[];
                                // The byte array is one element shorter, so the source's last
                                // element is not copied. For example, {4, 7, 11} becomes {4, 7}
                                // before hex conversion.
                                byte[] array2 = new byte[array.Length - 1];
                                for (int i = 0; i < array2.Length; i++)
                                {
                                    // Convert.ToByte throws OverflowException for values above
                                    // 255, which lands in the catch and yields the fallback.
                                    array2[i] = Convert.ToByte(array[i]);
                                }
                                return array2.ToHexString();
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // The log message is prefixed with the method name.
                    Logging.LogError(nameof(SystemInformation.GetBIOSCharacteristics) + strings.ClickNumber(6246), e);
                }
                // This method's fallback (3704) differs from the 3508 string returned by the other
                // three methods.
                return strings.ClickNumber(3704);
            });

            if (task.Wait(Timeout))
            {
                return task.Result;
            }
            // This timeout starts the shared back-off as well.
            _rescue = DateTime.UtcNow;
            Logging.LogInfo(strings.ClickNumber(3716));
            return strings.ClickNumber(3704);
        }

        /// <summary>
        /// ハードディスクのシリアルナンバーを取得します。
        /// </summary>
        /// <returns>ハードディスクのシリアルナンバー</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetHDDSerialNumber()
        {
            // This is the shared back-off check. It returns the fallback string used for serial
            // numbers.
            if (_rescue.Add(TimeoutRetry) > DateTime.UtcNow)
            {
                Logging.LogInfo(strings.ClickNumber(3798));
                return strings.ClickNumber(3508);
            }

            Task<string> task = Task<string>.Factory.StartNew(() =>
            {
                try
                {
                    using (ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(strings.ClickNumber(6266)))
                    {
                        using (ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get())
                        {
                            // Null and empty values are skipped, so a disk object with a blank
                            // property yields to the next one.
                            foreach (ManagementBaseObject managementBaseObject in managementObjectCollection)
                            {
                                object obj = managementBaseObject[strings.ClickNumber(6332)];
                                if (obj == null)
                                {
                                    continue;
                                }
                                if (string.IsNullOrEmpty(obj.ToString()))
                                {
                                    continue;
                                }
                                return obj.ToString();
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logging.LogError(strings.ClickNumber(6372), e);
                }
                // The fallback is returned when no object qualified or the query threw.
                return strings.ClickNumber(3508);
            });

            // This is the same 30-second bounded wait. A late result is lost even if the task
            // later succeeds.
            if (task.Wait(Timeout))
            {
                return task.Result;
            }
            // Stamping the timeout time makes every method skip WMI until 120 seconds have passed.
            _rescue = DateTime.UtcNow;
            Logging.LogInfo(strings.ClickNumber(3896));
            return strings.ClickNumber(3508);
        }
    }
}
