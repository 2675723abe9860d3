/*
 * A Windows Forms dialog that collects a connection name, server, database, user name and password
 * for a SQL Server connection. The caller sets the public properties before showing it, and the
 * Load handler copies them into the text boxes. OK runs checkInput and, if it passes, copies the
 * text boxes back into the properties, sets DialogResult.OK and closes. ConnectionString is then
 * built from those stored values. The test button builds a string from the current text boxes,
 * tries to open a SqlConnection, then shows and logs the outcome. Each control sits behind a
 * property, and the button setters rewire their Click handlers whenever a new button is assigned.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;


namespace DORLELIO.Cliptest.ClipReporting
{
    [DesignerGenerated()]
    public class LoginForm : Form
    {

        //Das Formular überschreibt den Löschvorgang, um die Komponentenliste zu bereinigen.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // base.Dispose runs in the finally block, so the form and its child controls are still
            // released even if disposing the designer components throws.
            try
            {
                // components is only disposed when called from Dispose() rather than a finalizer,
                // and only if it was created.
                if (disposing && components is object)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        //Wird vom Windows Form-Designer benötigt.
        private IContainer components;
        /// <summary>
        /// Each control field is reached through the property named in its attribute;
        /// InitializeComponent assigns the properties, not the fields.
        /// </summary>
        [AccessedThroughProperty("UsernameLabel")]
        private Label _UsernameLabel;
        [AccessedThroughProperty("PasswordLabel")]
        private Label _PasswordLabel;
        [AccessedThroughProperty("tbx_user")]
        private TextBox _tbx_user;

        internal virtual Label UsernameLabel
        {
            get
            {
                return _UsernameLabel;
            }

            // A Synchronized instance setter locks on the form instance while it runs.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _UsernameLabel = value;
            }
        }

        internal virtual Label PasswordLabel
        {
            get
            {
                return _PasswordLabel;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _PasswordLabel = value;
            }
        }

        internal virtual TextBox tbx_user
        {
            get
            {
                return _tbx_user;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _tbx_user = value;
            }
        }

        [AccessedThroughProperty("tbx_password")]
        private TextBox _tbx_password;
        [AccessedThroughProperty("OK")]
        private Button _OK;

        internal virtual TextBox tbx_password
        {
            get
            {
                return _tbx_password;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _tbx_password = value;
            }
        }

        internal virtual Button OK
        {
            get
            {
                return _OK;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // A fresh delegate is built on each set, but delegates to the same method on the
                // same instance compare equal, so the -= still detaches the handler added for the
                // previous button. Assigning null only detaches; InitializeComponent's assignment
                // is what first wires OKClick.
                EventHandler __handler = new EventHandler(OKClick);
                if (_OK != null)
                {
                    _OK.Click -= __handler;
                }

                _OK = value;
                if (_OK != null)
                {
                    _OK.Click += __handler;
                }
            }
        }

        [AccessedThroughProperty("Cancel")]
        private Button _Cancel;

        internal virtual Button Cancel
        {
            get
            {
                return _Cancel;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The handler is rewired the same way as for OK; InitializeComponent also gives
                // this button DialogResult.Cancel and makes it the form's CancelButton, so Escape
                // triggers it.
                EventHandler __handler = new EventHandler(Cancel_Click);
                if (_Cancel != null)
                {
                    _Cancel.Click -= __handler;
                }

                _Cancel = value;
                if (_Cancel != null)
                {
                    _Cancel.Click += __handler;
                }
            }
        }

        // Hinweis: Die folgende Prozedur ist für den Windows Form-Designer erforderlich.
        // Das Bearbeiten ist mit dem Windows Form-Designer möglich.  
        // Das Bearbeiten mit dem Code-Editor ist nicht möglich.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginForm));
            this.UsernameLabel = new System.Windows.Forms.Label();
            this.PasswordLabel = new System.Windows.Forms.Label();
            this.tbx_user = new System.Windows.Forms.TextBox();
            this.tbx_password = new System.Windows.Forms.TextBox();
            this.OK = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            this.tbx_database = new System.Windows.Forms.TextBox();
            this.tbx_server = new System.Windows.Forms.TextBox();
            this.Label1 = new System.Windows.Forms.Label();
            this.Label2 = new System.Windows.Forms.Label();
            this.btn_testconnection = new System.Windows.Forms.Button();
            this.TableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblName = new System.Windows.Forms.Label();
            this.tbx_name = new System.Windows.Forms.TextBox();
            this.grbDBLogin = new System.Windows.Forms.GroupBox();
            this.TableLayoutPanel1.SuspendLayout();
            this.grbDBLogin.SuspendLayout();
            this.SuspendLayout();
            // 
            // UsernameLabel
            // 
            resources.ApplyResources(this.UsernameLabel, "UsernameLabel");
            this.UsernameLabel.Name = "UsernameLabel";
            // 
            // PasswordLabel
            // 
            resources.ApplyResources(this.PasswordLabel, "PasswordLabel");
            this.PasswordLabel.Name = "PasswordLabel";
            // 
            // tbx_user
            // 
            resources.ApplyResources(this.tbx_user, "tbx_user");
            this.tbx_user.Name = "tbx_user";
            // 
            // tbx_password
            // 
            resources.ApplyResources(this.tbx_password, "tbx_password");
            this.tbx_password.Name = "tbx_password";
            this.tbx_password.UseSystemPasswordChar = true;
            // 
            // OK
            // 
            resources.ApplyResources(this.OK, "OK");
            this.OK.Name = "OK";
            // 
            // Cancel
            // 
            resources.ApplyResources(this.Cancel, "Cancel");
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel.Name = "Cancel";
            // 
            // tbx_database
            // 
            resources.ApplyResources(this.tbx_database, "tbx_database");
            this.tbx_database.Name = "tbx_database";
            // 
            // tbx_server
            // 
            resources.ApplyResources(this.tbx_server, "tbx_server");
            this.tbx_server.Name = "tbx_server";
            // 
            // Label1
            // 
            resources.ApplyResources(this.Label1, "Label1");
            this.Label1.Name = "Label1";
            // 
            // Label2
            // 
            resources.ApplyResources(this.Label2, "Label2");
            this.Label2.Name = "Label2";
            // 
            // btn_testconnection
            // 
            resources.ApplyResources(this.btn_testconnection, "btn_testconnection");
            this.TableLayoutPanel1.SetColumnSpan(this.btn_testconnection, 2);
            this.btn_testconnection.Name = "btn_testconnection";
            // 
            // TableLayoutPanel1
            // 
            resources.ApplyResources(this.TableLayoutPanel1, "TableLayoutPanel1");
            this.TableLayoutPanel1.Controls.Add(this.btn_testconnection, 0, 5);
            this.TableLayoutPanel1.Controls.Add(this.Label2, 0, 1);
            this.TableLayoutPanel1.Controls.Add(this.Label1, 0, 2);
            this.TableLayoutPanel1.Controls.Add(this.tbx_password, 1, 4);
            this.TableLayoutPanel1.Controls.Add(this.tbx_user, 1, 3);
            this.TableLayoutPanel1.Controls.Add(this.UsernameLabel, 0, 3);
            this.TableLayoutPanel1.Controls.Add(this.PasswordLabel, 0, 4);
            this.TableLayoutPanel1.Controls.Add(this.tbx_database, 1, 2);
            this.TableLayoutPanel1.Controls.Add(this.tbx_server, 1, 1);
            this.TableLayoutPanel1.Controls.Add(this.lblName, 0, 0);
            this.TableLayoutPanel1.Controls.Add(this.tbx_name, 1, 0);
            this.TableLayoutPanel1.Name = "TableLayoutPanel1";
            // 
            // lblName
            // 
            resources.ApplyResources(this.lblName, "lblName");
            this.lblName.Name = "lblName";
            // 
            // tbx_name
            // 
            resources.ApplyResources(this.tbx_name, "tbx_name");
            this.tbx_name.Name = "tbx_name";
            // 
            // grbDBLogin
            // 
            resources.ApplyResources(this.grbDBLogin, "grbDBLogin");
            this.grbDBLogin.Controls.Add(this.TableLayoutPanel1);
            this.grbDBLogin.Name = "grbDBLogin";
            this.grbDBLogin.TabStop = false;
            // 
            // LoginForm
            // 
            this.AcceptButton = this.OK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Cancel;
            this.Controls.Add(this.grbDBLogin);
            this.Controls.Add(this.OK);
            this.Controls.Add(this.Cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.TableLayoutPanel1.ResumeLayout(false);
            this.TableLayoutPanel1.PerformLayout();
            this.grbDBLogin.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        [AccessedThroughProperty("tbx_database")]
        private TextBox _tbx_database;
        [AccessedThroughProperty("tbx_server")]
        private TextBox _tbx_server;
        [AccessedThroughProperty("Label1")]
        private Label _Label1;
        [AccessedThroughProperty("Label2")]
        private Label _Label2;
        [AccessedThroughProperty("btn_testconnection")]
        private Button _btn_testconnection;
        [AccessedThroughProperty("TableLayoutPanel1")]
        private TableLayoutPanel _TableLayoutPanel1;
        [AccessedThroughProperty("grbDBLogin")]
        private GroupBox _grbDBLogin;
        [AccessedThroughProperty("lblName")]
        private Label _lblName;
        [AccessedThroughProperty("tbx_name")]
        private TextBox _tbx_name;

        internal virtual TextBox tbx_database
        {
            get
            {
                return _tbx_database;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _tbx_database = value;
            }
        }

        internal virtual TextBox tbx_server
        {
            get
            {
                return _tbx_server;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _tbx_server = value;
            }
        }

        internal virtual Label Label1
        {
            get
            {
                return _Label1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Label1 = value;
            }
        }

        internal virtual Label Label2
        {
            get
            {
                return _Label2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Label2 = value;
            }
        }

        internal virtual Button btn_testconnection
        {
            get
            {
                return _btn_testconnection;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // This is the same detach-then-attach pattern, which keeps
                // btn_testconnection_Click bound only to the button currently stored.
                EventHandler __handler = new EventHandler(btn_testconnection_Click);
                if (_btn_testconnection != null)
                {
                    _btn_testconnection.Click -= __handler;
                }

                _btn_testconnection = value;
                if (_btn_testconnection != null)
                {
                    _btn_testconnection.Click += __handler;
                }
            }
        }

        internal virtual TableLayoutPanel TableLayoutPanel1
        {
            get
            {
                return _TableLayoutPanel1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _TableLayoutPanel1 = value;
            }
        }

        internal virtual GroupBox grbDBLogin
        {
            get
            {
                return _grbDBLogin;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _grbDBLogin = value;
            }
        }

        internal virtual Label lblName
        {
            get
            {
                return _lblName;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblName = value;
            }
        }

        internal virtual TextBox tbx_name
        {
            get
            {
                return _tbx_name;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _tbx_name = value;
            }
        }

        /// <summary>
        /// These fields hold the values the caller reads after the dialog closes. They keep
        /// whatever the caller set until OKClick overwrites them with the text box contents.
        /// </summary>
        private string _servername;
        private string _database;
        private string _username;
        private string _password;
        private string _connectionname;
        /// <summary>
        /// This is passed by reference as the user argument to the event log writer on the
        /// test-connection path.
        /// </summary>
        private string current_user;
        public LoginForm()
        {
            // The Load handler is attached before the controls exist, but Load only fires when the
            // form is shown, after InitializeComponent has run.
            Load += new EventHandler(LoginForm_Load);
            current_user = "current_user";
            InitializeComponent();
        }

        public string ConnectionString
        {
            get
            {
                // This is built from the stored fields, not the text boxes, so it reflects the
                // last accepted OK or the caller's own values. createConnectionString never
                // reassigns its ref parameters, so the fields are left unchanged.
                return createConnectionString(ref _servername, ref _database, ref _username, ref _password);
            }
        }

        public string ServerName
        {
            get
            {
                return _servername;
            }

            set
            {
                _servername = value;
            }
        }

        public string Database
        {
            get
            {
                return _database;
            }

            set
            {
                _database = value;
            }
        }

        public string Username
        {
            get
            {
                return _username;
            }

            set
            {
                _username = value;
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }

            set
            {
                _password = value;
            }
        }

        public string ConnectionName
        {
            get
            {
                return _connectionname;
            }

            set
            {
                _connectionname = value;
            }
        }

        /// <summary>
        /// When checkInput fails, nothing is copied and the dialog stays open, with the empty
        /// fields highlighted by checkInput.
        /// </summary>
        private void OKClick(object sender, EventArgs e)
        {
            if (checkInput() == true)
            {
                ConnectionName = tbx_name.Text;
                ServerName = tbx_server.Text;
                Database = tbx_database.Text;
                Username = tbx_user.Text;
                Password = tbx_password.Text;
                // DialogResult is set before Close so that ShowDialog returns OK; Cancel and the
                // title-bar close give a different result.
                this.DialogResult = DialogResult.OK;
                Close();
                return;
            }
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            // The result here comes from the Cancel button's DialogResult property, not from this
            // method.
            Close();
        }

        /// <summary>
        /// This uses the current text box values without touching the public properties, so testing
        /// does not commit anything the caller will read.
        /// </summary>
        private void btn_testconnection_Click(object sender, EventArgs e)
        {
            if (checkInput() == true)
            {
                SqlConnection oDBConnection;
                string server = tbx_server.Text;
                string database = tbx_database.Text;
                string username = tbx_user.Text;
                string password = tbx_password.Text;
                // Copies in locals are passed by reference.
                string connstring = createConnectionString(ref server, ref database, ref username, ref password);
                // createConnectionString does not reassign its ref arguments, so these assignments
                // put the same text back into the boxes.
                tbx_password.Text = password;
                tbx_user.Text = username;
                tbx_database.Text = database;
                tbx_server.Text = server;
                // Server, Database, UID and PWD are all keywords SqlConnection accepts, so the
                // generic builder's output can be used directly.
                oDBConnection = new SqlConnection(connstring);
                try
                {
                    oDBConnection.Open();
                    // Open either succeeds or throws, so a failed attempt normally lands in the
                    // catch block rather than in the else branch.
                    if (oDBConnection.State == ConnectionState.Open)
                    {
                        MessageBox.Show(My.Resources.Global_Resource.FrmLogin_DatabaseConTextOKText, My.Resources.Global_Resource.FrmLogin_DatabaseConTextOKHead, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                        string strLogMessage = "Testconnection was successfull!";
                        // The success and not-open cases use WriteEventLogmessage, while the
                        // exception case uses WriteLogmessage with the exception details.
                        LogMessageWriter.WriteEventLogmessage(ref strLogMessage, ref current_user);
                    }
                    else
                    {
                        MessageBox.Show(My.Resources.Global_Resource.FrmLogin_DatabaseConTextFailedText, My.Resources.Global_Resource.FrmLogin_DatabaseConTextFailedHead, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                        string strLogMessage = "Testconnection was NOT successfull!";
                        LogMessageWriter.WriteEventLogmessage(ref strLogMessage, ref current_user);
                    }
                }
                catch (Exception ex)
                {
                    // The newline and the exception message are passed as format arguments 0 and 1
                    // for the failure text from the resources.
                    MessageBox.Show(string.Format(My.Resources.Global_Resource.FrmLogin_DatabaseConTextFailedText, Environment.NewLine, ex.Message), My.Resources.Global_Resource.FrmLogin_DatabaseConTextFailedHead, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    LogMessageWriter.WriteLogmessage("Testconnection was NOT successfull!", "LoginForm", "btn_testconnection_Click", 0, ex.ToString());
                }
                finally
                {
                    // This runs whether or not Open threw, so the connection is closed and
                    // disposed on every path; closing a connection that never opened does not
                    // throw.
                    oDBConnection.Close();
                    oDBConnection.Dispose();
                    oDBConnection = null;
                }
                return;
            }
        }

        private void LoginForm_Load(object sender, EventArgs e)
        {
            // Values the caller set before showing the dialog appear here; a property left null
            // shows as an empty box.
            tbx_name.Text = ConnectionName;
            tbx_server.Text = ServerName;
            tbx_database.Text = Database;
            tbx_user.Text = Username;
            tbx_password.Text = Password;
        }

        /// <summary>
        /// Checks the input.
        /// </summary>
        private bool checkInput()
        {
            // Every box is reset to white first, so a field flagged on an earlier click clears
            // once it has been filled in.
            tbx_name.BackColor = Color.White;
            tbx_server.BackColor = Color.White;
            tbx_database.BackColor = Color.White;
            tbx_user.BackColor = Color.White;
            tbx_password.BackColor = Color.White;
            // All five fields are checked without stopping at the first empty one, so every
            // missing field is marked at once. For example, an empty name and an empty password
            // turn both boxes MistyRose and return false.
            Boolean ret = true;
            // CompareString treats null the same as an empty string; the false argument makes the
            // comparison binary. Text of only spaces is not equal to "" and passes the check.
            if (Operators.CompareString(tbx_name.Text, "", false) == 0)
            {
                tbx_name.BackColor = Color.MistyRose;
                ret = false;
            }
            if (Operators.CompareString(tbx_server.Text, "", false) == 0)
            {
                tbx_server.BackColor = Color.MistyRose;
                ret = false;
            }
            if (Operators.CompareString(tbx_database.Text, "", false) == 0)
            {
                tbx_database.BackColor = Color.MistyRose;
                ret = false;
            }
            if (Operators.CompareString(tbx_user.Text, "", false) == 0)
            {
                tbx_user.BackColor = Color.MistyRose;
                ret = false;
            }
            if (Operators.CompareString(tbx_password.Text, "", false) == 0)
            {
                tbx_password.BackColor = Color.MistyRose;
                ret = false;
            }
            return ret;
        }
        /// <summary>
        /// Function for creating a connectionstring
        ///  use reference vars and returns them
        /// </summary>
        private string createConnectionString(ref string server, ref string database, ref string user, ref string password)
        {
            // The generic DbConnectionStringBuilder quotes values that contain separators such as
            // semicolons, so the text cannot add extra keywords. The keys are written under the
            // names given here, not as SqlClient-specific properties.
            var builder = new DbConnectionStringBuilder();
            builder["Server"] = server;
            builder["Database"] = database;
            builder["UID"] = user;
            builder["PWD"] = password;
            return builder.ConnectionString;
        }
    }
}
