/*
 * Turns every stored machine into the shared Machine model and sends the list over ActiveMQ,
 * either to the one frontend that asked or to a given set of frontends. Each target queue is named
 * "Frontend-" plus the frontend's GUID. The model carries only the ID, type, model, serial and
 * online fields; pipe id, IP addresses and child records stay on the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActiveMqManager;
using Castle.ActiveRecord;
using DiagnosticService.DB;
using DiagnosticSharedModels;
using DiagnosticSharedModels.Requests;
using DiagnosticSharedModels.Replies;
using DiagnosticSharedModels.Objects;

namespace DiagnosticService.RequestHandlers
{
    public static class ReqMachineHandler
    {
        /// <summary>
        /// Copies six fields per machine in table order; an empty machine table yields an empty
        /// list, which is still sent.
        /// </summary>
        public static List<DiagnosticSharedModels.Objects.Machine> DBToModelMachines()
        {
            var db_machines = DiagnosticService.DB.Machine.FindAll().ToList();
            var model_machines = new List<DiagnosticSharedModels.Objects.Machine>();

            foreach (var m in db_machines)
            {
                model_machines.Add(new DiagnosticSharedModels.Objects.Machine()
                    {
                        Id = m.ID,
                        Type = m.Type,
                        Model = m.Model,
                        Serial = m.Serial,
                        IsOnline = m.IsOnline,
                        LastOnline = m.LastOnline
                    });
            }

            return model_machines;
        }

        public static void Handle(ReqMachines request)
        {
            var model_machines = DBToModelMachines();

            // The reply is wrapped in ReplyMachines and goes only to the requesting frontend's own
            // queue.
            FrontendListener.Replier.SendObject(
                new ReplyMachines() { Machines = model_machines }, new Apache.NMS.ActiveMQ.Commands.ActiveMQQueue("Frontend-" + request.FrontendGUID)
            );

        }

        /// <summary>
        /// Builds the model list once and sends that same list to each GUID; an empty GUID list
        /// sends nothing.
        /// </summary>
        public static void PublishMachineModels(List<string> frontend_guids)
        {
            var models = DBToModelMachines();

            // Sending happens while holding FrontendRegisterHandler.FrontendLock, so it cannot
            // overlap any other code that takes that lock.
            lock (FrontendRegisterHandler.FrontendLock)
            {
                foreach (var g in frontend_guids)
                {
                    FrontendListener.Replier.SendObject(
                        new ReplyMachines() { Machines = models }, new Apache.NMS.ActiveMQ.Commands.ActiveMQQueue("Frontend-" + g)
                    );
                }
            }
        }
    }


}
