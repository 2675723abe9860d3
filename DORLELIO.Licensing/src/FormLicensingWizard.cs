using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DORLELIO.Licensing;

namespace DORLELIO.Licensing
{
    public partial class FormLicensingWizard : Form
    {
        #region Wizard States

        private LicenseData _licenseData;
        /// <summary>
        /// Step order matters: step label N shows the state whose value is N-1. Next and Previous
        /// use explicit switches rather than arithmetic, so renumbering does not change navigation.
        /// </summary>
        private enum States 
                      { Welcome = 0, 
                        EULA = 1, 
                        LicensingData = 2, 
                        ProductActivation = 3,
                        Finish = 4};

        private States _state;
        private bool _requestedByFinish;
        /// <summary>
        /// Null until the first CheckControls call, hence the null checks before each Remove.
        /// </summary>
        private WizardPanel _currentPanel;
        #endregion
        #region Properities
        /// <summary>
        /// Each page receives the data by ref and may replace the object, so read this after the
        /// dialog has closed, not before it is shown.
        /// </summary>
        public LicenseData LicenseData
        {
            get { return _licenseData; }
        }
        #endregion
        #region Constructors
        public FormLicensingWizard(LicenseData licenseData)
        {
            _licenseData = licenseData;
            // Visual styles apply only to controls created after this call, so it must come before
            // InitializeComponent.
            Application.EnableVisualStyles();
            InitializeComponent();
        }

        #endregion

        #region Events

        private void FormLicensingWizard_Load(object sender, EventArgs e)
        {
            // The result set in FormClosing depends on this flag. It stays false unless the Finish
            // button is clicked.
            _requestedByFinish = false; // to discard the session unless written
            _state = States.Welcome;
            CheckControls();
        }

        // this method shows only the buttons and labels appropriate to  
        // the current state of the wizard
        private void CheckControls()
        {
            // Every case sets all labels, buttons and marks, so the display never depends on the
            // previous state. A new page object is built on every change, including going back.
            // Input survives only if the page has written it into _licenseData.
            switch (_state)
            {
                case States.Welcome:
                    // Change the labels and images around
                    labelStep1.Enabled = true;
                    labelStep2.Enabled = false;
                    labelStep3.Enabled = false;
                    labelStep4.Enabled = false;
                    labelStep5.Enabled = false;
                    
                    // change which buttons are visible
                    buttonNext.Enabled = false;
                    buttonNext.Visible = true;
                    buttonPrev.Enabled = false;
                    buttonFinish.Enabled = false;
                    // Next and Finish sit at the same spot (383,3) in the button panel, so exactly
                    // one of them is visible in every state.
                    buttonFinish.Visible = false;
                    
                    // change the images beside the labels
                    // TICK next to the ones that have been completed
                    // ARROW next to the current one
                    pictureBoxOkStep1.Visible = false;
                    pictureBoxOkStep2.Visible = false;
                    pictureBoxOkStep3.Visible = false;
                    pictureBoxOkStep4.Visible = false;
                    pictureBoxOkStep5.Visible = false;
                    // Each tick and arrow pair shares one position (step 1 at 16,55), so at most
                    // one of the pair is shown per step.
                    pictureBoxCurrStep1.Visible = true;
                    pictureBoxCurrStep2.Visible = false;
                    pictureBoxCurrStep3.Visible = false;
                    pictureBoxCurrStep4.Visible = false;
                    pictureBoxCurrStep5.Visible = false;

                    // Remove the current panel and load the next one in its place
                    // (otherwise they will stack on top of eachother)
                    if (_currentPanel != null)
                    {
                        panelWizardPanelContainer.Controls.Remove(_currentPanel);
                    }
                    _currentPanel = new WizardPanelWelcome();
                    panelWizardPanelContainer.Controls.Add(_currentPanel);
                    _currentPanel.Dock = DockStyle.Fill;
                    // Next is disabled above and handed to the page, so it stays disabled unless
                    // the page enables it.
                    _currentPanel.SetPage(ref buttonNext, ref _licenseData);
                    break;

                case States.EULA:
                    // Change the labels and images around
                    labelStep1.Enabled = true;
                    labelStep2.Enabled = true;
                    labelStep3.Enabled = false;
                    labelStep4.Enabled = false;
                    labelStep5.Enabled = false;

                    // change which buttons are visible
                    buttonNext.Enabled = false;
                    buttonNext.Visible = true;
                    buttonPrev.Enabled = true;
                    buttonFinish.Enabled = false;
                    buttonFinish.Visible = false;

                    // change the images beside the labels
                    pictureBoxOkStep1.Visible = true;
                    pictureBoxOkStep2.Visible = false;
                    pictureBoxOkStep3.Visible = false;
                    pictureBoxOkStep4.Visible = false;
                    pictureBoxOkStep5.Visible = false;
                    pictureBoxCurrStep1.Visible = false;
                    pictureBoxCurrStep2.Visible = true;
                    pictureBoxCurrStep3.Visible = false;
                    pictureBoxCurrStep4.Visible = false;
                    pictureBoxCurrStep5.Visible = false;

                    // Remove the current panel and load the next one in its place
                    // (otherwise they will stack on top of eachother)
                    if (_currentPanel != null)
                    {
                        panelWizardPanelContainer.Controls.Remove(_currentPanel);
                    }
                    _currentPanel = new WizardPanelEula();
                    panelWizardPanelContainer.Controls.Add(_currentPanel);
                    _currentPanel.Dock = DockStyle.Fill;
                    _currentPanel.SetPage(ref buttonNext, ref _licenseData);
                    break;

                case States.LicensingData:

                    // Change the labels and images around
                    labelStep1.Enabled = true;
                    labelStep2.Enabled = true;
                    labelStep3.Enabled = true;
                    labelStep4.Enabled = false;
                    labelStep5.Enabled = false;

                    // change which buttons are visible
                    buttonNext.Enabled = false;
                    buttonNext.Visible = true;
                    buttonPrev.Enabled = true;
                    buttonFinish.Enabled = false;
                    buttonFinish.Visible = false;

                    // change the images beside the labels
                    pictureBoxOkStep1.Visible = true;
                    pictureBoxOkStep2.Visible = true;
                    pictureBoxOkStep3.Visible = false;
                    pictureBoxOkStep4.Visible = false;
                    pictureBoxOkStep5.Visible = false;
                    pictureBoxCurrStep1.Visible = false;
                    pictureBoxCurrStep2.Visible = false;
                    pictureBoxCurrStep3.Visible = true;
                    pictureBoxCurrStep4.Visible = false;
                    pictureBoxCurrStep5.Visible = false;

                    // Remove the current panel and load the next one in its place
                    // (otherwise they will stack on top of eachother)
                    if (_currentPanel != null)
                    {
                        panelWizardPanelContainer.Controls.Remove(_currentPanel);
                    }
                    _currentPanel = new WizardPanelLicenseData();
                    panelWizardPanelContainer.Controls.Add(_currentPanel);
                    _currentPanel.Dock = DockStyle.Fill;
                    _currentPanel.SetPage(ref buttonNext, ref _licenseData);
                    break;

                case States.ProductActivation:

                    // Change the labels and images around
                    labelStep1.Enabled = true;
                    labelStep2.Enabled = true;
                    labelStep3.Enabled = true;
                    labelStep4.Enabled = true;
                    labelStep5.Enabled = false;

                    // change which buttons are visible
                    buttonNext.Enabled = false;
                    buttonNext.Visible = true;
                    buttonPrev.Enabled = true;
                    buttonFinish.Enabled = false;
                    buttonFinish.Visible = false;

                    // change the images beside the labels
                    pictureBoxOkStep1.Visible = true;
                    pictureBoxOkStep2.Visible = true;
                    pictureBoxOkStep3.Visible = true;
                    pictureBoxOkStep4.Visible = false;
                    pictureBoxOkStep5.Visible = false;
                    pictureBoxCurrStep1.Visible = false;
                    pictureBoxCurrStep2.Visible = false;
                    pictureBoxCurrStep3.Visible = false;
                    pictureBoxCurrStep4.Visible = true;
                    pictureBoxCurrStep5.Visible = false;

                    // Remove the current panel and load the next one in its place
                    // (otherwise they will stack on top of eachother)
                    if (_currentPanel != null)
                    {
                        panelWizardPanelContainer.Controls.Remove(_currentPanel);
                    }
                    _currentPanel = new WizardPanelProductActivation();
                    panelWizardPanelContainer.Controls.Add(_currentPanel);
                    // The page is docked to None and then to Fill. Only the second setting remains
                    // in effect.
                    _currentPanel.Dock = DockStyle.None;
                    _currentPanel.Dock = DockStyle.Fill;
                    _currentPanel.SetPage(ref buttonNext, ref _licenseData);
                    break;

                case States.Finish:

                    // Change the labels and images around
                    labelStep1.Enabled = true;
                    labelStep2.Enabled = true;
                    labelStep3.Enabled = true;
                    labelStep4.Enabled = true;
                    labelStep5.Enabled = true;

                    // change which buttons are visible
                    buttonNext.Enabled = false;
                    buttonNext.Visible = false;
                    buttonPrev.Enabled = false;
                    buttonFinish.Enabled = false;
                    buttonFinish.Visible = true;

                    // change the images beside the labels
                    pictureBoxOkStep1.Visible = true;
                    pictureBoxOkStep2.Visible = true;
                    pictureBoxOkStep3.Visible = true;
                    pictureBoxOkStep4.Visible = true;
                    pictureBoxOkStep5.Visible = true;
                    pictureBoxCurrStep1.Visible = false;
                    pictureBoxCurrStep2.Visible = false;
                    pictureBoxCurrStep3.Visible = false;
                    pictureBoxCurrStep4.Visible = false;
                    pictureBoxCurrStep5.Visible = true;


                    // Remove the current panel and load the next one in its place
                    // (otherwise they will stack on top of eachother)
                    if (_currentPanel != null)
                    {
                        panelWizardPanelContainer.Controls.Remove(_currentPanel);
                    }
                    _currentPanel = new WizardPanelFinish();
                    panelWizardPanelContainer.Controls.Add(_currentPanel);
                    _currentPanel.Dock = DockStyle.Fill;
                    // Only the Finish page gets the Finish button instead of Next. Finish was
                    // disabled above, so it stays disabled unless the page enables it.
                    _currentPanel.SetPage(ref buttonFinish, ref _licenseData);
                    break;

                // Not reached for any defined state. No page is loaded.
                default:
                    return;
            }
        }


        // On cancel button press, check if the user really wants to quit 
        // and then close the wizard without saving if yes
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult result;
            // Only Yes closes the wizard. No leaves the current page and its input untouched.
            result = MessageBox.Show("Really quit?", "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.Yes)
            {
                Close();
            }
        }

        // Previous - go to the previous step
        private void buttonPrev_Click(object sender, EventArgs e)
        {
            // Welcome and Finish have no case here and stay where they are. Previous is disabled
            // in both states anyway. The current page is still rebuilt by the CheckControls call
            // below.
            switch (_state)
            {
                case States.EULA:
                    _state = States.Welcome;
                    break;
                case States.LicensingData:
                    _state = States.EULA;
                    break;

                case States.ProductActivation:
                    _state = States.LicensingData;
                    break;
            }

            CheckControls();
        }

        private void buttonFinish_Click(object sender, EventArgs e)
        {
            // The flag must be set before Close, because FormClosing runs inside Close and reads
            // it.
            _requestedByFinish = true;
            Close();            
        }

        // Next - go to the next step 
        private void buttonNext_Click(object sender, EventArgs e)
        {
            // Finish has no following step, so the state is unchanged there and only the page is
            // rebuilt.
            switch (_state)
            {
                case States.Welcome:
                    _state = States.EULA;
                    break;
                case States.EULA:
                    _state = States.LicensingData;
                    break;
                case States.LicensingData:
                    _state = States.ProductActivation;
                    break;
                case States.ProductActivation:
                    _state = States.Finish;
                    break;
            }
            CheckControls();
        }        
        private void FormLicensingWizard_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Every way of closing ends here, including the title bar button. That path skips the
            // "Really quit?" question and also yields Abort.
            if (_requestedByFinish) // if the session was finished so the session object will need to be saved
            {
                DialogResult = DialogResult.OK;
            }
            else // else if the run was aborted (user pressed cancel) the session object shouldnt be saved
            {
                // The result is Abort, not Cancel, so callers must check for OK rather than for
                // Cancel.
                DialogResult = DialogResult.Abort;            
            }
        }
        #endregion

    }
}
