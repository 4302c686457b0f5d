using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using GalvoRix._Source_CustomerJoin;
using SoftReg;
using Xunit;
using AddNewCustomerError = GalvoRix.OnlineSoftRegCtrl.AddNewCustomerError;

namespace GalvoRix.Tests
{
    // Online registration as FormMain's btnLicense_Click joins it: one OnlineSoftRegCtrl for the login,
    // sign-up and licence forms, posting to the registration server's stand-in on this machine.
    public class RegistrationTests : IDisposable
    {
        private static readonly string LOGIN_INFO_FILE = EnvironmentManager.GetCommonDocumentsPath() + Path.DirectorySeparatorChar
            + Global.SOFTWARE_DATA_FOLDER_NAME + Path.DirectorySeparatorChar + "LoginInfo.dat";
        private readonly IWebProxy m_oldProxy = WebRequest.DefaultWebProxy;
        private PathBackup m_loginInfo;
        private SoftRegServer m_server;
        private OnlineSoftRegCtrl m_ctrl;

        public RegistrationTests()
        {
            TestSupport.InitLog();
            try
            {
                // a stored login would make CustomerLoginForm log in by itself
                m_loginInfo = new PathBackup(LOGIN_INFO_FILE);
                int port = FreePort();
                m_server = new SoftRegServer(port);
                m_server.Start();
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
                m_ctrl = new OnlineSoftRegCtrl();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public void Dispose()
        {
            if (m_ctrl != null)
            {
                m_ctrl.Close();
                m_ctrl.Dispose();
            }
            WebRequest.DefaultWebProxy = m_oldProxy;
            if (m_server != null)
            {
                m_server.Stop();
            }
            if (m_loginInfo != null)
            {
                m_loginInfo.Dispose();
            }
        }

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private AddNewCustomerError AddCustomer(string loginID, string password, string eMail)
        {
            bool? isOkey = null;
            AddNewCustomerError error = AddNewCustomerError.None;
            OnlineSoftRegCtrl.AddNewCustomerCompletedEvent handler = (sender, ok, e) => { isOkey = ok; error = e; };
            m_ctrl.OnAddNewCustomerCompletedEvent += handler;
            try
            {
                OnlineSoftRegCtrl.CustomerInfo customerInfo = new OnlineSoftRegCtrl.CustomerInfo();
                customerInfo.LoginID = loginID;
                customerInfo.Password = password;
                customerInfo.EMail = eMail;
                Assert.True(m_ctrl.AddNewCustomer(customerInfo));
                Assert.True(TestSupport.PumpUntil(() => isOkey.HasValue, 10000), "no sign-up answer");
                Assert.Equal(error == AddNewCustomerError.None, isOkey.Value);
                return error;
            }
            finally
            {
                m_ctrl.OnAddNewCustomerCompletedEvent -= handler;
            }
        }

        // fills the sign-up form once it is open and clicks its Register button; closes what is left open after 15 s
        private static Timer SignUpWhenOpen(string loginID, string password)
        {
            DateTime giveUp = DateTime.Now.AddSeconds(15);
            bool isFilled = false;
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += (sender, e) =>
            {
                List<Form> forms = new List<Form>();
                foreach (Form form in Application.OpenForms)
                {
                    forms.Add(form);
                }
                foreach (Form form in forms)
                {
                    if (DateTime.Now > giveUp && form.Modal)
                    {
                        form.Close();
                    }
                    else if (!isFilled && form is CustomerLocalRegForm && form.Visible)
                    {
                        isFilled = true;
                        TestSupport.Find<TextBox>(form, "textBox_loginID").Text = loginID;
                        TestSupport.Find<TextBox>(form, "textBox_password").Text = password;
                        TestSupport.Find<TextBox>(form, "textBox_eMail").Text = loginID + "@example.com";
                        TestSupport.Find<TextBox>(form, "textBox_firstName").Text = "Ann";
                        TestSupport.Find<TextBox>(form, "textBox_lastName").Text = "Lee";
                        TestSupport.Find<TextBox>(form, "textBox_country").Text = "Norway";
                        TestSupport.Find<Button>(form, "button_register").PerformClick();
                    }
                }
            };
            timer.Start();
            return timer;
        }

        [Fact]
        public void SignUpLogsInButTheServerRefusesAWrongPasswordAndTheRegistration()
        {
            using (CustomerLoginForm login = new CustomerLoginForm(m_ctrl, LicenseManager.LicenseType.Viewer))
            {
                login.Show();
                TextBox loginID = TestSupport.Find<TextBox>(login, "textBox_loginID");
                TextBox password = TestSupport.Find<TextBox>(login, "textBox_password");
                // empty or short fields are refused by the form: it posts nothing and stays enabled
                TestSupport.Find<Button>(login, "button_login").PerformClick();
                Assert.True(login.Enabled);
                loginID.Text = "ann";
                password.Text = "abc12";
                TestSupport.Find<Button>(login, "button_login").PerformClick();
                Assert.True(login.Enabled);

                // "Sign up a new account": the account is made, stored, and the login form logs in with it
                using (Timer signUp = SignUpWhenOpen("ann", "secret1"))
                {
                    FormAccess.Invoke(login, "linkLabel_register_LinkClicked");
                }
                Assert.True(TestSupport.PumpUntil(() => login.DialogResult == DialogResult.OK, 10000), "no login after the sign-up");
                string storedID = "";
                string storedPassword = "";
                Assert.True(m_ctrl.ReadLoginInfoFromHDD(ref storedID, ref storedPassword));
                Assert.Equal("ann secret1", storedID + " " + storedPassword);

                bool? isOkey = null;
                OnlineSoftRegCtrl.LoginError loginError = OnlineSoftRegCtrl.LoginError.None;
                m_ctrl.OnLoginRemoteServerCompletedEvent += (sender, ok, e) => { isOkey = ok; loginError = e; };
                Assert.True(m_ctrl.LoginRemoteServer("ann", "secret2"));
                Assert.True(TestSupport.PumpUntil(() => isOkey.HasValue, 10000), "no login answer");
                Assert.False(isOkey.Value);
                Assert.Equal(OnlineSoftRegCtrl.LoginError.InvalidLoginIDAndPassword, loginError);
            }

            // the server never answers a registration code: the licence form shows its refusal
            using (DialogCloser closer = new DialogCloser())
            using (LicenseForm form = new LicenseForm(LicenseManager.LicenseType.Viewer, m_ctrl, true))
            {
                string regCode = null;
                OnlineSoftRegCtrl.SoftwareRegError regError = OnlineSoftRegCtrl.SoftwareRegError.None;
                m_ctrl.OnRegisterSoftwareCompletedEvent += (sender, ok, code, codeUdp, e) => { regCode = code; regError = e; };
                form.Show();
                TestSupport.Find<MaskedTextBox>(form, "serialNoMaskedTextBox").Text = "GV00-0000-0000-0001";
                TestSupport.Find<Button>(form, "onlineRegBtn").PerformClick();
                Assert.True(TestSupport.PumpUntil(() => closer.Texts.Exists(text => text.Contains("The serial number is invalid")), 10000), String.Join(" | ", closer.Texts));
                Assert.Equal(OnlineSoftRegCtrl.SoftwareRegError.InvalidSerialNo, regError);
                Assert.Equal("", regCode);
                Assert.True(form.Enabled);
                Assert.NotEqual(DialogResult.OK, form.DialogResult);
            }
        }

        [Fact]
        public void SignUpAnswersAreMappedToTheirErrors()
        {
            Assert.Equal(AddNewCustomerError.None, AddCustomer("bob", "secret1", "bob@example.com"));
            Assert.Equal(AddNewCustomerError.LoginIDHasBeenUsed, AddCustomer("bob", "secret2", "bob2@example.com"));
            Assert.Equal(AddNewCustomerError.LenghtOfPasswordIncorrect, AddCustomer("carol", "abc", "carol@example.com"));
            Assert.Equal(AddNewCustomerError.EmailHasBeenUsed, AddCustomer("dave", "secret3", "bob@example.com"));
            // no server: the post fails and is taken as invalid input
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + FreePort());
            Assert.Equal(AddNewCustomerError.InputParametersInvalid, AddCustomer("erin", "secret4", "erin@example.com"));
        }
    }
}
