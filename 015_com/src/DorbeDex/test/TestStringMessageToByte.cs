/*
 * Checks how a string message is split into numbered segments. ToByteArray(n) must return a buffer
 * whose first byte is n, followed by UTF-8 text matching the value from character 7 × n onward.
 */
using NUnit.Framework;
using System.Text;
using com.callevio.joy.can;

namespace DorbeDex.test
{
    [TestFixture]
    class TestStringMessageToByte
    {
        [Test]
        public void TestStringSingle()
        {
            CANString strvar = new CANString(20);
            strvar.VariableValue = "CF0-34F-S22KH-2";
            CANMessageString builder = new CANMessageString(strvar);
            byte[] buffer = builder.ToByteArray(0);
            Assert.IsTrue(buffer.Length > 0);
            Assert.AreEqual(0, buffer[0]);
            UTF8Encoding e = new UTF8Encoding();
            string s = e.GetString(buffer, 1, buffer.Length - 1);
            Assert.AreEqual(s, strvar.VariableValue.Substring(0, buffer.Length - 1));
            buffer = builder.ToByteArray(1);
            Assert.AreEqual(1, buffer[0]);
            Assert.IsTrue(buffer.Length > 0);
            s = e.GetString(buffer, 1, buffer.Length - 1);
            // Segment 1 starts at character 7 of "CF0-34F-S22KH-2", so its text must be a prefix
            // of "-S22KH-2".
            Assert.AreEqual(s, strvar.VariableValue.Substring(7, buffer.Length - 1));
            buffer = builder.ToByteArray(2);
            Assert.IsTrue(buffer.Length > 0);
            Assert.AreEqual(2, buffer[0]);
            s = e.GetString(buffer, 1, buffer.Length - 1);
            // Only "2" remains at offset 14 of the 15-character value, so this Substring succeeds
            // only if buffer 2 carries at most one text byte.
            Assert.AreEqual(s, strvar.VariableValue.Substring(14, buffer.Length - 1));
        }
    }
}
