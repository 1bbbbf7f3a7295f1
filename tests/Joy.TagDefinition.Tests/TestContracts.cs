/*
 * Checks that tag and log-file data contracts survive a DataContractSerializer round trip, and
 * that FilterTagEvent matching follows its AND or OR type. RoundTrip writes a value to a memory
 * stream and reads it back with the same serializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Joy.TagDefinition;
using Joy.TagDefinition.Client.data;
using NUnit.Framework;

namespace Joy.TagDefinition.tests
{
    [TestFixture]
    public class TestContracts
    {
        static T RoundTrip<T>(T value)
        {
            var serializer = new DataContractSerializer(typeof(T));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, value);
                // Rewinds the stream; otherwise ReadObject would start at the end of the written
                // data.
                stream.Position = 0;
                return (T)serializer.ReadObject(stream);
            }
        }

        [Test]
        public void TestTagVariablesTravelAsBaseType()
        {
            var tags = new List<TagVariable>
            {
                new TagInt32 { TagVariableName = "Speed", DisplayUnit = "rpm", Value = -42 },
                new TagEvent { TagVariableName = "Alarm", Value = new TagEventData { EventId = 7, Severity = 2, EventText = "Overheat" } },
            };

            // The list is typed as the base TagVariable. The items come back as TagInt32 and
            // TagEvent only if the serializer knows those derived types, and the casts below fail
            // otherwise.
            List<TagVariable> copy = RoundTrip(tags);

            Assert.AreEqual(-42, ((TagInt32)copy[0]).Value);
            Assert.AreEqual("rpm", copy[0].DisplayUnit);
            TagEvent evt = (TagEvent)copy[1];
            // TagType is never set in this test, yet it must read EVENT on the copy.
            Assert.AreEqual(ETagType.EVENT, evt.TagType);
            Assert.AreEqual(7, evt.Value.EventId);
            Assert.AreEqual("Overheat", evt.Value.EventText);
        }

        [Test]
        public void TestLogFileDetailsKeepsValidity()
        {
            // Validity is given only through the constructor argument, and it must still be true
            // after deserialization.
            var details = new LogFileDetails(true) { FileId = Guid.NewGuid(), SequenceNo = 12, LoggedDateTime = new DateTime(2023, 5, 17, 13, 45, 30) };

            LogFileDetails copy = RoundTrip(details);

            Assert.IsTrue(copy.IsLogFileValid);
            Assert.AreEqual(details.FileId, copy.FileId);
            Assert.AreEqual(12u, copy.SequenceNo);
            Assert.AreEqual(details.LoggedDateTime, copy.LoggedDateTime);
        }

        static TagEvent Event(ushort id, byte severity)
        {
            return new TagEvent { Value = new TagEventData { EventId = id, Severity = severity } };
        }

        [Test]
        public void TestFilterTagEventAndOr()
        {
            // OR matches when either the id or the severity equals the filter's. (7,2) matches by
            // severity, (5,1) by id and (7,1) by neither. AND needs both, so only (5,2) matches.
            var or = new FilterTagEvent { FilterType = EFilterType.OR, FilterOperation = EFilterOperation.EQ, EventId = 5, Severity = 2 };
            Assert.IsTrue(or.CompareTo(Event(7, 2)));
            Assert.IsTrue(or.CompareTo(Event(5, 1)));
            Assert.IsFalse(or.CompareTo(Event(7, 1)));

            var and = new FilterTagEvent { FilterType = EFilterType.AND, FilterOperation = EFilterOperation.EQ, EventId = 5, Severity = 2 };
            Assert.IsTrue(and.CompareTo(Event(5, 2)));
            Assert.IsFalse(and.CompareTo(Event(7, 2)));
            Assert.IsFalse(and.CompareTo(Event(5, 1)));
        }
    }
}
