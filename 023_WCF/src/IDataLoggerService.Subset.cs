/*
 * Declares a service contract, bound to the configuration name DataLoggerService, covering the
 * event-tag, log-sequence, FTP sync, config checksum, output tag and callback operations. Every
 * operation sets an explicit Action equal to its name and declares MyFaultException and
 * ArgumentNullException as fault types clients can receive.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;




namespace WCF
{
    /// <summary>
    /// ConfigurationName makes the service configuration entry named DataLoggerService apply to
    /// this contract instead of an entry keyed by the interface's full name.
    /// </summary>
    [ServiceContract(ConfigurationName = "DataLoggerService")]
    public interface IDataLoggerService
    {
        /// <summary>
        /// An explicit Action replaces the default namespace-based action, so clients must send
        /// exactly "SetEventTags" for the dispatcher to route the message here.
        /// </summary>
        [OperationContract(Action="SetEventTags")]
        [FaultContract(typeof(MyFaultException))]
        [FaultContract(typeof(ArgumentNullException))]
        void SetEventTags(List<Joy.TagDefinition.Client.data.EventTag> tags);

        [OperationContract(Action = "GetMachineEventTags")]
        [FaultContract(typeof(MyFaultException))]
        [FaultContract(typeof(ArgumentNullException))]
        List<Joy.TagDefinition.Client.data.EventLogText> GetMachineEventTags(string type, string model, string serial, string TagPath);

        [OperationContract(Action = "GetAllEventTags")]
        [FaultContract(typeof(MyFaultException))]
        [FaultContract(typeof(ArgumentNullException))]
        List<Joy.TagDefinition.Client.data.EventTag> GetAllEventTags();

        [OperationContract(Action="GetEventTags")]
        [FaultContract(typeof(MyFaultException))]
        [FaultContract(typeof(ArgumentNullException))]
        List<Joy.TagDefinition.Client.data.EventTag> GetEventTags();

        // Get eventlog enabled machines
        [OperationContract(Action = "GetEventMachines")]
        [FaultContract(typeof(MyFaultException))]
        [FaultContract(typeof(ArgumentNullException))]
        List<Joy.TagDefinition.Client.data.Machine> GetEventMachines();
        
        //Gets list logs considered newer than the provided sequence
        [OperationContract(Action="GetLogsFromSeq")]
        [FaultContract(typeof(MyFaultException))]
        [FaultContract(typeof(ArgumentNullException))]
        List<Joy.TagDefinition.Client.data.SeqFile> GetLogsFromSeq(string type, string model, string serial, int Sequence, DateTime date);

        /// <summary>
        /// Returns true both when the sequence is recorded and when the check itself fails, so
        /// clients cannot tell the two apart from the result.
        /// </summary>
        [OperationContract(Action = "FileSeqExist")]
        [FaultContract(typeof(MyFaultException))]
        [FaultContract(typeof(ArgumentNullException))]
        bool FileSeqExist(string type, string model, string serial, int Seq);


        /// <summary>
        /// Not marked one-way, so clients wait for a reply, which comes back as soon as the sync
        /// thread is started or the backlog flag is set.
        /// </summary>
        [OperationContract(Action="FTPSync")]
        [FaultContract(typeof(MyFaultException))]
        [FaultContract(typeof(ArgumentNullException))]
        void FTPSync();

        /// <summary>
        /// Answers "unknown" rather than faulting when the machine or its config file is missing.
        /// </summary>
        [OperationContract(Action="GetMachineConfigChecksum")]
        [FaultContract(typeof(MyFaultException))]
        [FaultContract(typeof(ArgumentNullException))]
        string GetMachineConfigChecksum(string type, string model, string serial);

        [OperationContract(Action = "GetOutputTagDefinitions")]
        [FaultContract(typeof(MyFaultException))]
        [FaultContract(typeof(ArgumentNullException))]
        List<Joy.TagDefinition.Client.data.TagDetails> GetOutputTagDefinitions(Joy.TagDefinition.Client.data.Machine tagobj);

        //Registers a machine callback for new tag data
        [OperationContract(Action = "RegisterMachineCallback")]
        [FaultContract(typeof(MyFaultException))]
        [FaultContract(typeof(ArgumentNullException))]
        void RegisterMachineCallback(Joy.TagDefinition.Client.data.Machine m);

        //UnRegisters a machine callback for new tag data
        [OperationContract(Action = "DeRegisterMachineCallback")]
        [FaultContract(typeof(MyFaultException))]
        [FaultContract(typeof(ArgumentNullException))]
        void DeRegisterMachineCallback();
    }
}
