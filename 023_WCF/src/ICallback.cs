/*
 * Declares WCF operations, all one-way, so the caller sends each message without waiting for a
 * reply or receiving service faults.
 */
using System;
using System.ServiceModel;

namespace WCF
{
    public interface ICallback
    {
        /// <summary>
        /// One-way operations must return void, so adding a return value here also requires
        /// dropping IsOneWay.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void Notify(String type,
                    String model,
                    String serial,
                    DateTime date,
                    String seq,
                    String filename);

        [OperationContract(IsOneWay = true)]
        void NewTagDef(String type, String model, String serial);

        [OperationContract(IsOneWay = true)]
        void MachineConfigUpdated(string change, string type, String model, String serial, string checksum);

    }
}
