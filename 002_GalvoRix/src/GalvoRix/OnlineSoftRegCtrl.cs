/*
 * A WinForms user control that sends customer sign-up, login and software registration requests as
 * form-encoded HTTP POSTs to a fixed set of server pages, then turns the returned HTML into typed
 * completion events. Each public request method builds a parameter string and records which kind
 * of request is current. It then hands the address and parameters to a polling BackgroundWorker
 * through shared volatile fields, setting the ready flag last. The worker posts the request,
 * stores the response text, clears the flag and reports progress, which runs
 * HandleResultInMainThread; that method matches keywords in the page to pick the event and error
 * code. Only one pending request is held, so each call overwrites the shared fields and the
 * current request kind. The control can also save, read and delete a two-line login file under the
 * common documents folder.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.IO;

namespace GalvoRix
{
    /// <summary>
    /// Has no visible UI of its own. The constructor starts the background poller at once, and it
    /// keeps running until Close sets the stop flag.
    /// </summary>
    public class OnlineSoftRegCtrl : UserControl
    {
        /// <summary>
        /// The request methods set this after writing the address and parameters. The worker checks
        /// it on each poll and clears it once the post has finished. It is volatile because the UI
        /// thread writes it and the worker thread reads it.
        /// </summary>
        private volatile bool _isDataReady = false;
        /// <summary>
        /// Checked at the top of every worker loop pass. Close sets it to true, and the constructor
        /// resets it before the worker starts.
        /// </summary>
        private volatile bool _isStoppingProcessingThread = false;
        /// <summary>
        /// The numeric value of each member is used as an index into m_jspLink, so the member order
        /// must match the URL order. For example, RegisterSoftwareUdp is 4 and selects the fifth
        /// URL.
        /// </summary>
        private enum ProcessingFunctionTypes
        {
            AddNewCustomer,
            LoginSession,
            RegisterSoftware,
            ReRegisterSoftware,
            RegisterSoftwareUdp,
            ReTryUdpProduct
        }
        /// <summary>
        /// Pause in milliseconds between polls of _isDataReady, so a queued request can wait up to
        /// half a second before it is posted.
        /// </summary>
        private const int PROCESSING_THREAD_SLEEP_TIME_IN_MIN_SECOND = 500;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;

        private string m_dataFileName = "LoginInfo.dat";
        /// <summary>
        /// The folder path already ends with a separator, so appending m_dataFileName gives the
        /// full file path used by the Store, Read and Delete methods.
        /// </summary>
        private string m_dataFolderPath = EnvironmentManager.GetCommonDocumentsPath() + Path.DirectorySeparatorChar + "GalvoRix" + Path.DirectorySeparatorChar;

        /// <summary>
        /// Prefixes written in front of the login ID and password before each line is encrypted.
        /// ReadLoginInfoFromHDD strips them again after decrypting.
        /// </summary>
        private string LOGIN_ID_NAME = "loginID=";
        private string LOGIN_PASSWORD = "password=";

        /// <summary>
        /// Indexed by (int)ProcessingFunctionTypes. Adding or reordering entries here must be
        /// matched in that enum.
        /// </summary>
        private string[] m_jspLink = new string[] { 
                                                    "http://www.softreg.example/softreg/internalReg/customer/processreg.jsp", 
                                                    "http://www.softreg.example/softreg/internalReg/customer/processlogin.jsp", 
                                                    "http://www.softreg.example/softreg/internalReg/product/processproduct.jsp", 
                                                    "http://www.softreg.example/softreg/internalReg/product/processrenew.jsp",
                                                    "http://www.softreg.example/softreg/internalReg/product/processproductudp.jsp",
                                                    "http://www.softreg.example/softreg/internalReg/product/retryproductudp.jsp"
                                                  };

        /// <summary>
        /// The handlers are attached and WorkerReportsProgress is set before RunWorkerAsync.
        /// ReportProgress throws InvalidOperationException when WorkerReportsProgress is false, and
        /// the worker may post as soon as it starts.
        /// </summary>
        public OnlineSoftRegCtrl()
        {
            InitializeComponent();
            _isStoppingProcessingThread = false;
            m_processingBackgroudWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(m_processingBackgroudWorker_DoWork);
            m_processingBackgroudWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(m_processingBackgroudWorker_ProgressChanged);
            m_handleResultDelegate = new HandleResultDelegate(HandleResultInMainThread);
            m_processingBackgroudWorker.WorkerReportsProgress = true;
            // BackgroundWorker captures the current synchronization context here, so
            // ProgressChanged is raised on the creating UI thread when the control is built on
            // one.
            m_processingBackgroudWorker.RunWorkerAsync();
        }

        /// <summary>
        /// A field initializer runs before the constructor body, so this worker already exists when
        /// the constructor attaches its handlers.
        /// </summary>
        private System.ComponentModel.BackgroundWorker m_processingBackgroudWorker = new System.ComponentModel.BackgroundWorker();
        /// <summary>
        /// Raised once for each completed post through ReportProgress(100). The percentage is
        /// ignored, and the handler reads _httpResult and m_currentProcessingFunctionType as they
        /// are when it runs.
        /// </summary>
        void m_processingBackgroudWorker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            HandleResultInMainThread();
        }

        #region Properties

        /// <summary>
        /// Holds the sign-up data that AddNewCustomer turns into form fields. Strings start empty,
        /// the customer type starts as Others, both opt-ins start true, the reseller industry
        /// starts as CMS, and the end-user industry starts as BankingATM.
        /// </summary>
        public class CustomerInfo
        {
            /// <summary>
            /// Each value maps to one "industry" form value in AddNewCustomer. Only Others also
            /// sends the free text from ResellerIndustryOthers.
            /// </summary>
            public enum ResellerIndustryTypes
            {
                SecurityCCTV = 0, // Security / CCTV
                CMS = 1, // Central Monitoring Station
                ComputerNetworking = 2, // Computer Networking
                Telecommunications = 3, // Telecommunications
                Others = 4
            }
            /// <summary>
            /// Read only when CustomerType is Enduser. Others additionally sends
            /// EndUserIndustryOthers as industryOthers.
            /// </summary>
            public enum EndUserIndustryTypes
            {
                BankingATM = 0, // Banking / ATM
                Retail = 1, // Retail (Armored)
                PropertyManagement = 2, // Property Management
                Manufacturing = 3, // Manufacturing
                Logistics = 4, // Logistics
                Others = 5
            }
            /// <summary>
            /// Decides the "app" form value and which of the two industry enums AddNewCustomer
            /// reads. Others sends no industry fields at all.
            /// </summary>
            public enum CustomerTypes
            {
                Reseller = 0,
                Enduser = 1,
                Others = 2
            }

            private string m_loginID = "";
            public ResellerIndustryTypes ResellerIndustryType
            {
                get { return m_resellerIndustryType; }
                set { m_resellerIndustryType = value; }
            }
            public string ResellerIndustryOthers
            {
                get { return resellerIndustryOthers; }
                set { resellerIndustryOthers = value; }
            }
            public EndUserIndustryTypes EndUserIndustryType
            {
                get { return m_endUserIndustryType; }
                set { m_endUserIndustryType = value; }
            }
            public string EndUserIndustryOthers
            {
                get { return endUserIndustryOthers; }
                set { endUserIndustryOthers = value; }
            }
            private string m_password = "";
            private string m_salutation = "";
            private string m_firstName = "";
            private string m_lastName = "";
            private string m_eMail = "";
            private string m_companyName = "";
            private string m_address1 = "";
            private string m_address2 = "";
            private string m_address3 = "";
            private string m_country = "";
            private string m_phoneCountryCode = "";
            private string m_phoneAreaCode = "";
            private string m_phone = "";
            private string m_faxCountryCode = "";
            private string m_faxAreaCode = "";
            private string m_fax = "";
            private CustomerTypes m_customerType = CustomerTypes.Others;
            private bool m_recvNewSeltter = true;
            private bool m_recvNewProductAlert = true;
            private ResellerIndustryTypes m_resellerIndustryType = ResellerIndustryTypes.CMS;
            /// <summary>
            /// Has no initializer, so it starts at 0, which is BankingATM.
            /// </summary>
            private EndUserIndustryTypes m_endUserIndustryType;
            private string resellerIndustryOthers = "";
            private string endUserIndustryOthers = "";
            public string LoginID
            {
                get { return m_loginID; }
                set { m_loginID = value; }
            }
            public string Password
            {
                get { return m_password; }
                set { m_password = value; }
            }
            public string Salutation
            {
                get { return m_salutation; }
                set { m_salutation = value; }
            }
            public string FirstName
            {
                get { return m_firstName; }
                set { m_firstName = value; }
            }
            public string LastName
            {
                get { return m_lastName; }
                set { m_lastName = value; }
            }
            public string EMail
            {
                get { return m_eMail; }
                set { m_eMail = value; }
            }
            public string CompanyName
            {
                get { return m_companyName; }
                set { m_companyName = value; }
            }
            public string Address1
            {
                get { return m_address1; }
                set { m_address1 = value; }
            }
            public string Address2
            {
                get { return m_address2; }
                set { m_address2 = value; }
            }
            public string Address3
            {
                get { return m_address3; }
                set { m_address3 = value; }
            }
            public string Country
            {
                get { return m_country; }
                set { m_country = value; }
            }
            public string PhoneCountryCode
            {
                get { return m_phoneCountryCode; }
                set { m_phoneCountryCode = value; }
            }
            public string PhoneAreaCode
            {
                get { return m_phoneAreaCode; }
                set { m_phoneAreaCode = value; }
            }
            public string Phone
            {
                get { return m_phone; }
                set { m_phone = value; }
            }
            public string FaxCountryCode
            {
                get { return m_faxCountryCode; }
                set { m_faxCountryCode = value; }
            }
            public string FaxAreaCode
            {
                get { return m_faxAreaCode; }
                set { m_faxAreaCode = value; }
            }
            public string Fax
            {
                get { return m_fax; }
                set { m_fax = value; }
            }
            public CustomerTypes CustomerType
            {
                get { return m_customerType; }
                set { m_customerType = value; }
            }
            /// <summary>
            /// Sent as newsletter=Y or newsletter=N.
            /// </summary>
            public bool RecvNewSeltter
            {
                get { return m_recvNewSeltter; }
                set { m_recvNewSeltter = value; }
            }
            /// <summary>
            /// Sent as productInfo=Y or productInfo=N.
            /// </summary>
            public bool RecvNewProductAlert
            {
                get { return m_recvNewProductAlert; }
                set { m_recvNewProductAlert = value; }
            }
        }

        #endregion

        #region Events

        #region AddNewCustomer Event

        /// <summary>
        /// Besides None, HandleResultInMainThread chooses a value by searching the response page
        /// for specific sentences. InputParametersInvalid also covers a null response and any page
        /// that matches none of those sentences.
        /// </summary>
        public enum AddNewCustomerError
        {
            None = 0,
            InputParametersInvalid = 1,
            LoginIDHasBeenUsed = 2,
            LenghtOfPasswordIncorrect = 3,
            InvalidEmail = 4,
            EmailHasBeenUsed = 5
        }
        /// <summary>
        /// isOkey is true only together with AddNewCustomerError.None.
        /// </summary>
        public delegate void AddNewCustomerCompletedEvent(object sender, bool isOkey, AddNewCustomerError error);
        /// <summary>
        /// Backing delegate for the custom event accessors below. It is invoked only from
        /// HandleResultInMainThread, after a null check.
        /// </summary>
        private AddNewCustomerCompletedEvent OnAddNewCustomerCompleted;
        public event AddNewCustomerCompletedEvent OnAddNewCustomerCompletedEvent
        {
            add
            {
                OnAddNewCustomerCompleted += value;
            }
            remove
            {
                OnAddNewCustomerCompleted -= value;
            }
        }

        #endregion

        #region Login Event

        /// <summary>
        /// InputParametersInvalid is used for a null response. InvalidLoginIDAndPassword is used
        /// for any page that lacks the logged-in keyword, including transport error text from
        /// HttpPost.
        /// </summary>
        public enum LoginError
        {
            None = 0,
            InputParametersInvalid = 1,
            InvalidLoginIDAndPassword = 2,
            Unknown = 3
        }
        public delegate void LoginRemoteServerCompletedEvent(object sender, bool isOkey, LoginError error);
        private LoginRemoteServerCompletedEvent OnLoginRemoteServerCompleted;
        public event LoginRemoteServerCompletedEvent OnLoginRemoteServerCompletedEvent
        {
            add
            {
                OnLoginRemoteServerCompleted += value;
            }
            remove
            {
                OnLoginRemoteServerCompleted -= value;
            }
        }

        #endregion

        #region RegisterSoftware Event

        /// <summary>
        /// NeedReRegister, InvalidSerialNo and InvalidAuthCode come from the plain and UDP
        /// registration paths. DatabaseHasNoSerialNo, UDPHardwareCodeNotMatch and
        /// CustomerAlreadyExist are produced only on the UDP path.
        /// </summary>
        public enum SoftwareRegError
        {
            None = 0,
            InputParametersInvalid = 1,
            NotALoginedUser = 2,
            InvalidSerialNo = 3,
            InvalidAuthCode = 4,
            HasBeenRegistered = 5,
            NeedReRegister = 6,
            Unknown = 7,
            CustomerAlreadyExist = 8,
            DatabaseHasNoSerialNo = 9,
            UDPHardwareCodeNotMatch = 10
        }
        /// <summary>
        /// regCodeUdp is filled only on the UDP path and is "" otherwise. On the UDP path isOkey
        /// can be true while the error is InvalidAuthCode, so listeners should check error as well
        /// as isOkey.
        /// </summary>
        public delegate void RegisterSoftwareCompletedEvent(object sender, bool isOkey, string regCode, string regCodeUdp, SoftwareRegError error);
        private RegisterSoftwareCompletedEvent OnRegisterSoftwareCompleted;
        public event RegisterSoftwareCompletedEvent OnRegisterSoftwareCompletedEvent
        {
            add
            {
                OnRegisterSoftwareCompleted += value;
            }
            remove
            {
                OnRegisterSoftwareCompleted -= value;
            }
        }

        #endregion

        #region ReRegisterSoftware Event

        /// <summary>
        /// UnregCodeError is reported when the renew page still mentions the un-registration code.
        /// Unknown covers every other page without a registration code.
        /// </summary>
        public enum SoftwareReRegError
        {
            None = 0,
            InputParametersInvalid = 1,
            UnregCodeError = 2,
            Unknown = 3
        }
        /// <summary>
        /// regCode is the 19-character code cut from the response on success and "" on every
        /// failure.
        /// </summary>
        public delegate void ReRegisterSoftwareCompletedEvent(object sender, bool isOkey, string regCode, SoftwareReRegError error);
        private ReRegisterSoftwareCompletedEvent OnReRegisterSoftwareCompleted;
        public event ReRegisterSoftwareCompletedEvent OnReRegisterSoftwareCompletedEvent
        {
            add
            {
                OnReRegisterSoftwareCompleted += value;
            }
            remove
            {
                OnReRegisterSoftwareCompleted -= value;
            }
        }

        #endregion


        #endregion

        #region Threading Process

        /// <summary>
        /// Runs on the worker thread for the life of the control. Each pass posts at most one
        /// queued request and then sleeps, so requests are sent strictly one at a time.
        /// </summary>
        void m_processingBackgroudWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            while (!_isStoppingProcessingThread)
            {
                if (_isDataReady)
                {
                    // HttpPost returns a message string instead of throwing on WebException. The
                    // handler therefore gets non-null text that contains none of the success
                    // keywords and treats it as a failure.
                    _httpResult = HttpPost(_address, _parameters);
                    _address = "";
                    _parameters = "";
                    // The flag is cleared only after the address and parameters are reset, so a
                    // request queued from now on is picked up on the next pass.
                    _isDataReady = false;

                    // Raises ProgressChanged, which dispatches the stored _httpResult through
                    // HandleResultInMainThread.
                    m_processingBackgroudWorker.ReportProgress(100);
                }
                System.Threading.Thread.Sleep(PROCESSING_THREAD_SLEEP_TIME_IN_MIN_SECOND);
            }
        }

        /// <summary>
        /// Shared between the UI thread, which writes the address and parameters, and the worker,
        /// which writes the result.
        /// </summary>
        private volatile string _address = "";
        private volatile string _parameters = "";
        private volatile string _httpResult = "";

        #endregion Threading Process

        #region Web Access

        /// <summary>
        /// Returns true as soon as the request is queued, not when the server accepts it. The
        /// outcome arrives later through OnAddNewCustomerCompletedEvent, and false means an
        /// exception was caught and logged before queuing.
        /// </summary>
        public bool AddNewCustomer(CustomerInfo customerInfo)
        {
            try
            {
                // application
                string app = "reseller";
                // Stays empty for the Others customer type, so no industry fields are appended.
                string others = "";
                if (customerInfo.CustomerType == CustomerInfo.CustomerTypes.Reseller)
                {
                    app = "reseller";
                    // For example, a reseller whose type is Others, with ResellerIndustryOthers
                    // set to "Schools", yields "&industry=others&industryOthers=Schools".
                    switch (customerInfo.ResellerIndustryType)
                    {
                        case CustomerInfo.ResellerIndustryTypes.SecurityCCTV: // Security / CCTV
                            others = "&industry=security";
                            break;

                        case CustomerInfo.ResellerIndustryTypes.CMS: // Central Monitoring Station
                            others = "&industry=cms";
                            break;

                        case CustomerInfo.ResellerIndustryTypes.ComputerNetworking: // Computer Networking
                            others = "&industry=computer";
                            break;
 
                        case CustomerInfo.ResellerIndustryTypes.Telecommunications: // Telecommunications
                            others = "&industry=telecom";
                            break;

                        case CustomerInfo.ResellerIndustryTypes.Others: // Others
                            others = "&industry=others";
                            others += "&industryOthers=" + customerInfo.ResellerIndustryOthers;
                            break;
                    }
                }
                else if (customerInfo.CustomerType == CustomerInfo.CustomerTypes.Enduser)
                {
                    app = "enduser";
                    switch (customerInfo.EndUserIndustryType)
                    {
                        case CustomerInfo.EndUserIndustryTypes.BankingATM: // Banking / ATM
                            others = "&industry=banking";
                            break;

                        case CustomerInfo.EndUserIndustryTypes.Retail: // Retail (Armored)
                            others = "&industry=retail";
                            break;

                        case CustomerInfo.EndUserIndustryTypes.PropertyManagement: // Property Management
                            others = "&industry=property";
                            break;

                        case CustomerInfo.EndUserIndustryTypes.Manufacturing: // Manufacturing
                            others = "&industry=manufacturing";
                            break;

                        case CustomerInfo.EndUserIndustryTypes.Logistics: // Logistics
                            others = "&industry=logistics";
                            break;

                        case CustomerInfo.EndUserIndustryTypes.Others: // Others
                            others = "&industry=others";
                            others += "&industryOthers=" + customerInfo.EndUserIndustryOthers;
                            break;
                    }
                }
                else if (customerInfo.CustomerType == CustomerInfo.CustomerTypes.Others)
                {
                    // The Others customer type sends app=others and no industry fields.
                    app = "others";
                }

                // create parameters
                string parameters = "loginID=" + customerInfo.LoginID +
                                    "&password=" + customerInfo.Password +
                                    "&retypePassword=" + customerInfo.Password +
                                    "&salutation=" + customerInfo.Salutation +
                                    "&firstName=" + customerInfo.FirstName +
                                    "&lastName=" + customerInfo.LastName +
                                    "&email=" + customerInfo.EMail +
                                    "&retypeEmail=" + customerInfo.EMail +
                                    "&companyName=" + customerInfo.CompanyName +
                                    "&address1=" + customerInfo.Address1 +
                                    "&address2=" + customerInfo.Address2 +
                                    "&address3=" + customerInfo.Address3 +
                                    "&country=" + customerInfo.Country +
                                    "&phoneCountryCode=" + customerInfo.PhoneCountryCode +
                                    "&phoneAreaCode=" + customerInfo.PhoneAreaCode +
                                    "&phone=" + customerInfo.Phone +
                                    "&faxCountryCode=" + customerInfo.FaxCountryCode +
                                    "&faxAreaCode=" + customerInfo.FaxAreaCode +
                                    "&fax=" + customerInfo.Fax +
                                    "&app=" + app +
                                    "&newsletter=" + (customerInfo.RecvNewSeltter ? "Y" : "N") +
                                    "&productInfo=" + (customerInfo.RecvNewProductAlert ? "Y" : "N") +
                                    others +
                                    "&register=Register";

                // The request kind is set before the flag so the handler chooses the right events.
                // _isDataReady is set last so the worker never sees a flag without its address and
                // parameters.
                m_currentProcessingFunctionType = ProcessingFunctionTypes.AddNewCustomer;
                _address = m_jspLink[(int)m_currentProcessingFunctionType];
                _parameters = parameters;
                _isDataReady = true;
                return true;
            }
            catch (Exception ex)
            {
                MelveTix.AsyncLogWriter.logCatch(this, ex);
            }
            return false;
        }

        /// <summary>
        /// An empty ID or password returns false without queuing anything, so no completion event
        /// follows.
        /// </summary>
        public bool LoginRemoteServer(string loginID, string password)
        {
            try
            {
                if (String.IsNullOrEmpty(loginID) || String.IsNullOrEmpty(password))
                {
                    return false;
                }

                // Only the login ID is written to the log.
                MelveTix.AsyncLogWriter.logMessage(this, "LoginRemoteServer, loginID=" + loginID);

                string parameters = "loginID=" + loginID + "&password=" + password;

                m_currentProcessingFunctionType = ProcessingFunctionTypes.LoginSession;
                _address = m_jspLink[(int)m_currentProcessingFunctionType];
                _parameters = parameters;
                _isDataReady = true;
                return true;
            }
            catch (Exception ex)
            {
                MelveTix.AsyncLogWriter.logCatch(this, ex);
            }
            return false;
        }

        /// <summary>
        /// serialNo and authCode are required. Any udpHardwareCode other than "" selects the UDP
        /// page and its parsing; null counts as non-empty here and sends an empty udpHardwareCode
        /// field.
        /// </summary>
        public bool RegisterSoftware(string serialNo, string authCode, string udpHardwareCode)
        {
            try
            {
                if (String.IsNullOrEmpty(serialNo) || String.IsNullOrEmpty(authCode))
                {
                    return false;
                }
                MelveTix.AsyncLogWriter.logMessage(this, "RegisterSoftware, serialNo=" + serialNo);

                string parameters = "serialNo=" + serialNo + "&authCode=" + authCode;

                if (udpHardwareCode != "")
                {
                    parameters += "&udpHardwareCode=" + udpHardwareCode;
                    m_currentProcessingFunctionType = ProcessingFunctionTypes.RegisterSoftwareUdp;
                }
                else
                {
                    m_currentProcessingFunctionType = ProcessingFunctionTypes.RegisterSoftware;
                }

                _address = m_jspLink[(int)m_currentProcessingFunctionType];
                _parameters = parameters;
                _isDataReady = true;
                return true;
            }
            catch (Exception ex)
            {
                MelveTix.AsyncLogWriter.logCatch(this, ex);
            }
            return false;
        }

        /// <summary>
        /// All three codes must be non-empty. The renew=Renew field is appended to every
        /// re-registration request.
        /// </summary>
        public bool ReRegisterSoftware(string serialNo, string authCode, string unregCode)
        {
            try
            {
                if (String.IsNullOrEmpty(serialNo) || String.IsNullOrEmpty(authCode) || String.IsNullOrEmpty(unregCode))
                {
                    return false;
                }
                MelveTix.AsyncLogWriter.logMessage(this, "ReRegisterSoftware, serialNo=" + serialNo);

                string parameters = "serialNo=" + serialNo + "&authCode=" + authCode + "&unregCode=" + unregCode + "&renew=Renew";

                m_currentProcessingFunctionType = ProcessingFunctionTypes.ReRegisterSoftware;
                _address = m_jspLink[(int)m_currentProcessingFunctionType];
                _parameters = parameters;
                _isDataReady = true;
                return true;
            }
            catch (Exception ex)
            {
                MelveTix.AsyncLogWriter.logCatch(this, ex);
            }
            return false;
        }

        // Cookie container
        public static CookieContainer m_cookieContainer = new CookieContainer();

        /// <summary>
        /// These markers are matched against the response page with case-sensitive String.IndexOf,
        /// so they must match the server's HTML text exactly.
        /// </summary>
        private string NEW_CUSTOMER_ADDED_KEYWORD = "Customer Registration Complete";
        private string LOGINED_KEYWORD = "Register for your monitoring";
        /// <summary>
        /// The registration code is read as the 19 characters that follow this marker. The UDP path
        /// uses AUTH_CODE_GOT_KEYWORD_FOR_UDP instead.
        /// </summary>
        private string AUTH_CODE_GOT_KEYWORD = "Registration Code&nbsp;&nbsp;: ";
        private string AUTH_CODE_GOT_KEYWORD_FOR_UDP = "Registration Code:</b></td><td><b>"; // for udp
        private string UNREG_CODE_REQUIRED_KEYWORD = "un-registration code";
        private string UDP_HARDWARE_CODE_NOT_MATCH = "Your hardware code is not match!";
        /// <summary>
        /// The UDP code is read from the end of this marker up to the next "&lt;/b&gt;", so its
        /// length can vary.
        /// </summary>
        private string UDP_AUTH_CODE_GOT_KEYWORD = "UDP Registration Code:</b></td><td rowspan=\"5\"><b>";
        private string INVALID_SERIAL_NO = "Invalid Serial No.";

        // Send a HTTP post to a specific URI.
        private string HttpPost(string urlAddress, string parameters)
        {
            // Only the URL is logged, not the parameters.
            MelveTix.AsyncLogWriter.logMessage(this, "HttpPost, urlAddress=" + urlAddress);

            WebRequest req = WebRequest.Create(urlAddress);
            HttpWebRequest httpReq = (HttpWebRequest)req;
            // The static container is shared by every instance. Cookies set by the login post are
            // therefore sent again with later registration posts.
            httpReq.CookieContainer = m_cookieContainer;
            httpReq.ContentType = "application/x-www-form-urlencoded";
            httpReq.Method = "POST";

            // Encoding.ASCII replaces characters outside the ASCII range with '?', so those
            // characters in the parameters reach the server as '?'.
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(parameters);

            Stream os = null;
            try
            {
                // send the data
                httpReq.ContentLength = bytes.Length;   // We need to count how many bytes we're sending
                // ContentLength is set before this call because HttpWebRequest needs the body
                // length before it opens the request stream.
                os = httpReq.GetRequestStream();
                os.Write(bytes, 0, bytes.Length);
            }
            catch (WebException ex)
            {
                // The finally block still closes any stream that was opened. The caller receives
                // this text in place of a page.
                return "HttpPost: Response error=" + ex.Message;
            }
            finally
            {
                if (os != null)
                {
                    os.Close();
                }
            }

            // Get response
            try
            {
                // GetResponse throws WebException for error HTTP status codes too, so those pages
                // come back as the error message text below and not as their body.
                WebResponse webResponse = httpReq.GetResponse();
                // A null return is the only way _httpResult becomes null, which triggers the null
                // branches in HandleResultInMainThread.
                if (webResponse == null)
                    return null;

                StreamReader sr = new StreamReader(webResponse.GetResponseStream());
                // The whole body is read and trimmed. The keyword searches then run over this full
                // text.
                return sr.ReadToEnd().Trim();
            }
            catch (WebException ex)
            {
                return "HttpPost: Response error=" + ex.Message;
            }
        }

        #endregion Web Access

        private delegate void HandleResultDelegate();
        private HandleResultDelegate m_handleResultDelegate = null;
        /// <summary>
        /// Defaults to AddNewCustomer. Each request method overwrites it before queuing, and the
        /// handler reads it when the result arrives.
        /// </summary>
        private ProcessingFunctionTypes m_currentProcessingFunctionType = ProcessingFunctionTypes.AddNewCustomer;
        /// <summary>
        /// Called from ProgressChanged after each post. It switches on the request kind, handles a
        /// null result first, then tests the keywords in a fixed order where the first match wins
        /// and exactly one event is raised per branch. The kind ReTryUdpProduct has no case here,
        /// so no event is raised for it.
        /// </summary>
        private void HandleResultInMainThread()
        {
            switch (m_currentProcessingFunctionType)
            {
                case ProcessingFunctionTypes.AddNewCustomer: // Add New Customer
                    {
                        if (_httpResult == null)
                        {
                            MelveTix.AsyncLogWriter.logMessage(this, "AddNewCustomer, Fail result=null");
                            if (OnAddNewCustomerCompleted != null)
                            {
                                OnAddNewCustomerCompleted(this, false, AddNewCustomerError.InputParametersInvalid);
                            }
                        }
                        else
                        {
                            // Success is checked first, so a page containing both the completion
                            // text and an error sentence reports success.
                            if (_httpResult.IndexOf(NEW_CUSTOMER_ADDED_KEYWORD) >= 0)
                            {
                                if (OnAddNewCustomerCompleted != null)
                                {
                                    OnAddNewCustomerCompleted(this, true, AddNewCustomerError.None);
                                }
                            }
                            else if (_httpResult.IndexOf("Your login ID has been used by somebody") >= 0)
                            {
                                if (OnAddNewCustomerCompleted != null)
                                {
                                    OnAddNewCustomerCompleted(this, false, AddNewCustomerError.LoginIDHasBeenUsed);
                                }
                            }
                            else if (_httpResult.IndexOf("The length of password must be at least 6 characters") >= 0)
                            {
                                if (OnAddNewCustomerCompleted != null)
                                {
                                    OnAddNewCustomerCompleted(this, false, AddNewCustomerError.LenghtOfPasswordIncorrect);
                                }
                            }
                            else if (_httpResult.IndexOf("Existing email address, please try again!") >= 0)
                            {
                                if (OnAddNewCustomerCompleted != null)
                                {
                                    OnAddNewCustomerCompleted(this, false, AddNewCustomerError.EmailHasBeenUsed);
                                }
                            }
                            else
                            {
                                MelveTix.AsyncLogWriter.logMessage(this, "AddNewCustomer error");
                                if (OnAddNewCustomerCompleted != null)
                                {
                                    OnAddNewCustomerCompleted(this, false, AddNewCustomerError.InputParametersInvalid);
                                }
                            }
                        }
                        break;
                    }
                case ProcessingFunctionTypes.LoginSession: // Login Session
                    {
                        if (_httpResult == null)
                        {
                            MelveTix.AsyncLogWriter.logMessage(this, "LoginRemoteServer, Fail result=null");
                            if (OnLoginRemoteServerCompleted != null)
                            {
                                OnLoginRemoteServerCompleted(this, false, LoginError.InputParametersInvalid);
                            }
                        }
                        else
                        {
                            // Login is judged only by the presence of this keyword. Any other
                            // page, including transport errors, is reported as a wrong ID or
                            // password.
                            if (_httpResult.IndexOf(LOGINED_KEYWORD) >= 0)
                            {
                                if (OnLoginRemoteServerCompleted != null)
                                {
                                    OnLoginRemoteServerCompleted(this, true, LoginError.None);
                                }
                            }
                            else
                            {
                                MelveTix.AsyncLogWriter.logMessage(this, "LoginRemoteServer, lncorrect loginID");
                                if (OnLoginRemoteServerCompleted != null)
                                {
                                    OnLoginRemoteServerCompleted(this, false, LoginError.InvalidLoginIDAndPassword);
                                }
                            }
                        }
                        break;
                    }
                // Handles the reply from the UDP registration page, which can carry a standard
                // code and a separate UDP code.
                case ProcessingFunctionTypes.RegisterSoftwareUdp:
                    {
                        if (_httpResult == null)
                        {
                            MelveTix.AsyncLogWriter.logMessage(this, "RegisterSoftware, Fail result=null");
                            if (OnRegisterSoftwareCompleted != null)
                            {
                                OnRegisterSoftwareCompleted(this, false, "", "", SoftwareRegError.InputParametersInvalid);
                            }
                        }
                        else
                        {
                            // write to file
                            try
                            {
                                // Saves the raw reply as an HTML file whose name carries a
                                // day_month_year_hour_minute_second stamp. Write errors are
                                // swallowed so result handling continues.
                                File.WriteAllText(EnvironmentManager.GetCommonDocumentsPath() + Path.DirectorySeparatorChar + "GalvoRix" + Path.DirectorySeparatorChar + "RegisterUdpHTML" + DateTime.Now.ToString("dd_MM_yyyy_HH_mm_ss") + ".html", _httpResult);
                            }
                            catch
                            { 
                            }

                            // acquire the auth code (new one)
                            string regCode = "";
                            string regCodeUdp = "";
                            int index = _httpResult.IndexOf(AUTH_CODE_GOT_KEYWORD_FOR_UDP);
                            if (index >= 0)
                            {
                                // Takes exactly 19 characters after the marker, so the page must
                                // hold at least that many characters past it.
                                regCode = _httpResult.Substring(index + AUTH_CODE_GOT_KEYWORD_FOR_UDP.Length, 19);
                                int iUdpStart = _httpResult.IndexOf(UDP_AUTH_CODE_GOT_KEYWORD);
                                if (iUdpStart >= 0)
                                {
                                    int iUdpEnd = _httpResult.IndexOf("</b>", iUdpStart + UDP_AUTH_CODE_GOT_KEYWORD.Length);
                                    if (iUdpEnd >= 0 && iUdpEnd > iUdpStart)
                                    {
                                        // For example, if the marker ends at index 100 and "</b>"
                                        // is found at 112, the length is 112 - 100 = 12, and the
                                        // code is characters 100 to 111.
                                        regCodeUdp = _httpResult.Substring(iUdpStart + UDP_AUTH_CODE_GOT_KEYWORD.Length, iUdpEnd - (iUdpStart + UDP_AUTH_CODE_GOT_KEYWORD.Length));
                                    }
                                }

                                MelveTix.AsyncLogWriter.logMessage(this, "RegisterUdpSoftware, regCode=" + regCode);
                                MelveTix.AsyncLogWriter.logMessage(this, "RegisterUdpSoftware, regCodeUdp=" + regCodeUdp);

                                if (OnRegisterSoftwareCompleted != null)
                                {
                                    // Both codes are needed for None. If either is empty, isOkey
                                    // is still true but the error is InvalidAuthCode.
                                    if (regCode != "" && regCodeUdp != "")
                                    {
                                        OnRegisterSoftwareCompleted(this, true, regCode, regCodeUdp, SoftwareRegError.None);
                                    }
                                    else
                                    {
                                        OnRegisterSoftwareCompleted(this, true, regCode, regCodeUdp, SoftwareRegError.InvalidAuthCode); // regard as invalid auth code when a code is not retrieved
                                    }
                                }
                            }
                            else
                            {
                                // check if customer need re-registration
                                int indexUnreg = _httpResult.IndexOf(UNREG_CODE_REQUIRED_KEYWORD);
                                // All three markers are searched up front. The if chain then gives
                                // priority to the un-registration prompt, then the invalid serial,
                                // then the hardware mismatch.
                                int indexUdpNotMatch = _httpResult.IndexOf(UDP_HARDWARE_CODE_NOT_MATCH);
                                int indexInvalidSerialNo = _httpResult.IndexOf(INVALID_SERIAL_NO);

                                if (indexUnreg >= 0) // customer type = reprint label
                                {
                                    MelveTix.AsyncLogWriter.logMessage(this, "RegisterSoftware, need to re-register");
                                    if (OnRegisterSoftwareCompleted != null)
                                    {
                                        OnRegisterSoftwareCompleted(this, false, "", "", SoftwareRegError.NeedReRegister);
                                    }
                                }
                                else if (indexInvalidSerialNo >= 0) // invalid serial no
                                {
                                    MelveTix.AsyncLogWriter.logMessage(this, "RegisterSoftware, udp invalid serial no., not in database");
                                    if (OnRegisterSoftwareCompleted != null)
                                    {
                                        OnRegisterSoftwareCompleted(this, false, "", "", SoftwareRegError.DatabaseHasNoSerialNo);
                                    }
                                }
                                else if (indexUdpNotMatch >= 0) // udp hardware code not match
                                {
                                    MelveTix.AsyncLogWriter.logMessage(this, "RegisterSoftware, udp hardware code not match");
                                    if (OnRegisterSoftwareCompleted != null)
                                    {
                                        OnRegisterSoftwareCompleted(this, false, "", "", SoftwareRegError.UDPHardwareCodeNotMatch);
                                    }
                                }
                                else
                                {
                                    // A page with none of the markers, including HttpPost error
                                    // text, is reported as CustomerAlreadyExist.
                                    MelveTix.AsyncLogWriter.logMessage(this, "Others");
                                    if (OnRegisterSoftwareCompleted != null)
                                    {
                                        OnRegisterSoftwareCompleted(this, false, "", "", SoftwareRegError.CustomerAlreadyExist);
                                    }
                                }
                            }
                        }
                        break;
                    }
                // Handles the reply from the plain registration page, where only the standard code
                // is extracted.
                case ProcessingFunctionTypes.RegisterSoftware: // Register Software
                    {
                        if (_httpResult == null)
                        {
                            MelveTix.AsyncLogWriter.logMessage(this, "RegisterSoftware, Fail result=null");
                            if (OnRegisterSoftwareCompleted != null)
                            {
                                OnRegisterSoftwareCompleted(this, false, "", "", SoftwareRegError.InputParametersInvalid);
                            }
                        }
                        else
                        {
                            // acquire the auth code (new one)
                            string regCode = "";
                            // Uses the non-UDP marker. The UDP markers are not checked in this
                            // branch.
                            int index = _httpResult.IndexOf(AUTH_CODE_GOT_KEYWORD);
                            if (index >= 0)
                            {
                                regCode = _httpResult.Substring(index + AUTH_CODE_GOT_KEYWORD.Length, 19);
                                MelveTix.AsyncLogWriter.logMessage(this, "RegisterSoftware, regCode=" + regCode);
                                if (OnRegisterSoftwareCompleted != null)
                                {
                                    OnRegisterSoftwareCompleted(this, true, regCode, "", SoftwareRegError.None);
                                }
                            }
                            else
                            {
                                // check if customer need re-registration
                                int indexUnreg = _httpResult.IndexOf(UNREG_CODE_REQUIRED_KEYWORD);
                                if (indexUnreg >= 0) // customer type = reprint label
                                {
                                    MelveTix.AsyncLogWriter.logMessage(this, "RegisterSoftware, need to re-register");
                                    if (OnRegisterSoftwareCompleted != null)
                                    {
                                        OnRegisterSoftwareCompleted(this, false, "", "", SoftwareRegError.NeedReRegister);
                                    }
                                }
                                else // invalid serial no
                                {
                                    MelveTix.AsyncLogWriter.logMessage(this, "RegisterSoftware, lnvalid serial no.");
                                    if (OnRegisterSoftwareCompleted != null)
                                    {
                                        OnRegisterSoftwareCompleted(this, false, "", "", SoftwareRegError.InvalidSerialNo);
                                    }
                                }
                            }
                        }
                        break;
                    }
                // Reads the renew page's reply with the same marker and the same 19-character
                // extraction as plain registration.
                case ProcessingFunctionTypes.ReRegisterSoftware: // Re-Register Software
                    {
                        if (_httpResult == null)
                        {
                            MelveTix.AsyncLogWriter.logMessage(this, "ReRegisterSoftware, Fail result=null");
                            if (OnReRegisterSoftwareCompleted != null)
                            {
                                OnReRegisterSoftwareCompleted(this, false, "", SoftwareReRegError.InputParametersInvalid);
                            }
                        }
                        else
                        {
                            // acquire the auth code (new one)
                            string regCode = "";
                            int index = _httpResult.IndexOf(AUTH_CODE_GOT_KEYWORD);
                            if (index >= 0)
                            {
                                regCode = _httpResult.Substring(index + AUTH_CODE_GOT_KEYWORD.Length, 19);
                                MelveTix.AsyncLogWriter.logMessage(this, "ReRegisterSoftware, regCode=" + regCode);
                                if (OnReRegisterSoftwareCompleted != null)
                                {
                                    OnReRegisterSoftwareCompleted(this, true, regCode, SoftwareReRegError.None);
                                }
                            }
                            else
                            {
                                // check if customer need re-registration
                                int indexUnreg = _httpResult.IndexOf(UNREG_CODE_REQUIRED_KEYWORD);
                                // If the page still mentions the un-registration code after a
                                // renew attempt, the supplied unregCode was not accepted.
                                if (indexUnreg >= 0) // customer type = reprint label
                                {
                                    MelveTix.AsyncLogWriter.logMessage(this, "RegisterSoftware, UnregCodeError");
                                    if (OnReRegisterSoftwareCompleted != null)
                                    {
                                        OnReRegisterSoftwareCompleted(this, false, "", SoftwareReRegError.UnregCodeError);
                                    }
                                }
                                else
                                {
                                    MelveTix.AsyncLogWriter.logMessage(this, "ReRegisterSoftware, Unknown");
                                    if (OnReRegisterSoftwareCompleted != null)
                                    {
                                        OnReRegisterSoftwareCompleted(this, false, "", SoftwareReRegError.Unknown);
                                    }
                                }
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Close the comms
        /// </summary>
        public void Close()
        {
            // Only sets the flag. The worker leaves its loop after the current sleep, up to 500
            // ms, and a queued request it has not yet picked up is never posted.
            _isStoppingProcessingThread = true;
        }

        /// <summary>
        /// Replaces any existing file with two lines, each holding the prefix and value passed
        /// through Encryption.Encrypt. Returns false after logging if any step throws, for example
        /// when the folder does not exist.
        /// </summary>
        public bool StoreLoginInfoToHDD(string loginID, string password)
        {
            string fullPathFileName = m_dataFolderPath + m_dataFileName;
            try
            {
                if (File.Exists(fullPathFileName))
                {
                    File.Delete(fullPathFileName);
                }

                Encryption encryption = new Encryption();

                System.IO.FileInfo fi = new System.IO.FileInfo(fullPathFileName);
                using (StreamWriter sw = fi.CreateText())
                {
                    sw.WriteLine(encryption.Encrypt(LOGIN_ID_NAME + loginID)); // the 1st line is login ID
                    sw.WriteLine(encryption.Encrypt(LOGIN_PASSWORD + password)); // the 2nd line is password
                }
                return true;
            }
            catch (Exception ex)
            {
                MelveTix.AsyncLogWriter.logCatch(this, ex);
            }
            return false;
        }
        /// <summary>
        /// Returns false and leaves both ref arguments unchanged when the file is absent. Line one
        /// must hold the login ID and line two the password, each with its prefix.
        /// </summary>
        public bool ReadLoginInfoFromHDD(ref string loginID, ref string password)
        {
            string fullPathFileName = m_dataFolderPath + m_dataFileName;
            try
            {
                if (File.Exists(fullPathFileName))
                {
                    Encryption encryption = new Encryption();

                    using (StreamReader sr = File.OpenText(fullPathFileName))
                    {
                        loginID = encryption.Decrypt(sr.ReadLine());
                        // Keeps the text after the prefix. For example, "loginID=abc123" gives a
                        // start of 0 + 8 = 8 and a length of 14 - 8 = 6, which yields "abc123".
                        loginID = loginID.Substring(loginID.IndexOf(LOGIN_ID_NAME) + LOGIN_ID_NAME.Length, loginID.Length - (loginID.IndexOf(LOGIN_ID_NAME) + LOGIN_ID_NAME.Length));
                        password = encryption.Decrypt(sr.ReadLine());
                        // Same prefix stripping as for the login ID, using "password=".
                        password = password.Substring(password.IndexOf(LOGIN_PASSWORD) + LOGIN_PASSWORD.Length, password.Length - (password.IndexOf(LOGIN_PASSWORD) + LOGIN_PASSWORD.Length));
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                MelveTix.AsyncLogWriter.logCatch(this, ex);
            }
            return false;
        }
        /// <summary>
        /// Returns true whether or not the file existed, and false only if the delete throws.
        /// </summary>
        public bool DeleteLoginInfoFromHDD()
        {
            string fullPathFileName = m_dataFolderPath + m_dataFileName;
            try
            {
                if (File.Exists(fullPathFileName))
                {
                    File.Delete(fullPathFileName);
                }
                return true;
            }
            catch (Exception ex)
            {
                MelveTix.AsyncLogWriter.logCatch(this, ex);
            }
            return false;
        }

        /// <summary>
        /// Disposes the designer component container before handing off to the base UserControl
        /// disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a single hidden label docked to fill the control, so the control draws no visible
        /// content.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(175, 188);
            this.label1.TabIndex = 0;
            this.label1.Visible = false;
            // 
            // OnlineSoftRegCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "OnlineSoftRegCtrl";
            this.Size = new System.Drawing.Size(175, 188);
            this.ResumeLayout(false);
        }
    }
}
