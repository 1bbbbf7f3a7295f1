using System;
using System.Collections.Generic;
using com.callevio.joy.can;
using com.callevio.joy.tag;

namespace com.callevio.joy.project
{
    /// <summary>
    /// One machine version of a project: its own messages, tags and bus settings, told apart by
    /// VersionId and shown by its Version tag.
    /// </summary>
    public class VersionedMessage
    {
        public VersionedMessage(string version)
        {
            Version = version;
            VersionId = Guid.NewGuid();
            CANConfiguration = new CANConfig();
            Messages = new List<CANMessage>();
            ConversionTags = new List<TagConversionVariable>();
        }

        public string Version { get; set; }

        public Guid VersionId { get; set; }

        public bool Default { get; set; }

        public CANConfig CANConfiguration { get; set; }

        public List<CANMessage> Messages { get; set; }

        public List<TagConversionVariable> ConversionTags { get; set; }

        public override string ToString()
        {
            return Version;
        }
    }
}
