/*
 * Holds the CSV separator and comment-token choices of a settings page, filling itself from a
 * SeparatorsConfig with Update and building a new one with Save. Each separator flag setter
 * re-runs checkSeparatorsAreValid, which yields false when no flag is on and otherwise asks for
 * CSVSeparator to be re-checked and returns the current IsValid. IsValid is also written by the
 * IDataErrorInfo indexer: each query resets it to true, then clears it when CSVSeparator or
 * CommentToken breaks a rule. Every setter that changes a value sets the static
 * SettingsViewModel.SettingsChanged flag. GetSeparators returns the chosen separator strings.
 */
using DORLELIO.Cliptest.Base.DataTypes.Configs.MasterData;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    /// <summary>
    /// The view model for the <see cref="SeparatorsConfig"/>.
    /// </summary>
    public class SeparatorsSettingsViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Constants
        /// <summary>
        /// The four built-in separators; GetSeparators returns the enabled ones, and
        /// errorValidation rejects each of them as a custom separator or comment token.
        /// </summary>
        private const String xTabStop = "\t";
        private const String xWhitespace = " ";
        private const String xComma = ",";
        private const String xSemicolon = ";";
        #endregion Constants
        #region Members
        /// <summary>
        /// Written both by the flag setters through checkSeparatorsAreValid and by errorValidation,
        /// so it holds the outcome of whichever of them ran last.
        /// </summary>
        private bool ivIsValid;
        private bool ivUseTabStopSeparator;
        private bool ivUseSemicolonSeparator;
        private bool ivUseCommaSeparator;
        private bool ivUseWhitespaceSeparator;
        private bool ivUseOtherSeparator;
        private string ivCSVSeparator;
        private string ivCommentToken;
        #endregion Members

        #region Properties

        /// <summary>
        /// Gets or sets the validity of the view-model 
        /// and its underlying data.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return this.ivIsValid;
            }

            set
            {
                // Notifies only on a real change, so repeated validation with the same outcome
                // raises nothing.
                if (value != this.ivIsValid)
                {
                    this.ivIsValid = value;
                    this.RaisePropertyChanged("IsValid");
                }
            }
        }

        public bool UseTabStopSeparator
        {
            get
            {
                return this.ivUseTabStopSeparator;
            }
            set
            {
                if (value != this.ivUseTabStopSeparator)
                {
                    this.ivUseTabStopSeparator = value;
                    this.RaisePropertyChanged("UseTabStopSeparator");
                    // With all five flags off this makes IsValid false; otherwise it keeps IsValid
                    // as left by the CSVSeparator re-check. SettingsChanged is a static flag on
                    // SettingsViewModel, set on every real change here and in the other setters.
                    this.IsValid = this.checkSeparatorsAreValid();
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        public bool UseSemicolonSeparator
        {
            get
            {
                return this.ivUseSemicolonSeparator;
            }
            set
            {
                if (value != this.ivUseSemicolonSeparator)
                {
                    this.ivUseSemicolonSeparator = value;
                    this.RaisePropertyChanged("UseSemicolonSeparator");
                    this.IsValid = this.checkSeparatorsAreValid();
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        public bool UseCommaSeparator
        {
            get
            {
                return this.ivUseCommaSeparator;
            }
            set
            {
                if (value != this.ivUseCommaSeparator)
                {
                    this.ivUseCommaSeparator = value;
                    this.RaisePropertyChanged("UseCommaSeparator");
                    this.IsValid = this.checkSeparatorsAreValid();
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        public bool UseWhitespaceSeparator
        {
            get
            {
                return this.ivUseWhitespaceSeparator;
            }
            set
            {
                if (value != this.ivUseWhitespaceSeparator)
                {
                    this.ivUseWhitespaceSeparator = value;
                    this.RaisePropertyChanged("UseWhitespaceSeparator");
                    this.IsValid = this.checkSeparatorsAreValid();
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        public bool UseOtherSeparator
        {
            get
            {
                return this.ivUseOtherSeparator;
            }
            set
            {
                if (value != this.ivUseOtherSeparator)
                {
                    this.ivUseOtherSeparator = value;
                    this.RaisePropertyChanged("UseOtherSeparator");
                    // Turning the custom separator on or off decides whether CSVSeparator is
                    // checked at all, since errorValidation skips it when off, so its error state
                    // is re-announced.
                    this.RaisePropertyChanged("CSVSeparator");
                    this.IsValid = this.checkSeparatorsAreValid();
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        public string CSVSeparator
        {
            get
            {
                return this.ivCSVSeparator;
            }
            set
            {
                if (value != this.ivCSVSeparator)
                {
                    // Unlike the flag setters, this does not touch IsValid; the text is judged
                    // only when the indexer is asked for "CSVSeparator".
                    this.ivCSVSeparator = value;
                    this.RaisePropertyChanged("CSVSeparator");
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        public string CommentToken
        {
            get
            {
                return this.ivCommentToken;
            }
            set
            {
                if (value != this.ivCommentToken)
                {
                    // Like CSVSeparator, validity is computed only through the indexer, here for
                    // "CommentToken".
                    this.ivCommentToken = value;
                    this.RaisePropertyChanged("CommentToken");
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        public string Error
        {
            get
            {
                // Returns the same resource string whatever the state; per-property messages come
                // from the indexer instead.
                return Properties.Resources.SettingsServiceURIError;
            }
        }

        #endregion // Properties

        /// <summary>
        /// Updates the view model with the given
        /// <see cref="SeparatorsConfig"/>
        /// </summary>
        /// <param name="config">The <see cref="SeparatorsConfig"/>-Object which holds the 
        /// current configurations</param>
        public void Update(SeparatorsConfig config)
        {
            // Goes through the setters, not the fields, so each value that differs raises its
            // notification and sets SettingsChanged; UseOtherSeparator is applied before
            // CSVSeparator.
            this.UseTabStopSeparator = config.UseTabStopSeparator;
            this.UseSemicolonSeparator = config.UseSemicolonSeparator;
            this.UseCommaSeparator = config.UseCommaSeparator;
            this.UseWhitespaceSeparator = config.UseWhitespaceSeparator;
            this.UseOtherSeparator = config.UseOtherSeparator;
            this.CSVSeparator = config.CSVSeparator;
            this.CommentToken = config.CommentToken;

        }

        public SeparatorsConfig Save()
        {
            // Copies the current values without consulting IsValid, so a rejected CSVSeparator or
            // CommentToken is stored as is.
            return new SeparatorsConfig()
            {
                UseTabStopSeparator = this.UseTabStopSeparator,
                UseSemicolonSeparator = this.UseSemicolonSeparator,
                UseCommaSeparator = this.UseCommaSeparator,
                UseWhitespaceSeparator = this.UseWhitespaceSeparator,
                UseOtherSeparator = this.UseOtherSeparator,
                CSVSeparator = this.CSVSeparator,
                CommentToken = this.CommentToken
            };

        }

        public bool checkSeparatorsAreValid()
        {
            // At least one of the five separator flags must be on for the current validity to
            // stand.
            if (this.UseCommaSeparator || this.UseOtherSeparator || this.UseSemicolonSeparator || this.UseWhitespaceSeparator || this.UseTabStopSeparator)
            {
                // A view bound with data-error checks may re-query this["CSVSeparator"] on this
                // notification, which rewrites IsValid before it is read below.
                RaisePropertyChanged("CSVSeparator");
                return this.IsValid;
            }
            else
            {
                // With no separator chosen the result is false whatever CSVSeparator and
                // CommentToken hold.
                return false;
            }
        }

        public String[] GetSeparators()
        {
            // Order is fixed: semicolon, comma, tab, space, then the custom one; semicolon plus
            // custom ":" gives [";", ":"], and no flags give an empty array.
            var separators = new List<string>();

            if (this.UseSemicolonSeparator) separators.Add(xSemicolon);
            if (this.UseCommaSeparator) separators.Add(xComma);
            if (this.UseTabStopSeparator) separators.Add(xTabStop);
            if (this.UseWhitespaceSeparator) separators.Add(xWhitespace);
            // Added exactly as stored, even null or empty; no check happens here.
            if (this.UseOtherSeparator) separators.Add(CSVSeparator);

            return separators.ToArray();
        }

        #region error handling
        /// <summary>
        /// IDataErrorInfo lookup by property name; an empty string means no error.
        /// </summary>
        public string this[string callerName]
        {
            get
            {
                return this.errorValidation(callerName);
            }
        }

        private string errorValidation(string callerName)
        {
            string result = String.Empty;
            // Reset first, so any name other than the two handled below returns an empty message
            // and leaves IsValid true.
            this.IsValid = true;

            if (callerName == "CSVSeparator")
            {
                // A disabled custom separator is never an error, whatever its text.
                if (!this.UseOtherSeparator)
                {
                    return result;
                }

                // Because of Trim, a lone space or tab ends here with the length message instead
                // of the built-in message below; "  " fails the same way.
                if (this.CSVSeparator == null || String.IsNullOrEmpty(this.CSVSeparator.Trim()))
                {
                    result = Properties.Resources.SettingsSeparatorErrorLenght;
                    this.IsValid = false;
                }
                else if (this.CSVSeparator.Equals(xTabStop) || this.CSVSeparator.Equals(xSemicolon) || this.CSVSeparator.Equals(xComma) || this.CSVSeparator.Equals(xWhitespace))
                {
                    result = Properties.Resources.SettingsSeparatorErrorDefined;
                    this.IsValid = false;
                }
                else if (!Char.IsPunctuation(this.CSVSeparator, 0))
                {
                    // Only the first character is tested: ":x" passes, while "a" gets the
                    // illegal-separator message.
                    result = Properties.Resources.SettingsSeparatorErrorIllegalSeparator;
                    this.IsValid = false;
                }
                else if (this.CSVSeparator.Equals(this.CommentToken))
                {
                    // Checked last, so a clash with the comment token is reported only once the
                    // other rules pass.
                    result = Properties.Resources.SettingsSeparatorErrorDifferent;
                    this.IsValid = false;
                }
            }
            else if (callerName == "CommentToken")
            {
                // Unlike CSVSeparator, the comment token is checked whatever the separator flags
                // say.
                if (this.CommentToken == null || String.IsNullOrEmpty(this.CommentToken.Trim()))
                {
                    result = Properties.Resources.SettingsCommentTokenErrorLength;
                    this.IsValid = false;
                }
                else if (this.CommentToken.Equals(this.CSVSeparator))
                {
                    // Compared even when UseOtherSeparator is off, so token "#" against an unused
                    // CSVSeparator "#" still fails.
                    result = Properties.Resources.SettingsCommentTokenErrorDifferent;
                    this.IsValid = false;
                }
                else if (this.CommentToken.Equals(xTabStop) || this.CommentToken.Equals(xSemicolon) || this.CommentToken.Equals(xComma) || this.CommentToken.Equals(xWhitespace))
                {
                    result = Properties.Resources.SettingsCommentTokenErrorSeparators;
                    this.IsValid = false;
                }
                else if (!Char.IsPunctuation(this.CommentToken, 0))
                {
                    // "#" passes this rule, "x" fails it; as above, only the first character
                    // counts.
                    result = Properties.Resources.SettingsCommentTokenErrorIllegalToken;
                    this.IsValid = false;
                }
            }
            // Holds only the message of the first rule that failed, or empty when none did.
            return result;
        }
        #endregion
    }
}
