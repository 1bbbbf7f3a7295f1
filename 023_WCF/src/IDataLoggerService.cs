using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Joy.TagDefinition;
using Joy.TagDefinition.Client.data;

namespace WCF
{
    /// <summary>
    /// A required session plus a CallbackContract makes this a duplex contract. The client's
    /// ICallback channel is carried by the OperationContext that RegisterMachineCallback stores,
    /// and clients must use a session-capable binding.
    /// </summary>
    [ServiceContract(Namespace="http://WCF", SessionMode=SessionMode.Required, CallbackContract=typeof(ICallback))]
    public interface IDataLoggerService
    {
        /// <summary>
        /// Covers version and health checks, file and definition uploads, log and tag data queries,
        /// machine, user, WiFi access point and NTP administration, and event tag and callback
        /// operations.
        /// </summary>
        [OperationContract]
        string GetServiceVersion();
        [OperationContract]
        List<string> GetData(DateTime from, DateTime to, string type, string model, string Serial, string CANID);
        [OperationContract]
        List<TagVariable> GetTagData(DateTime from, DateTime to, string type, string model, string Serial, string[] tags, string Version);        
        [OperationContract]
        List<string> GetDirT();
        [OperationContract]
        List<string> GetDirM(string Type);
        [OperationContract]
        List<string> GetDirS(string Type, string Model);
        [OperationContract]
        string GetDate(string Type, string Model, string SNum);

        [OperationContract]
        void InsertFile_M(byte[] data, string type, string model, string serial, DateTime date, string Seq, string Version);
        [OperationContract]
        bool FileExist_M(string type, string model, string serial, DateTime date);
        /// <summary>
        /// ServerUp is the only operation here that declares MyFaultException as a fault contract.
        /// </summary>
        [OperationContract,
      FaultContract(typeof(MyFaultException))]
        bool ServerUp();
        [OperationContract]
        void InsertDatabase_M(string type, string model, string serial, DateTime date, string Seq, string Version);
        [OperationContract]
        int GetSequence(string SerialNum);
        [OperationContract]
        List<string> GetTags(string type, string model, string serial);
        [OperationContract]
        List<TagDetails> GetTagDefinitions(string type, string model, string serial);

        [OperationContract]
        void UploadTag(byte[] data, string type, string model, string serial, string filepath);
        [OperationContract]
        bool UploadTag_M(byte[] data, string type, string model, string serial, string filename);
        [OperationContract]
        bool UploadCAN_M(byte[] data, string type, string model, string serial);
        
        [OperationContract]
        bool UploadPeers_M(byte[] data, string type, string model, string serial);

        [OperationContract]
        void InsertTag(string type, string model, string serial, string filepath);
        [OperationContract]
        List<UserClass> GetUsers();
        [OperationContract]
        void SetMachineState(string Serial, string State);
        [OperationContract]
        string GetMachineState(Guid MachineID);
        
        [OperationContract]
        List<Machine> GetMachines();

        [OperationContract]
        List<bool> FilesExist(List<string> filepaths);

        [OperationContract]
        void SetConfig(string config);
        [OperationContract]
        string GetConfig(Guid machineid);
        [OperationContract]
        void FTPSync();

        [OperationContract]
        List<string> GetMachineConfigs();
        [OperationContract]
        List<Guid> GetMachieGuid();

        [OperationContract]
        DateTime GetMachineLastOnline(Guid MachineID);

        [OperationContract]
        Dictionary<int, string> GetFileDates(DateTime from, DateTime to, string type, string model, string Serial);

        /// <summary>
        /// GetOutputTagDefinitions uses this number to decide visibility: values above 2 hide tags
        /// with internal-use-only dependencies.
        /// </summary>
        [OperationContract]
        int getUserRole();
        [OperationContract]
        List<string> GetLinkHostry(Guid guid);

        [OperationContract]
        bool AddUser(UserClass user);
        [OperationContract]
        bool EditUser(UserClass user);
        [OperationContract]
        bool DeleteUser(UserClass user);

        /// <summary>
        /// GetWiFiLogData calls this through its per-MAC cache, and a null result there becomes an
        /// "Unkown" placeholder.
        /// </summary>
        [OperationContract]
        WifiAPClass GetWifiAP(string BaseID);

        [OperationContract]
        List<WifiAPClass> GetWifiAPs();
        [OperationContract]
        bool AddWifiAP(WifiAPClass AP);
        [OperationContract]
        bool EditWifiAP(string BaseId, WifiAPClass AP);
        [OperationContract]
        bool DeleteWifiAP(WifiAPClass AP);

        [OperationContract]
        List<string> GetWifiAPTypes();

        [OperationContract]
        bool AddWifiAPType(string Name);

        [OperationContract]
        bool EditWifiAPType(string Oldname, string Newname);

        [OperationContract]
        bool DeleteWifiAPType(string Name);

        [OperationContract]
        void FTPSyncFolder(string FTPPath);
        [OperationContract]
        byte[] GetCanDefinition(string type, string model, string serial);
        [OperationContract]
        byte[] GetTagDefinition(string type, string model, string serial);
        [OperationContract]
        byte[] GetPeerDefinition(string type, string model, string serial);

        [OperationContract]
        bool Logout();

        [OperationContract]
        bool SetOutputTag(Machine m, TagVariable TagVars);

        /// <summary>
        /// Pairs with GetTagDataIntervalledCount, which takes the same filter arguments minus
        /// startindex, limit and langid.
        /// </summary>
        [OperationContract]
        List<TagVariable> GetTagDataIntervalled(DateTime from, DateTime to, string type, string model, string serial, string[] tags, uint milliseconds, int startindex, int limit, string langid);
        [OperationContract]
        ulong GetTagDataIntervalledCount(DateTime from, DateTime to, string type, string model, string serial, string[] tags, uint milliseconds);

        [OperationContract]
        ulong GetTagDataOnChangeCount(DateTime from, DateTime to, string type, string model, string serial, string[] tags);        

        /// <summary>
        /// Pairs with GetTagDataOnChangeCount, which takes the same filter arguments minus
        /// startindex, limit and langid.
        /// </summary>
        [OperationContract]
        List<TagVariable> GetTagDataOnChange(DateTime from, DateTime to, string type, string model, string serial, string[] tags, int startindex, int limit, string langid);

        [OperationContract]
        List<EventTable> GetMachineEventTables(string type, string model, string serial);

        /// <summary>
        /// Any failure, including an unknown machine, comes back to clients as a MyFaultException
        /// fault.
        /// </summary>
        [OperationContract]
        List<TagDetails> GetOutputTagDefinitions(Machine Machine);
         
        [OperationContract]
        ulong GetTagDataOnChangeIntervalledCount(DateTime from, DateTime to, string type, string model, string serial, string[] tags, uint milliseconds);

        /// <summary>
        /// Pairs with GetTagDataOnChangeIntervalledCount, which takes the same filter arguments
        /// minus startindex, limit and langid.
        /// </summary>
        [OperationContract]
        List<TagVariable> GetTagDataOnChangeIntervalled(DateTime from, DateTime to, string type, string model, string serial, string[] tags, uint milliseconds, int startindex, int limit, string langid);

        [OperationContract]
        List<LogFileDetails> GetMachineLogFileDetails(DateTime from, DateTime to, string type, string model,string serial);
        /// <summary>
        /// The date arrives as a long ticks value rather than a DateTime, and it applies to every
        /// sequence in the list.
        /// </summary>
        [OperationContract]
        bool SetFileDates(long ticks, string type, string model,string Serial, List<int> Sequence);
        [OperationContract]
        bool DeleteFiles(string type, string model,string Serial, List<int> Sequence);
        [OperationContract]
        bool MoveFiles(string type, string model, string Serial, List<int> Sequence, string path);
        [OperationContract]
        bool DeleteMachine(string type, string model,string Serial);

        [OperationContract]
        ServerDetail GetServerDetails();
        [OperationContract]
        string GetTagVersion(string Type, string Model, string Serial); 


        [OperationContract]
        MachineConfig GetMachineConfigClass(string type,string model,string serial);

        /// <summary>
        /// The registration is keyed by one guid per service instance, so repeated calls in a
        /// session reuse the same key.
        /// </summary>
        [OperationContract]
        void RegisterMachineCallback(Machine m);

        /// <summary>
        /// Takes no machine argument because removal goes by the instance's guid alone.
        /// </summary>
        [OperationContract]
        void DeRegisterMachineCallback();

        [OperationContract]
        List<TagVariable> GetTagFromLogFile(string type, string model, string serial, string filename,List<string> tags);

        [OperationContract]
        List<Machine> GetEventMachines();
        [OperationContract]
        List<EventTag> GetEventTags();
        /// <summary>
        /// An empty list means the caller's TagPath already matches the machine's stored path,
        /// while null means the machine or its definition was not found.
        /// </summary>
        [OperationContract]
        List<EventLogText> GetMachineEventTags(string type, string model, string serial, string TagPath);
        [OperationContract]
        List<EventTag> GetAllEventTags();
        /// <summary>
        /// Clears all existing event tags and EventLogEnabled flags before applying the new list.
        /// </summary>
        [OperationContract]
        void SetEventTags(List<EventTag> tags);
        
        [OperationContract]
        List<SeqFile> GetLogsFromSeq(string type, string model, string serial, int Seq, DateTime date);

        [OperationContract]
        ulong GetTagEventDataCount(DateTime from, DateTime to, string type, string model, string serial, string[] tags, Joy.TagDefinition.Client.data.FilterTagEvent filter);

        /// <summary>
        /// Pairs with GetTagEventDataCount, which takes the same filter arguments, including
        /// filter, minus startindex, limit and langid.
        /// </summary>
        [OperationContract]
        List<TagVariable> GetTagEventData(DateTime from, DateTime to, string type, string model, string serial, string[] tags, int startindex, int limit, string langid, Joy.TagDefinition.Client.data.FilterTagEvent filter);


        [OperationContract]
        bool remNTP(string ip);
        [OperationContract]
        List<string> getNTP();
        [OperationContract]
        bool addNTP(string ip);
        [OperationContract]
        void SetSiteConfig(string config);
        [OperationContract]
        string GetSiteConfig();
        /// <summary>
        /// FileSeqExist and GetMachineConfigChecksum are also declared in the other
        /// IDataLoggerService contract, where they carry explicit Action names and fault contracts.
        /// </summary>
        [OperationContract]
        bool FileSeqExist(string type, string model, string serial, int Seq);

          [OperationContract]
          string GetMachineConfigChecksum(string type, string model, string serial);        
    }
}
