/*
 * Backs a dialog for trying out a regular expression against sample text. Setting Pattern,
 * ReplacePattern or Data only stores the value and raises change notification. The work happens
 * when the data-error indexer is queried for a property: the pattern is run against Data, and
 * MatchResult is rewritten as a side effect of validation. The returned text is the validation
 * message shown for that property, and an empty string means no error. The affirmative command
 * only closes the dialog.
 */
namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    using DORLELIO.Cliptest.Base.GUI.ViewModels;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;
    using System.Windows.Input;

    public partial class RegexHelpDialogViewModel : DialogViewModelBase, IDataErrorInfo
    {
        private string _pattern;

        private string _replacePattern;

        private string _data;

        private string _matchResult;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ICommand _affirmativeButtonCommand;

        #region dialog output

        public string Pattern
        {
            get => this._pattern;
            set
            {
                if (value != this._pattern)
                {
                    this._pattern = value;
                    base.RaisePropertyChanged(nameof(this.Pattern));
                }
            }
        }

        public string ReplacePattern
        {
            get => this._replacePattern;
            set
            {
                if (value != this._replacePattern)
                {
                    this._replacePattern = value;
                    base.RaisePropertyChanged(nameof(this.ReplacePattern));
                }
            }
        }

        public string Data
        {
            get => this._data;
            set
            {
                if (value != this._data)
                {
                    this._data = value;
                    base.RaisePropertyChanged(nameof(this.Data));
                }
            }
        }

        public string MatchResult
        {
            get => this._matchResult;
            set
            {
                if (value != this._matchResult)
                {
                    this._matchResult = value;
                    base.RaisePropertyChanged(nameof(this.MatchResult));
                }
            }
        }

        #endregion

        #region IDataErrorInfo

        /// <summary>
        /// No object-level error is ever reported; all messages come from the per-property indexer.
        /// </summary>
        public string Error => String.Empty;

        /// <summary>
        /// Each query re-runs the full match, so asking about any bound property refreshes
        /// MatchResult.
        /// </summary>
        public string this[string columnName] => this.OnValidationErrorOccurred(columnName);

        #endregion

        #region Command

        public ICommand AffirmativeButtonCommand { get => this._affirmativeButtonCommand; private set => this._affirmativeButtonCommand = value; }

        #endregion

        private void OnExecuteAffirmativeButtonCommand(object? arg)
        {
            // No extra work happens on confirm; the caller reads the property values as they stand
            // when the dialog closes.
            base.RaiseRequestClose();
        }

        private bool OnCanExecuteAffirmativeButtonCommand(object? arg)
        {
            // Confirm is always allowed, even while a validation message is showing.
            return true;
        }

        private string OnValidationErrorOccurred(string propertyName)
        {
            try
            {
                switch (propertyName)
                {
                    case nameof(this.Pattern):
                        // Whitespace-only input counts as empty; MatchResult is cleared so an
                        // earlier result does not stay visible next to the error.
                        if (string.IsNullOrEmpty(this.Pattern) || string.IsNullOrEmpty(this.Pattern.Trim()))
                        {
                            this.MatchResult = string.Empty;
                            return Properties.Resources.DialogRegexTestPatternInvalid;
                        }

                        break;
                    case nameof(this.Data):
                        if (string.IsNullOrEmpty(this.Data) || string.IsNullOrEmpty(this.Data.Trim()))
                        {
                            this.MatchResult = string.Empty;
                            return Properties.Resources.DialogRegexDataInvalid;
                        }

                        break;
                }

                // Any other property name, including ReplacePattern, falls through to matching
                // with no emptiness check, so an empty or invalid Pattern here ends in the catch
                // block.
                var matches = Regex.Matches(this.Data, this.Pattern);
                if (matches.Count > 0)
                {
                    var result = string.Empty;
                    foreach (var match in matches)
                    {
                        // Each match's text is followed by the same fixed separator string, so the
                        // last match also ends with one.
                        result += $"{match}â†’";
                    }

                    // ReplacePattern is used as a regex whose matches are deleted from the joined
                    // text; for example, Data "a1b22", Pattern "\d+" and ReplacePattern "2" give
                    // "1" followed by two separators.
                    this.MatchResult = string.IsNullOrEmpty(this.ReplacePattern) ? result : Regex.Replace(result, this.ReplacePattern ?? "", string.Empty);
                    return string.Empty;
                }
                else
                {
                    this.MatchResult = string.Empty;
                    // A valid pattern that finds nothing still returns a message, so a no-match
                    // result shows as a validation error.
                    return Properties.Resources.DialogRegexNoMatch;
                }
            }
            catch (Exception err)
            {
                Base.Misc.Logger.Log(Base.DataTypes.Enums.LogLevels.Error, err);
                // A thrown error is logged, the earlier result is cleared and the error message is
                // shown as the validation message for that property.
                this.MatchResult = string.Empty;
                return err.Message;
            }
        }
    }
}
