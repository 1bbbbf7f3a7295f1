/*
 * Loads every registered OID, copies its ID, name and description into the shared RegisteredOid
 * model, and sends the list to the frontend named by the given id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Apache.NMS.ActiveMQ.Commands;
using DiagnosticService.DB;
using Castle.ActiveRecord;
using ActiveMqManager;

namespace DiagnosticService.RequestHandlers
{
    public static class RequestOidHandler
    {
        public static void Handle(String frontend_id)
        {
            List<RegisteredOid> oids = RegisteredOid.FindAll().ToList();

            List<DiagnosticSharedModels.Objects.RegisteredOid> m_oids = new List<DiagnosticSharedModels.Objects.RegisteredOid> ();
            foreach (var cur in oids)
            {
                DiagnosticSharedModels.Objects.RegisteredOid oid = new DiagnosticSharedModels.Objects.RegisteredOid();
                oid.Id = cur.ID;
                oid.Name = cur.Name;
                oid.Description = cur.Description;

                m_oids.Add(oid);
            }

            // The id goes straight into the queue name "Frontend-" plus id, and the list is sent
            // unwrapped; with no registered OIDs an empty list is sent.
            FrontendListener.Replier.SendObject(m_oids, new ActiveMQQueue("Frontend-" + frontend_id));
        }
    }
}
