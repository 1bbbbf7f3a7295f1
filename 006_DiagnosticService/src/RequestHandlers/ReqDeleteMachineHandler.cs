/*
 * Deletes a machine by ID. Its SNMP harvester is disposed first, then the record is removed,
 * scheduling is set up again, and the updated machine models are published to every registered
 * frontend. A missing machine does nothing, and failures are only logged by message.
 */
using DiagnosticService.DB;
using DiagnosticSharedModels.Requests;
using Castle.ActiveRecord;
using System;
using System.Linq;
using DiagnosticSharedModels.Replies;
using Apache.NMS.ActiveMQ.Commands;

namespace DiagnosticService.RequestHandlers
{
    public static class ReqDeleteMachineHandler
    {
        public static DFService service { get; set; }

        public static void Handle(ReqDeleteMachine request)
        {
            try
            {
                var mach = Machine.Find(request.MachineId);
                if ( mach != null)
                {
                    SnmpHarvester harvester;
                    // The harvester is stopped and unregistered before the record is deleted, so
                    // that no active harvester stays tied to the removed machine.
                    if (SnmpHarvester.ActiveHarvesters.TryGetValue(mach.ID, out harvester))
                    {
                        harvester.Dispose();
                        SnmpHarvester.ActiveHarvesters.Remove(mach.ID);
                    }
                    mach.Delete();
                    service.setupScheduling();
                    ReqMachineHandler.PublishMachineModels(FrontendRegisterHandler.FrontendGuids.Keys.ToList());
                }
            }
            catch(Exception e)
            {
                DFService.logger.Error("While trying to delete a machine... exception: " + e.Message);
            }
        }
    }
}
