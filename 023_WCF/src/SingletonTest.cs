/*
 * Process-wide shared state, reached only through the lazily created instance returned by
 * Instance. It holds the open client connections with the machines each one registered, a list of
 * output tags and a tag definition dictionary. addContext groups machines under a connection Guid,
 * removeContext drops that connection, and ContainsMacine checks whether a Guid has registered a
 * machine by type, model and serial. A static flag records whether the server is up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ServiceModel;

using log4net;

using Joy.TagDefinition.Client.data;
using Joy.TagDefinition.Client;
using com.callevio.joy.tag;
using DorbeDex;

namespace WCF
{
    public sealed class SingletonTest
    {
        private static SingletonTest instance = null;
        private static readonly object padlock = new object();

        private static bool serverup = false;

        public List<OutputTag> OutputTags2 = new List<OutputTag>();

        public Dictionary<String, com.callevio.joy.tag.TagDefinition> TagDic = new Dictionary<String, com.callevio.joy.tag.TagDefinition>();

        public List<connection> contexts = new List<connection>();

        public struct connection
        {
            public Guid guid;
            public OperationContext context;
            /// <summary>
            /// This is a reference-type list, so adding to contexts[i].machines changes the stored
            /// connection even though indexing a list of structs returns a copy.
            /// </summary>
            public System.Collections.Generic.List<Machine> machines;

            public connection(Guid guid, OperationContext context, Machine m)
            {
                this.guid = guid;
                this.context = context;
                this.machines = new System.Collections.Generic.List<Machine>();
                this.machines.Add(m);
            }
        }

        public struct OutputTag
        {
            public int MessageId;
            public BitArray Data;
        }

        private SingletonTest()
        {
        }

        /// <summary>
        /// Keeps one entry per Guid. A repeated Guid only appends the machine and ignores the new
        /// context, so the first context recorded for that Guid is the one kept.
        /// </summary>
        public void addContext(Guid guid, OperationContext context, Machine m)
        {
            bool found = false;

            for (int i = 0; i < contexts.Count; i++)
            {
                if (contexts[i].guid == guid)
                {
                    contexts[i].machines.Add(m);
                    found = true;
                    break;
                }
            }

            if (!found)
                contexts.Add(new connection(guid, context, m));
        }

        public void removeContext(Guid guid)
        {
            for (int i = 0; i < contexts.Count; i++)
            {
                if (contexts[i].guid == guid)
                {
                    contexts.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Only the first connection with this Guid is searched. Fields are compared after trimming
        /// both sides, so "A " matches "A", and a null argument throws on Trim.
        /// </summary>
        public bool ContainsMacine(Guid guid, String type, String model, String serial)
        {
            bool found = false;

            for (int i = 0; i < contexts.Count; i++)
            {
                if (guid != contexts[i].guid) continue;

                for (int j = 0; j < contexts[i].machines.Count; j++)
                {
                    if (contexts[i].machines[j].Type.Trim() == type.Trim() &&
                        contexts[i].machines[j].Model.Trim() == model.Trim() &&
                        contexts[i].machines[j].Serial.Trim() == serial.Trim())
                    {
                        found = true;
                        break;
                    }
                }

                break;
            }

            return found;
        }

        /// <summary>
        /// Every access takes the lock, not just the first, so concurrent first calls still create
        /// exactly one instance.
        /// </summary>
        public static SingletonTest Instance
        { 
            get 
            {
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new SingletonTest();
                    }
                    
                    return instance;
                }
            }
        }

        /// <summary>
        /// The flag is static, so it is shared in the same way as the instance.
        /// </summary>
        public void SetServerState(bool status)
        {
            SingletonTest.serverup = status;
        }

        public bool GetServerState()
        {
            return SingletonTest.serverup;
        }
    }
}
