/*
 * Runs online sign-up, login and registration against a SoftRegServer started on a free local port
 * for each test, reached by pointing WebRequest's default proxy at it. One test goes through
 * FormMain's license button and the selection, login, sign-up and license forms, answering each
 * from a WhenOpen timer. The other calls OnlineSoftRegCtrl directly and waits for its completion
 * events by pumping messages. Dispose puts the old proxy back and stops the server.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using GalvoRix._Source_CustomerJoin;
using SoftReg;
using Xunit;
using AddNewCustomerError = GalvoRix.OnlineSoftRegCtrl.AddNewCustomerError;

namespace GalvoRix.Tests
{
    // Online registration, posting to the registration server's stand-in on this machine.
    public class RegistrationTests : IDisposable
    {
        /// <summary>
        /// Read by the field initializer, before the constructor replaces the default proxy, so
        /// Dispose can restore it.
        /// </summary>
        private readonly IWebProxy m_oldProxy = WebRequest.DefaultWebProxy;
        private readonly SoftRegServer m_server;

        public RegistrationTests()
        {
            TestSupport.InitLog();
            int port = FreePort();
            m_server = new SoftRegServer(port);
            m_server.Start();
            // From here on every WebRequest using the default proxy is sent to the local server.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
        }

        public void Dispose()
        {
            WebRequest.DefaultWebProxy = m_oldProxy;
            m_server.Stop();
        }

        /// <summary>
        /// Binding port 0 lets the system choose an unused port; the listener is stopped and its
        /// number returned.
        /// </summary>
        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void RegisterLicenseOnlineSignsUpAndLogsInButTheServerRefusesTheSerialNumber()
        {
            using (MainWindow viewer = new MainWindow())
            {
                viewer.Start();
                bool isEmptyLoginRefused = false;
                bool isEnabledAfterRefusal = false;
                using (DialogCloser closer = new DialogCloser())
                using (TestSupport.WhenOpen<RegistrationSelectionForm>(selection => TestSupport.Find<Button>(selection, "button_next").PerformClick()))
                using (TestSupport.WhenOpen<CustomerLoginForm>(login =>
                {
                    // empty fields are refused by the form: it posts nothing and stays enabled
                    TestSupport.Find<Button>(login, "button_login").PerformClick();
                    // Still enabled after the click means the form refused the empty fields
                    // without starting a post.
                    isEmptyLoginRefused = login.Enabled;
                    // The link's handler is called through reflection in place of a mouse click.
                    TestSupport.Invoke(login, "linkLabel_register_LinkClicked"); // "Sign up a new account"
                }))
                using (TestSupport.WhenOpen<CustomerLocalRegForm>(signUp =>
                {
                    TestSupport.Find<TextBox>(signUp, "textBox_loginID").Text = "ann";
                    TestSupport.Find<TextBox>(signUp, "textBox_password").Text = "secret1";
                    TestSupport.Find<TextBox>(signUp, "textBox_eMail").Text = "ann@example.com";
                    TestSupport.Find<TextBox>(signUp, "textBox_firstName").Text = "Ann";
                    TestSupport.Find<TextBox>(signUp, "textBox_lastName").Text = "Lee";
                    TestSupport.Find<TextBox>(signUp, "textBox_country").Text = "Norway";
                    TestSupport.Find<Button>(signUp, "button_register").PerformClick();
                }))
                using (TestSupport.WhenOpen<LicenseForm>(license =>
                {
                    TestSupport.Find<MaskedTextBox>(license, "serialNoMaskedTextBox").Text = "GV00-0000-0000-0001";
                    TestSupport.Find<Button>(license, "onlineRegBtn").PerformClick();
                    // Waits up to 10 s for the server's refusal of the serial to reach a message
                    // box; the form must be enabled again after it.
                    TestSupport.PumpUntil(() => closer.Texts.Exists(text => text.Contains("The serial number is invalid")), 10000);
                    isEnabledAfterRefusal = license.Enabled;
                    license.Close();
                }))
                {
                    viewer.Find<Button>("btnLicense").PerformClick();
                    Assert.True(isEmptyLoginRefused);
                    Assert.Contains(closer.Texts, text => text.Contains("The serial number is invalid"));
                    Assert.True(isEnabledAfterRefusal);
                }

                // the account made is kept for the next login
                OnlineSoftRegCtrl onlineSoftRegCtrl = new OnlineSoftRegCtrl();
                string storedID = "";
                string storedPassword = "";
                // A separate OnlineSoftRegCtrl reads the login from disk, so the sign-up's ID and
                // password were written there.
                Assert.True(onlineSoftRegCtrl.ReadLoginInfoFromHDD(ref storedID, ref storedPassword));
                onlineSoftRegCtrl.Close();
                onlineSoftRegCtrl.Dispose();
                Assert.Equal("ann secret1", storedID + " " + storedPassword);
                Assert.False(viewer.Form.IsDisposed);
            }
        }

        [Fact]
        public void SignUpAndLoginAnswersAreMappedToTheirErrors()
        {
            OnlineSoftRegCtrl onlineSoftRegCtrl = new OnlineSoftRegCtrl();
            try
            {
                // Signs up one customer and returns the error its completion event gives, after
                // waiting up to 10 s for it. The handler is added before the post and removed
                // after the answer, so each call sees only its own answer.
                Func<string, string, string, AddNewCustomerError> addCustomer = (loginID, password, eMail) =>
                {
                    bool? isOkey = null;
                    AddNewCustomerError error = AddNewCustomerError.None;
                    OnlineSoftRegCtrl.AddNewCustomerCompletedEvent handler = (sender, ok, e) => { isOkey = ok; error = e; };
                    onlineSoftRegCtrl.OnAddNewCustomerCompletedEvent += handler;
                    OnlineSoftRegCtrl.CustomerInfo customerInfo = new OnlineSoftRegCtrl.CustomerInfo();
                    customerInfo.LoginID = loginID;
                    customerInfo.Password = password;
                    customerInfo.EMail = eMail;
                    Assert.True(onlineSoftRegCtrl.AddNewCustomer(customerInfo));
                    Assert.True(TestSupport.PumpUntil(() => isOkey.HasValue, 10000), "no sign-up answer");
                    onlineSoftRegCtrl.OnAddNewCustomerCompletedEvent -= handler;
                    // A success flag and a None error must come together.
                    Assert.Equal(error == AddNewCustomerError.None, isOkey.Value);
                    return error;
                };
                Assert.Equal(AddNewCustomerError.None, addCustomer("bob", "secret1", "bob@example.com"));
                // bob is taken, a 3-character password is refused, and bob's address cannot be
                // used again.
                Assert.Equal(AddNewCustomerError.LoginIDHasBeenUsed, addCustomer("bob", "secret2", "bob2@example.com"));
                Assert.Equal(AddNewCustomerError.LenghtOfPasswordIncorrect, addCustomer("carol", "abc", "carol@example.com"));
                Assert.Equal(AddNewCustomerError.EmailHasBeenUsed, addCustomer("dave", "secret3", "bob@example.com"));

                bool? isLoggedIn = null;
                OnlineSoftRegCtrl.LoginError loginError = OnlineSoftRegCtrl.LoginError.None;
                onlineSoftRegCtrl.OnLoginRemoteServerCompletedEvent += (sender, ok, e) => { isLoggedIn = ok; loginError = e; };
                // bob's second sign-up with secret2 was refused, so only secret1 is his password
                // and this login fails.
                Assert.True(onlineSoftRegCtrl.LoginRemoteServer("bob", "secret2"));
                Assert.True(TestSupport.PumpUntil(() => isLoggedIn.HasValue, 10000), "no login answer");
                Assert.False(isLoggedIn.Value);
                Assert.Equal(OnlineSoftRegCtrl.LoginError.InvalidLoginIDAndPassword, loginError);

                // no server: the post fails and is taken as invalid input
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + FreePort());
                Assert.Equal(AddNewCustomerError.InputParametersInvalid, addCustomer("erin", "secret4", "erin@example.com"));
            }
            finally
            {
                // The control is closed and disposed even when an assert fails.
                onlineSoftRegCtrl.Close();
                onlineSoftRegCtrl.Dispose();
            }
        }
    }
}
