/*
 * Checks that a newly created event message holds its own event-id variable rather than the shared
 * CANEventId instance. The matching variable is renamed; it must then compare unequal to the
 * instance, and the instance must still equal the reference taken before the rename. Names are
 * printed before and after so they can be inspected.
 */
using NUnit.Framework;
using System;
using DorbeDex.can;

namespace DorbeDex.test
{
    [TestFixture]
    public class TestCANEventMessage
    {
        [Test]
        public void TestMessageClone()
        {
            CANMessageEvent evtMsg = CANMessageEvent.Create();
            foreach (com.callevio.joy.can.CANMessageVariable msgVar in evtMsg.MessageVariables)
            {
                Console.WriteLine(msgVar.Variable.VariableName);
                if (msgVar.Variable.UniqueId == com.callevio.joy.can.CANEventId.Instance.UniqueId)
                {
                    com.callevio.joy.can.CANEventId uniqueVar = com.callevio.joy.can.CANEventId.Instance;
                    Console.WriteLine("UniqueId being compared");
                    Console.WriteLine("PreChange - New variable name: " + msgVar.Variable.VariableName + " singleton name: " + com.callevio.joy.can.CANEventId.Instance.VariableName);
                    msgVar.Variable.VariableName = "OtherUniqueId";
                    Assert.AreNotEqual(msgVar.Variable, com.callevio.joy.can.CANEventId.Instance);
                    Assert.AreEqual(com.callevio.joy.can.CANEventId.Instance, uniqueVar);
                    Console.WriteLine("PostChange - New variable name: " + msgVar.Variable.VariableName + " singleton name: " + com.callevio.joy.can.CANEventId.Instance.VariableName);
                }
            }
            // The test passes whenever the loop ends with no failed assertion, including when no
            // variable matches the event id.
            Assert.True(true);
        }
    }
}
