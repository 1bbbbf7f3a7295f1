/*
 * Holds one machine's tag state and data-logger client, and writes tag values out as CSV.
 * InsertTagData matches incoming tag variables to the stored _TagData by name and passes each
 * match, with its index, to ChangeComparision. If OutputList then holds entries, it writes them
 * and clears the list. InsertClientTagData builds its output with PrepareOutput and always writes
 * it. Row or column layout comes from the shared LogMachineHandler config, and ConnectClient
 * creates the client on a background task with a 30-second limit.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Joy.TagDefinition.Client.data;
using SurfaceLogging.Models;

namespace SurfaceLogging.Models {
	
	
	public partial class MachineTagValues {
		
		
		public Joy.TagDefinition.Client.data.Machine MachineDetails { get; set; }
		
		public Dictionary<string, object> TagVariables { get; set; }
		
		public System.Collections.Generic.List<TagData> _TagData { get; set; }
		
		/// <summary>
		/// Fills across the matches of one InsertTagData call and is cleared only after a
		/// successful write, so if writing throws, the entries carry over to the next call.
		/// </summary>
		public Dictionary<string, List<string>> OutputList = new Dictionary<string, List<string>>();
		
		public bool FirstLogRetrieved { get; set; }
		
		public System.DateTime DataLogLastRetrieved { get; set; }
		
		public System.DateTime AlarmLogLastRetrieved { get; set; }
		
		public System.DateTime ParameterLogLastRetrieved { get; set; }
		
		public System.DateTime OfflineLogLastRetrieved { get; set; }
		
		public readonly object MachineLock = new object();
		
		public System.Collections.Generic.List<TagData> _ClientTagData { get; set; }
		
		public WCF.DataloggerClient Client { get; set; }
		
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		
		public void InsertTagData(System.Collections.Generic.List<Joy.TagDefinition.TagVariable> tagvars) {
			try {
				log.Debug("TagVariable list count : " + tagvars.Count);
			    // Compares every stored tag with every incoming variable, so 10 stored and 50
			    // incoming tags give 500 comparisons. A name repeated in tagvars triggers
			    // ChangeComparision once per repeat.
			    for (var i = 0; i < _TagData.Count; i++)
			    {
			     for (var j = 0; j < tagvars.Count; j++)
			     {
			      if (_TagData[i].TagName.Equals(tagvars[j].TagVariableName))  
			      {
                            // The inner catch logs a failing comparison and keeps the loops going
                            // for the remaining tags.
                            try
                            {
                                ChangeComparision(i, tagvars[j]);
                            }
                            catch (Exception e)
                            {
                                log.Error("Error occurred with ChangeComparison : " + e.StackTrace + " :: " + e.Message + " :: " + e.ToString());
                            }
                        }
			     }
			}
			if(OutputList.Count>0) { 
			    // Only the exact, case-sensitive value "Row" selects row layout; any other value
			    // selects column layout.
			    if(LogMachineHandler.Instance._Config.DataLogging.Equals("Row"))
			        CSV.CsvWriting.WriteDataLogRowCsvFile(OutputList, MachineDetails);
			    else
			        CSV.CsvWriting.WriteDataLogColumnCsvFile(OutputList, MachineDetails);
			     OutputList.Clear();
			 log.Info("Done writing csv file for machine: " + MachineDetails.Type + "_" + MachineDetails.Model + "_" +
			     MachineDetails.Serial);
			}
			} catch (Exception e) 
			{
				log.Error("Error occurred while inserting tag data : " + e.StackTrace + " :: " + e.Message + " :: " + e.ToString());
				throw e;
			}
		}
		
		public void InsertClientTagData(System.Collections.Generic.List<Joy.TagDefinition.TagVariable> tagvars) {
			try 
			{ 
				log.Debug("Client Tag Variable list count : " + tagvars.Count);
			    Dictionary<string,List<string>> outputList = PrepareOutput(tagvars);
			    if(LogMachineHandler.Instance._Config.ClientLogging.Equals("Row")) 
			        CSV.CsvWriting.WriteClientLogRowCsvFile(outputList, MachineDetails);
			    else
			        CSV.CsvWriting.WriteClientLogColumnCsvFile(outputList, MachineDetails);
			    log.Info("Done writing csv file for machine (Client Tags) : " + MachineDetails.Type + "_" + MachineDetails.Model + "_" +
			     MachineDetails.Serial);
			} catch (Exception e) 
			{
				log.Error("Error occurred while inserting client tag data : " + e.StackTrace + " :: " + e.Message + " :: " + e.ToString());
				throw e;
			}
		}
		
		public void ConnectClient(string serverAddress, string userName, string password) {
            var connectingTask = Task.Factory.StartNew(() =>
            {
                return new WCF.DataloggerClient(serverAddress, userName, password);
            });
            // On timeout the task keeps running, its client is never stored, and Client keeps its
            // earlier value. A constructor exception surfaces here as an AggregateException.
            if (connectingTask.Wait(TimeSpan.FromSeconds(30.0)))
            {
                Client = connectingTask.Result;
            }
            else
            {
                log.Error("Unable to connect to client for machine");
            }
			// WorkingTime is set only when a client exists and ServerUp reports true.
			if(this.Client != null && this.Client.ServerUp()){
				this.Client.WorkingTime = Joy.TagDefinition.Client.data.ClientConfiguration.TimeZoneType.Filling;
			}
		}
	}
}
