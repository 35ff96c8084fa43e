using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Abaki.Core.Dal;
using Abaki.Core.Setting;
using Xunit;

// The host program's state is shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MediSecureProxy.Tests
{
    /// <summary>
    /// Does the host program's part: the user, doctor, patient and settings it sets.
    /// </summary>
    static class Host
    {
        internal static void Set(int port)
        {
            RecallGlobalSetting.Instance.MediServerName = "127.0.0.1";
            RecallGlobalSetting.Instance.MediPortName = port.ToString();
            RecallGlobalSetting.Instance.MediActivatedSiteNumber = "SITE01";
            ClinNetSetting.ClinNetGlobalSetting.Instance.MedClaimsCustomerID = "ABC12";
            GlobalInfo.UserInfo = new UserInfo { Name = "Reception" };
            GlobalInfo.CurrentDoctor = new Doctor { PrescriberNum = "12345", SurName = "Jones" };
            GlobalInfo.CurrentPatient = new Patient { SurName = "Smith", ResidentAddress = FullAddress() };
        }

        internal static Address FullAddress()
        {
            return new Address { StreetAddress = "1 High St", Suburb = "Carlton", State = "VIC", Postcode = "3053" };
        }

        /// <summary>
        /// Runs the check while a timer closes the message box it opens; gives the box's text, or
        /// null when none opened.
        /// </summary>
        internal static string Warning(Func<bool> check, out bool result)
        {
            string text = null;
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        text = (string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                        form.Close();
                    }
                };
                timer.Start();
                result = check();
            }
            return text;
        }
    }

    /// <summary>
    /// The exchange stand-in, started for a test class on a free port.
    /// </summary>
    public class Exchange : IDisposable
    {
        readonly Process _process;

        public int Port { get; }

        public Exchange()
        {
            _process = Process.Start(new ProcessStartInfo("mono", "MediSecureExchange.exe 0")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            });
            string line = _process.StandardOutput.ReadLine();
            Port = int.Parse(line.Substring(line.LastIndexOf(':') + 1));
        }

        public void Dispose()
        {
            _process.Kill();
        }
    }
}
