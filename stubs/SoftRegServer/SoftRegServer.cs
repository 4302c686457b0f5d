// Stands in for the vendor's registration server (http://www.softreg.example/softreg/...) that
// OnlineSoftRegCtrl posts its forms to: customer sign-up and sign-in against accounts kept in memory;
// as a licence server stand-in it refuses every product registration and never answers a registration code.
// The program reaches it through http_proxy=http://127.0.0.1:PORT.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SoftReg
{
    public class SoftRegServer
    {
        private TcpListener m_listener;
        private Thread m_thread;
        private Dictionary<string, string> m_passwords = new Dictionary<string, string>(); // login ID -> password
        private List<string> m_emails = new List<string>();

        public SoftRegServer(int port)
        {
            m_listener = new TcpListener(IPAddress.Loopback, port);
        }

        public void Start()
        {
            m_listener.Start();
            m_thread = new Thread(Serve);
            m_thread.IsBackground = true;
            m_thread.Start();
        }

        public void Stop()
        {
            m_listener.Stop();
            m_thread.Join();
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = m_listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return; // stopped
                }
                catch (ObjectDisposedException)
                {
                    return; // stopped
                }
                using (client)
                {
                    try
                    {
                        client.ReceiveTimeout = 5000;
                        Answer(client.GetStream());
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("request failed: " + ex.Message);
                    }
                }
            }
        }

        // Reads one request and answers it; ISO-8859-1 keeps one char per byte, so Content-Length counts chars.
        private void Answer(NetworkStream stream)
        {
            Encoding latin1 = Encoding.GetEncoding(28591);
            StreamReader reader = new StreamReader(stream, latin1);
            string[] requestLine = reader.ReadLine().Split(' ');
            int contentLength = 0;
            bool expectContinue = false;
            string line;
            while (!String.IsNullOrEmpty(line = reader.ReadLine()))
            {
                int colon = line.IndexOf(':');
                string name = line.Substring(0, colon).Trim().ToLowerInvariant();
                string value = line.Substring(colon + 1).Trim();
                if (name == "content-length")
                {
                    contentLength = Int32.Parse(value);
                }
                else if (name == "expect" && value.ToLowerInvariant() == "100-continue")
                {
                    expectContinue = true;
                }
            }
            if (expectContinue)
            {
                byte[] goOn = latin1.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                stream.Write(goOn, 0, goOn.Length);
            }
            // Only a body sized by Content-Length is read. A chunked request, which HTTP allows
            // without Content-Length, is taken here as an empty form.
            char[] body = new char[contentLength];
            int done = 0;
            while (done < contentLength)
            {
                int read = reader.Read(body, done, contentLength - done);
                if (read == 0)
                {
                    throw new IOException("connection closed in the body");
                }
                done += read;
            }

            string target = requestLine[1];
            string path = target.StartsWith("http://") ? new Uri(target).AbsolutePath : target;
            string status = "200 OK";
            string page = Page(path, ReadForm(new string(body)));
            if (page == null)
            {
                status = "404 Not Found";
                page = "Not Found";
            }
            Console.WriteLine(requestLine[0] + " " + path + " -> " + page);

            // No Content-Length: the page ends where the connection closes. OnlineSoftRegCtrl.HttpPost never closes
            // its response, and Mono frees the connection (two per host) only when it reads to the connection's end,
            // so with a Content-Length its third post would wait forever.
            byte[] answer = latin1.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/html\r\nConnection: close\r\n\r\n<html><body>" + page + "</body></html>");
            stream.Write(answer, 0, answer.Length);
        }

        // The client does not url-encode its values, so they are taken as they come.
        private static Dictionary<string, string> ReadForm(string body)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&'))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                {
                    form[pair.Substring(0, equals)] = pair.Substring(equals + 1);
                }
            }
            return form;
        }

        private static string Field(Dictionary<string, string> form, string name)
        {
            string value;
            return form.TryGetValue(name, out value) ? value : "";
        }

        // The phrases are the ones OnlineSoftRegCtrl looks for.
        private string Page(string path, Dictionary<string, string> form)
        {
            switch (path)
            {
                case "/softreg/internalReg/customer/processreg.jsp":
                    {
                        string loginID = Field(form, "loginID");
                        string password = Field(form, "password");
                        string email = Field(form, "email");
                        if (m_passwords.ContainsKey(loginID))
                        {
                            return "Your login ID has been used by somebody, please choose another one.";
                        }
                        if (password.Length < 6)
                        {
                            return "The length of password must be at least 6 characters.";
                        }
                        if (m_emails.Contains(email))
                        {
                            return "Existing email address, please try again!";
                        }
                        m_passwords[loginID] = password;
                        m_emails.Add(email);
                        return "Customer Registration Complete";
                    }
                case "/softreg/internalReg/customer/processlogin.jsp":
                    {
                        string password;
                        if (m_passwords.TryGetValue(Field(form, "loginID"), out password) && password == Field(form, "password"))
                        {
                            return "Register for your monitoring software below.";
                        }
                        return "Invalid login ID or password.";
                    }
                case "/softreg/internalReg/product/processproduct.jsp":
                case "/softreg/internalReg/product/processproductudp.jsp":
                case "/softreg/internalReg/product/processrenew.jsp":
                case "/softreg/internalReg/product/retryproductudp.jsp":
                    return "Invalid Serial No.";
            }
            return null;
        }

        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: mono SoftRegServer.exe <port>");
                return 1;
            }
            SoftRegServer server = new SoftRegServer(Int32.Parse(args[0]));
            server.Start();
            Console.WriteLine("SoftRegServer listening on 127.0.0.1:" + args[0]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
