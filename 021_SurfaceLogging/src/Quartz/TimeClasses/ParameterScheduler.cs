/*
 * Quartz job that finds the in-memory machine entry matching the job's Machine by Type, Model and
 * Serial and, holding that entry's MachineLock, runs GetParameterData for it, as the configuration
 * and tag jobs do. GetParameterName keeps a tag name's leading segments when they contain
 * "parameter".
 */
using Joy.TagDefinition.Client.data;
using log4net;
using Quartz;
using SurfaceLogging.Models;
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using WCF;

namespace SurfaceLogging.Quartz.TimeClasses
{
    public partial class ParameterScheduler : IJob
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region IJob Members

        public virtual System.Threading.Tasks.Task Execute(IJobExecutionContext context)
        {
            Machine machine = (Machine)context.JobDetail.JobDataMap.Get("machine");

            MachineTagValues machineTag = null;

            foreach (MachineTagValues model in LogMachineHandler.Instance.dataLogging._MemoryMachines)
            {
                if (machine.Type.Equals(model.MachineDetails.Type) && machine.Model.Equals(model.MachineDetails.Model) && machine.Serial.Equals(model.MachineDetails.Serial))
                {
                    machineTag = model;
                }
            }
            log.Debug("Running parameter schedule.");
            if (machineTag != null)
            {
                lock (machineTag.MachineLock)
                {
                    GetParameterData(machineTag);
                }
            }
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// This method get the name of the parameter based on the parameter name string.
        /// </summary>
        public string GetParameterName(TagDetails paramDetail)
        {
            string r = string.Empty;
            // Each match is a word plus the one character after it. Example:
            // "Parameter.Engine.Speed" gives "Parameter.", "Engine." and "Speed"; the loop drops
            // the last match, leaving "Parameter.Engine.", which is returned.
            Regex rgx = new Regex(@"\b(?<word>\w+).", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            MatchCollection matches = rgx.Matches(paramDetail.TagName);

            for (int i = 0; i < matches.Count-1; i++)
            {
                 r += matches[i];
            }

            // Only the kept prefix is checked, case-insensitively, so "Engine.Parameter" returns
            // empty; a one-word name keeps nothing and also returns empty.
            if (r.ToLower().Contains("parameter"))
            {
                return r;
            }

            return string.Empty;
        }

        #endregion
    }
}
