/*
 * Builds a table of SNMP values for one machine, a date range and a set of OIDs, and sends it to
 * the requesting frontend. Each row is an object array of a sample time followed by one value per
 * requested OID. Change values are replayed in time order, and each new sample time starts a row
 * that carries forward the previous values. The first row is seeded from the last change at or
 * before FromDate, and the current values are added as one extra row. Rows are reversed to newest
 * first and sent with column descriptions and the machine's type, model and serial.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActiveMqManager;
using Castle.ActiveRecord;
using NHibernate.Criterion;
using DiagnosticService.DB;
using DiagnosticSharedModels;
using DiagnosticSharedModels.Requests;
using Apache.NMS.ActiveMQ.Commands;
using DiagnosticSharedModels.Replies;
using DiagnosticSharedModels.Objects;
 
namespace DiagnosticService.RequestHandlers
{
    public static class ReqSnmpResultsHandler
    {
        public static void Handle(ReqSnmpResults request)
        {
            DetachedCriteria dcStaticChanges = DetachedCriteria.For<SNMPStaticChangeVal>();
            DetachedCriteria dcStaticCurrent = DetachedCriteria.For<SNMPStaticCurrVal>();

            dcStaticChanges.Add(Restrictions.Eq("MachineID", request.MachineID));
            dcStaticCurrent.Add(Restrictions.Eq("MachineID", request.MachineID));

            // Adding one day to ToDate takes in the whole last day. For example, FromDate 1 March
            // 00:00 and ToDate 3 March 00:00 become the inclusive range up to 4 March 00:00.
            dcStaticChanges.Add(Restrictions.Between("SampleTime", request.FromDate, request.ToDate + TimeSpan.FromDays(1)));
            dcStaticCurrent.Add(Restrictions.Between("SampleTime", request.FromDate, request.ToDate + TimeSpan.FromDays(1)));

            // Combines the requested OIDs with OR; the same disjunction is added to both queries,
            // so both are filtered to the same OID set.
            var tmpDisjAHH = new Disjunction();

            foreach (var cur_o in request.RequestedOIDs)
            {
                tmpDisjAHH.Add(Restrictions.Eq("OID", cur_o));
            }


            dcStaticChanges.Add(tmpDisjAHH);
            dcStaticCurrent.Add(tmpDisjAHH);

            // Ascending order keeps all change rows with the same SampleTime together, which the
            // grouping loop below relies on; the current values query is left unordered.
            Order q_order = new Order("SampleTime", true);


            var up_List = SNMPStaticChangeVal.FindAll(dcStaticChanges, new Order[] { q_order }).ToList();
            var curr_List = SNMPStaticCurrVal.FindAll(dcStaticCurrent, new Order[] { }).ToList();
           


            var descriptions = new List<Tuple<Guid, string, string>> ();

            foreach (var r in request.RequestedOIDs)
            {
                // The order of the descriptions fixes the column order, so column i+1 of every row
                // belongs to RequestedOIDs[i].
                var sb = DiagnosticService.DB.RegisteredOid.Find(r);

                descriptions.Add(new Tuple<Guid, string, string>(sb.ID, sb.Name, sb.Description));
            }

            

            var results = new List<object[]>();

            // Starting at DateTime.MinValue makes the first change row open a new group.
            DateTime prev_datetime = DateTime.MinValue;

            List<object> cur_prep = null;

            var oid_list = new List<Guid>();

            foreach (var desc in descriptions)
            {
                oid_list.Add(desc.Item1);
            }

            foreach (var oid_single in up_List)
            {
                if (oid_single.SampleTime != prev_datetime) // New time detected for sample
                {
                    prev_datetime = oid_single.SampleTime;

                    // At each new sample time the finished row is stored as an array, then copied,
                    // so values carry forward and only column 0 changes. For example, with OIDs A
                    // and B and changes t1 A=5, then t2 B=7, the rows are [t1, 5, B seed] and [t2,
                    // 5, 7].
                    if (cur_prep != null) // No, this isn't pass by reference being dumb, it's an actual copy.
                    {
                        results.Add(cur_prep.ToArray());
                        cur_prep = cur_prep.ToList();
                        cur_prep[0] = prev_datetime;
                    }
                    else
                    {
                        // The first group allocates one column for the time plus one per OID, all
                        // null until filled.
                        cur_prep = new List<object>();

                        for (int i=0;i<=descriptions.Count;i++)
                            cur_prep.Add(null);

                        cur_prep[0] = prev_datetime;
                        
                        // Hey, at this very moment we only have a partial data sample for this datetime. Get what the individual value was before and stick it in the relevant column.
                        for (int i = 0; i < descriptions.Count; i++)
                        {
                            List<ICriterion> uhh = new List<ICriterion>();

                            uhh.Add(Restrictions.Eq("MachineID", request.MachineID));
                            uhh.Add(Restrictions.Eq("OID", descriptions[i].Item1));
                            uhh.Add(Restrictions.Le("SampleTime", request.FromDate));
                            // Descending order makes FindFirst return the most recent change at or
                            // before FromDate; an OID with no earlier change keeps null in its
                            // column.
                            var sx = SNMPStaticChangeVal.FindFirst(new Order[] { Order.Desc("SampleTime") }, uhh.ToArray());

                            if (sx != null)
                            {
                                cur_prep[i + 1] = sx.Data;
                            }

                        }
                            
                    }
                }

                // Writes the sample into its OID's column; several samples at the same time fill
                // or overwrite the same row.
                for (int i = 0; i < oid_list.Count; i++)
                {
                    if (oid_list[i] == oid_single.OID)
                    {
                        cur_prep[i + 1] = oid_single.Data;
                        break;
                    }
                }
                
            }

            // Flushes the last open group; with no change rows in range, no change rows reach the
            // results.
            if (cur_prep != null)
            {
                results.Add(cur_prep.ToArray());
            }

            // The current values row starts all null and does not inherit the change rows, and
            // column 0 takes the SampleTime of whichever current value comes last in the unordered
            // list.
            if (curr_List.Count != 0) // Hey, we actually loaded some Static Current Values!
            {
                cur_prep = new List<object>();

                for (int i = 0; i <= descriptions.Count; i++)
                    cur_prep.Add(null);

                foreach (var yes in curr_List)
                {
                    cur_prep[0] = yes.SampleTime;
                    for (int i = 0; i < oid_list.Count; i++)
                    {
                        if (oid_list[i] == yes.OID)
                        {
                            cur_prep[i + 1] = yes.Data;
                            break;
                        }
                    }
                }

                results.Add(cur_prep.ToArray());
            }

            var rep = new ReplySnmpResults(); // Woo. We did it. Display preparations are done.

            // Reversing puts the current values row first, then the change rows from latest to
            // earliest.
            results.Reverse();

            rep.Data = results;
            rep.ColumnNameDescriptions = descriptions;

            // Yay, get machine description.

            var mx = DiagnosticService.DB.Machine.TryFind(request.MachineID);
            // With no matching machine the error is logged and no reply is sent, so the frontend
            // receives nothing for this request.
            if (mx != null)
            {
                rep.MachineModel = mx.Model;
                rep.MachineSerial = mx.Serial;
                rep.MachineType = mx.Type;
            }
            else
            {
                DFService.logger.Error("Request for SNMP results failed. Could not find a machine with ID: " + request.MachineID);
                return;
            }

            FrontendListener.Replier.SendObject(rep, new ActiveMQQueue("Frontend-" + request.FrontendGUID));
        }
    }


}
