using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DORLELIO.Licensing.Core;
using DORLELIO.Licensing.MVVM;

namespace DORLELIO.Licensing.UI.ViewModels
{
    /// <summary>
    /// Base class for view-models used in the <b>BeginLicensingWizard</b> class.
    /// </summary>
    public abstract class LicensingStepViewModelBase : ViewModelBase
    {
        /// <summary>
        /// IsEnabled holds a numeric level rather than a flag: 0.5 after deactivation, and 1 after
        /// activation or finishing.
        /// </summary>
        private const double StepDisabledIndexIsEnabled = 0.5;
        private const double StepEnabledIndexIsEnabled = 1;

        private double _IsEnabled;
        private Visibility _CurrentStepImage;
        private Visibility _FinishedStepImage;
        private bool _IsBusy;

        /// <summary>
        /// Gets/sets a value indicating whether the current wizard step is enabled.
        /// </summary>
        public double IsEnabled
        {
            get
            {
                return _IsEnabled;
            }
            set
            {
                // PropertyChanged is raised only when the value actually changes, so setting the
                // same value again notifies nobody.
                if (value != _IsEnabled)
                {
                    _IsEnabled = value;
                    RaisePropertyChanged(nameof(IsEnabled));
                }
            }
        }

        /// <summary>
        /// Gets/sets a flag indicating the visibility of the current step image.
        /// </summary>
        public Visibility CurrentStepImage
        {
            get
            {
                return _CurrentStepImage;
            }
            set
            {
                if (value != _CurrentStepImage)
                {
                    _CurrentStepImage = value;
                    RaisePropertyChanged(nameof(CurrentStepImage));
                }
            }
        }

        /// <summary>
        /// Gets/sets a flag indicating the visibility of the current step finished image.
        /// </summary>
        public Visibility FinishedStepImage
        {
            get
            {
                return _FinishedStepImage;
            }
            set
            {
                if (value != _FinishedStepImage)
                {
                    _FinishedStepImage = value;
                    RaisePropertyChanged(nameof(FinishedStepImage));
                }
            }
        }

        /// <summary>
        /// Gets/sets a flag indicating whether the current step is busy.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }
            set
            {
                if (value != _IsBusy)
                {
                    _IsBusy = value;
                    RaisePropertyChanged(nameof(IsBusy));
                }
            }
        }

        /// <summary>
        /// Raised when the step in the <b>BeginLicensingWizard</b> is activated.
        /// </summary>
        public event EventHandler<EventArgs> StepActivated;

        /// <summary>
        /// The null check lets the step run with no subscribers attached.
        /// </summary>
        private void RaiseStepActivated()
        {
            StepActivated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised when the step in the <b>BeginLicensingWizard</b> is deactivated.
        /// </summary>
        public event EventHandler<EventArgs> StepDeactivated;

        private void RaiseStepDeactivated()
        {
            StepDeactivated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Activates the current step in the wizard when the user goes to this step.
        /// </summary>
        public virtual void ActivateStep()
        {
            try
            {
                DORLELIO.Licensing.Core.Logging.LogTrace("Activating step " + ViewName + ".");
                // IsBusy is set before the state changes, so bindings see the step as busy
                // throughout the transition.
                IsBusy = true;

                IsEnabled = StepEnabledIndexIsEnabled;
                CurrentStepImage = Visibility.Visible;
                FinishedStepImage = Visibility.Hidden;
                // The event is raised only after the new state is set, so handlers see the step
                // already active. An exception thrown by a handler is caught and logged below.
                RaiseStepActivated();
            }
            catch (Exception ex)
            {
                DORLELIO.Licensing.Core.Logging.LogError("Failed to activate step " + ViewName + ".", ex);
            }
            finally
            {
                // IsBusy is always cleared here, even when a step above throws. The exception has
                // already been logged and is not passed on to the caller.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Deactivates the current step in the wizard when the user goes away from this step.
        /// </summary>
        public void DeactivateStep()
        {
            try
            {
                DORLELIO.Licensing.Core.Logging.LogTrace("Deactivating step " + ViewName + ".");
                IsBusy = true;

                IsEnabled = StepDisabledIndexIsEnabled;
                CurrentStepImage = Visibility.Hidden;
                FinishedStepImage = Visibility.Hidden;
                // Both images are hidden, so a deactivated step shows neither the current nor the
                // finished marker.
                RaiseStepDeactivated();
            }
            catch (Exception ex)
            {
                DORLELIO.Licensing.Core.Logging.LogError("Failed to deactivate step " + ViewName + ".", ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Finishes the current step in the wizard when the user finishes this step.
        /// </summary>
        public virtual void FinishStep()
        {
            try
            {
                DORLELIO.Licensing.Core.Logging.LogTrace("Finishing step " + ViewName + ".");
                IsBusy = true;

                IsEnabled = StepEnabledIndexIsEnabled;
                CurrentStepImage = Visibility.Hidden;
                // Unlike activation and deactivation, finishing raises no event; only the
                // properties change.
                FinishedStepImage = Visibility.Visible;
            }
            catch (Exception ex)
            {
                DORLELIO.Licensing.Core.Logging.LogError("Failed to finalize step " + ViewName + ".", ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Loads the given string into the provided rich text box.
        /// </summary>
        /// <param name="richTextBox">The target rich text box to load into.</param>
        /// <param name="documentContent">The string to load into the rich text box.</param>
        public static void LoadDocument(RichTextBox richTextBox, string documentContent)
        {
            // A null or empty string, or a null box, leaves the document untouched and reports
            // nothing.
            if (!string.IsNullOrEmpty(documentContent) &&
                (richTextBox != null))
            {
                // Disposing the writer also disposes the MemoryStream beneath it, so Load has to
                // finish inside this block.
                using (var stream = new System.IO.StreamWriter(new System.IO.MemoryStream()))
                {
                    stream.Write(documentContent);
                    // Flush pushes the writer's buffered text into the MemoryStream before Load
                    // reads from it.
                    stream.Flush();
                    // The writer leaves the position at the end of the written text, so it is
                    // rewound to 0; otherwise Load would find nothing to read.
                    stream.BaseStream.Position = 0;

                    TextRange range;
                    System.Windows.Documents.FlowDocument doc;

                    doc = richTextBox.Document;
                    range = new TextRange(doc.ContentStart, doc.ContentEnd);
                    // The range spans the whole document, so Load replaces all existing content
                    // rather than appending. The text must be RTF for this format.
                    range.Load(stream.BaseStream, DataFormats.Rtf);
                }
            }
        }

        /// <summary>
        /// Loads the license agreement RTF document from the applications base directory.
        /// </summary>
        /// <param name="richTextBox">The rich text box to load the RTF document into.</param>
        public static void LoadEULADocument(RichTextBox richTextBox)
        {
            string licenseAgreementTextPath;
            FlowDocument doc;

            // The file is looked up next to the application binaries, not in the current working
            // directory.
            licenseAgreementTextPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"GreenLicenseAgreement.rtf");
            // A null box or a missing file means nothing is loaded and no error is raised.
            if ((richTextBox != null) &&
                System.IO.File.Exists(licenseAgreementTextPath))
            {
                doc = richTextBox.Document;
                TextRange range = new TextRange(doc.ContentStart, doc.ContentEnd);
                var licenseAgreementTextStream = System.IO.File.OpenRead(licenseAgreementTextPath);
                range.Load(licenseAgreementTextStream, DataFormats.Rtf);
            }
        }
    }
}
