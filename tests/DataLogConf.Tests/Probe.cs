using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;
using WCF;
namespace DataLogConf.Tests
{
    public partial class DataLogConfTests
    {
        [Test]
        public void ZProbeMachines()
        {
            string r = "none";
            var t = new Thread(() => { try {
                var f = new Form(); f.Show();
                var c = new DataloggerClient(address, "Admin", "Admin"); c.ServerUp(); r = "up;";
                c.UploadCAN_M(new byte[] { 60, 97, 47, 62 }, "Hauler", "H1", "P1"); r += "upl;";
                r += string.Join(",", c.GetMachines().Select(x => x.Serial)); r += "|" + string.Join(",", c.GetMachines().Select(x => x.Serial));
                r += ";" + c.GetCanDefinition("Hauler", "H1", "P1").Length;
              } catch (Exception e) { r += e.ToString(); } });
            t.SetApartmentState(ApartmentState.STA); t.Start();
            Console.WriteLine("joined " + t.Join(30000) + " " + r);
        }
    }
}
