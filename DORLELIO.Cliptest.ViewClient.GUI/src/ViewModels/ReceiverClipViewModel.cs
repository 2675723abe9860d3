/*
 * Holds the editable receiver clip settings, a clip id prefix and a timeout, and reports
 * per-property validation through IDataErrorInfo. Each setter ignores unchanged values; otherwise
 * it raises a change notification and sets the shared SettingsViewModel.SettingsChanged flag. Save
 * copies the current values into a new ReceiverClip. Asking the indexer about ClipIdPrefix checks
 * every character as a hex digit and then writes the upper-cased prefix back through its setter.
 */
namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;

    using DORLELIO.Cliptest.Base.ClientSettings;
    using DORLELIO.Cliptest.Base.GUI.ViewModels;

    public class ReceiverClipViewModel : ViewModelBase, IDataErrorInfo
    {
        private string _ClipIdPrefix;

        private int _TimeOut;

        /// <summary>
        /// Gets or sets the clip id prefix.
        /// </summary>
        public string ClipIdPrefix
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _ClipIdPrefix;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The equality check keeps an unchanged value from raising a notification or
                // marking the settings as changed.
                if (value != _ClipIdPrefix)
                {
                    this._ClipIdPrefix = value;
                    RaisePropertyChanged(nameof(ClipIdPrefix));
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the sender wait time.
        /// </summary>
        public int TimeOut
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _TimeOut;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != _TimeOut)
                {
                    _TimeOut = value;
                    RaisePropertyChanged(nameof(TimeOut));
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        /// <summary>
        /// This class can not be validated in whole, only parts can be validated.
        /// </summary>
        public string Error
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The whole-object error is a fixed text; per-property messages come from the
                // indexer.
                return "No error";
            }
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReceiverClip Save()
        {
            var result = new ReceiverClip
            {
                ClipIdPrefix = this.ClipIdPrefix,
                TimeOut = this.TimeOut
            };
            return result;
        }

        /// <summary>Gets the <see cref="System.String"/> with the specified property name.</summary>
        /// <param name="callerName">Name of the caller.</param>
        /// <value>The <see cref="System.String"/>.</value>
        /// <returns>The <see cref="string"/>.</returns>
        public string this[string callerName]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Only the name ClipIdPrefix gets checked; any other name, including TimeOut,
                // returns an empty string.
                return this.ValidateProperty(callerName);
            }
        }

        /// <summary>Gets the validate data property.</summary>
        /// <param name="callerName">Name of the caller.</param>
        /// <returns>The <see cref="string" />.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ValidateProperty(string callerName)
        {
            string result = string.Empty;
            if (callerName == nameof(ClipIdPrefix))
            {
                // A null prefix is skipped and yields an empty result.
                if (ClipIdPrefix != null)
                {
                    var invalids = new List<string>();
                    var userClipId = ClipIdPrefix!.ToArray();
                    for (var i = 0; i < userClipId.Length; i++)
                    {
                        var x = userClipId[i];
                        // Each character becomes a single upper-cased string, so "a1" becomes the
                        // list "A", "1".
                        invalids.Add(x.ToString().ToUpperInvariant());
                    }

                    foreach (var x in invalids)
                    {
                        try
                        {
                            // Parsing one character in base 16 succeeds for 0-9 and A-F, for
                            // example "F" gives 15, while a character such as "G" throws.
                            _ = Convert.ToInt32(x, 16);
                        }
                        catch (Exception)
                        {
                            // Only the first non-hex character is reported, because the loop stops
                            // there.
                            result = string.Format("{0} is not a valid hex. value!", x);
                            break;
                        }
                    }

                    // The upper-cased prefix is written back even when a character failed, so "ab"
                    // becomes "AB" and goes through the setter, which marks the settings as
                    // changed. A second check then finds the same value and raises nothing.
                    this.ClipIdPrefix = string.Join(string.Empty, invalids.ToArray());
                }
            }

            return result;
        }
    }
}
