/*
 * Runs as a Topshelf-hosted Windows service that copies machine event records from a remote
 * server, reached through a DataloggerClient, into a database mapped with Castle ActiveRecord. On
 * start it reads its settings and hands off to a thread that waits for the database and then for
 * the server. After that it registers each machine and subscribes to file and tag callbacks. File
 * notifications, and any backlog found at startup, go into a shared queue guarded by FilelistLock,
 * which a single worker thread drains into EventLog rows. Separate threads trim the EventLog table
 * by age and by database size, and refresh machine event texts every 12 hours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Topshelf;
using System.IO;
using Joy.TagDefinition.Client;
using Joy.TagDefinition;
using Joy.TagDefinition.Client.data;
using System.Threading;
using System.Globalization;
using Castle.ActiveRecord;
using Castle.ActiveRecord.Framework;
using Castle.ActiveRecord.Framework.Config;
using NHibernate.Criterion;
using NHibernate;
using System.Data.SqlClient;
using System.Data;
using EventLogService.db;
using log4net;
using log4net.Config;
using EventLogService.Properties;



namespace WCF
{
        /// <summary>
        /// One queued log file to process: the identity of the machine that produced it, the file
        /// name to read tags from, and the sequence number and date that startThread passes on to
        /// handleMachines.
        /// </summary>
        public struct Eventstruct
        {
            public string type;
            public string model;
            public string serial;
            public string filename;
            public int seq;
            public DateTime date;
            
            public Eventstruct(string type,string model,string serial,string filename,int seq,DateTime date) {
                this.type = type;
                this.model = model;
                this.serial = serial;
                this.filename = filename;
                this.date = date;
                this.seq = seq;
            }

        }
    
    class Program
    {
     
        /// <summary>
        /// Any exception thrown out of HostFactory.Run is caught and dropped, so a hosting failure
        /// ends the process without a message.
        /// </summary>
        static void Main(string[] args)
        {
            
            try
            {
                // Topshelf builds the EventLogger and calls start and stop on it. start returns
                // quickly because the slow database and server waiting runs on its own thread.
                HostFactory.Run(x =>
                {
                    x.Service<EventLogger>(c =>
                    {
                        c.SetServiceName("EventLoggerService");
                        c.ConstructUsing(() =>
                            new EventLogger());
                        c.WhenStarted(d => d.start());
                        c.WhenStopped(d => d.stop());
                    });
                    // Allows five minutes for service start and stop events before the host gives
                    // up on them.
                    x.SetEventTimeout(new TimeSpan(0, 5, 0));
                    x.RunAsLocalSystem();
                    x.SetDescription("EventLoggerService");
                    x.SetDisplayName("EventLoggerService");
                    x.SetServiceName("EventLoggerService");
                });

            }
            catch (Exception){}
        }

    }

    class test {
        public void stop() { }

        public void start() { 
            Console.WriteLine("Hallo test");
        }
    }

    /// <summary>
    /// Keeps all service state. The queue of files and the worker thread reference are shared
    /// between callback threads and the worker, and are only read and changed together under
    /// FilelistLock.
    /// </summary>
    class EventLogger {
        ILog logger;
        /// <summary>
        /// These are defaults. readconf replaces them from ELConfig.config before any connection is
        /// made.
        /// </summary>
        private string Host="127.0.0.1";
        private string Port="18000";
        /// <summary>
        /// A value of zero or below in the config turns off the matching cleanup thread, because
        /// EventLoggerStart only starts it when the value is positive.
        /// </summary>
        private int DBMaxSizeMb=1000;
        private int DBMaxDays=30;
        /// <summary>
        /// Static and replaced on every connection attempt. The worker, the tag refresh and
        /// handleMachines all use whichever instance was assigned last.
        /// </summary>
        private static DataloggerClient wcfclient;
        private List<EventTag> ListenTags;
        private List<Machine> listemMachines;
        /// <summary>
        /// FIFO queue: items are appended at the end, and the worker reads index 0 and removes it
        /// only after that file has been handled.
        /// </summary>
        private List<Eventstruct> Filelist=new List<Eventstruct>();
        private readonly object FilelistLock = new object();
        /// <summary>
        /// True only during the first pass over the machines, so that handleMachines fetches the
        /// backlog of older sequence files just once per service start.
        /// </summary>
        private bool startup = true;
        /// <summary>
        /// Gathers the backlog found during startup. It is moved into Filelist in one step after
        /// the connection loop.
        /// </summary>
        private List<Eventstruct> seqfiles = new List<Eventstruct>();
        private Thread SizeThread;
        private Thread TimeThread;
        /// <summary>
        /// The worker that drains Filelist. FileQueued sets it to null once the queue is empty,
        /// which tells the enqueuers to start a new one.
        /// </summary>
        private Thread oThread;
        private Thread mainThread;
        public void stop() 
        {
        }

        

        /// <summary>
        /// log4net must be configured and logger assigned before readconf runs, since readconf and
        /// getAppDir both log through logger and would fail on a null reference.
        /// </summary>
        public void start(){



            Console.WriteLine(new FileInfo(Settings.Default.log4net).FullName);
            log4net.Config.XmlConfigurator.Configure(new FileInfo(Settings.Default.log4net));
            logger = LogManager.GetLogger(typeof(EventLogger));
            readconf();
            // The rest of startup blocks in retry loops, so it runs here rather than on the
            // service host's start call.
            mainThread=new Thread(EventLoggerStart);
            mainThread.Start();
            

        }

        

        /// <summary>
        /// Moves through three phases in order: wait until ActiveRecord starts and all four tables
        /// answer, start the cleanup threads, then connect to the server and subscribe. The cleanup
        /// threads need ActiveRecord to be initialized, so they start only after the first loop has
        /// ended.
        /// </summary>
        public void EventLoggerStart() 
        {
        Exception ex;

        try
            {
                
            }
            catch (Exception e)
            {
                ex = e;
            }

           
            string appdir = getAppDir();
            bool failed = false;

            // The flag is true only after a round in which initialization and all four table
            // probes succeeded. Any failure sets it back to false and the round repeats.
            while (!failed) 
            {
                try
                {
                    // When castlefig.xml is missing from the app folder, it is copied there from
                    // the working directory. If neither copy exists, an error is logged and the
                    // XmlConfigurationSource below will fail, which leads to a retry.
                    if (File.Exists(appdir + "castlefig.xml") == false)
                    {
                        if(Directory.Exists(appdir)==false){
                            Directory.CreateDirectory(appdir);
                        }
                        if (File.Exists("castlefig.xml") == true)
                        {
                            File.Copy("castlefig.xml", appdir + "castlefig.xml",true);
                        }
                        else
                        {
                            logger.Error("Start - Could not find file castlefig.xml  in install dir or appdata dir");
                        }
                    }

                    XmlConfigurationSource fig = new XmlConfigurationSource(appdir + "castlefig.xml");

                    // Clears ActiveRecord's initialized state so that Initialize can run again on
                    // a later retry round.
                    ActiveRecordStarter.ResetInitializationFlag();
                    ActiveRecordStarter.Initialize(fig, typeof(Machines), typeof(EventLog), typeof(EventText), typeof(Lang));

                    // Set here only provisionally. Each table probe below can still turn it back
                    // to false.
                    failed = true;
                }
                catch (Exception e)
                {
                    ex = e;
                    // After an initialization failure the probes still run and usually fail too,
                    // so that round waits once here and again at the bottom, about 20 seconds in
                    // all.
                    Thread.Sleep(10000);
                }

                try
                {
                    // Each FindFirst only checks that the table can be queried. The returned row
                    // is ignored, so an empty table still passes.
                    Machines example = ActiveRecordBase<Machines>.FindFirst();
                }
                catch (Exception e)
                {
                    ex = e;
                    logger.Error("Start - Could not connect to Database table Machine  " + ex.Message);
                    failed = false;
                }

                try
                {
                    EventLog log = ActiveRecordBase<EventLog>.FindFirst();
                }
                catch (Exception e)
                {
                    ex = e;
                    logger.Error("Start - Could not connect to Database table Eventlog  " + ex.Message);
                    failed = false;
                }

                try
                {
                    EventText eventex = ActiveRecordBase<EventText>.FindFirst();
                }
                catch (Exception e)
                {
                    ex = e;
                    logger.Error("Start - Could not connect to Database table EventText  " + ex.Message);
                    failed = false;
                }
                try
                {
                    Lang lang = ActiveRecordBase<Lang>.FindFirst();
                }
                catch (Exception e)
                {
                    ex = e;
                    logger.Error("Start - Could not connect to Database table Lang  " + ex.Message);
                    failed = false;
                }

                // Waits 10 seconds between rounds when any probe failed.
                if (failed == false)
                    Thread.Sleep(10000);
            }
            
            // Both cleanup loops run forever on their own threads once started.
            if (DBMaxSizeMb > 0)
            {
                SizeThread = new Thread(SizeCleanUp);
                SizeThread.Start();
            }

            if (DBMaxDays > 0)
            {
                TimeThread = new Thread(DateCleanUp);
                TimeThread.Start();
            }

            bool result = false;

            // The loop repeats until ServerUp returns true. Machines are registered and callbacks
            // attached inside the same attempt, which only goes on once ServerUp returned true.
            while (!result) {
                try
                {

                    string username="FTP";
                    string password="FTP";
                    
                    // A new client is built on each attempt from the Host and Port values that
                    // readconf loaded.
                    wcfclient = new DataloggerClient(Host+":"+Port,username,password);
                    result=wcfclient.ServerUp();
                    // Callbacks and the refresh thread are added once, after the server answered.
                    if (!result)
                        continue;
                    listemMachines = wcfclient.GetEventMachines();
                    ListenTags = wcfclient.GetEventTags();
                    // Reset on each attempt so that a failed attempt does not leave duplicate
                    // backlog entries behind.
                    seqfiles = new List<Eventstruct>();

                    for (int i = 0; i < listemMachines.Count; i++)
                    {
                        // With startup still true, each known machine with a stored sequence adds
                        // its older files to seqfiles, and its event texts are refreshed. The
                        // empty DateTime and seq 0 keep its stored sequence unchanged.
                        handleMachines(listemMachines[i],true,0,new DateTime());
                        wcfclient.RegisterMachineCallback(listemMachines[i]);
                    }
                 


                    // Cleared before the callbacks are attached, so files that arrive later never
                    // trigger a backlog fetch.
                    startup = false;

                    Callback mCB = Callback.Instance;
                    mCB.MyFileCallback += new Callback.newFileCallback(call_MyCallback);
                    mCB.MyTagCallback += new Callback.newTagCallback(call_TagCallback);
                    // Starts the 12-hour event text refresh.
                    Thread t1 = new Thread(TagRetrieveThread);
                    t1.Start();
            }
                catch (Exception e) {
                    ex = e;
                    Console.WriteLine("error _" + ex.Message);

                }
            }

            // The backlog is added under the same lock the callback uses, so it mixes safely with
            // any files already queued by call_MyCallback. A worker is started if none is running.
            if (seqfiles.Count > 0)
            {
                lock (FilelistLock)
                {
                foreach (Eventstruct ee in seqfiles) {
                    Filelist.Add(ee);
                }
                if (oThread == null)
                {
                    oThread=new Thread(startThread);
                    oThread.Start();
                }
                else if (oThread.IsAlive == false) {
                    oThread = new Thread(startThread); 
                    oThread.Start();
                }
                }
            }
        }

        private void GetSeqData(Machine m)
        {
        }

        /// <summary>
        /// Every 12 hours, deletes every EventLog row whose dbEntryCreated is at or before now
        /// minus DBMaxDays days, oldest first. Errors are logged and the loop keeps going.
        /// </summary>
        private void DateCleanUp() {
            while (true)
            {

                try
                {
                    // For example, with DBMaxDays 30 at noon UTC on a given day, rows created at
                    // or before noon 30 days earlier match.
                    ICriterion[] criteria ={ Expression.Le("dbEntryCreated",DateTime.UtcNow.Add(new TimeSpan((DBMaxDays * -1), 0, 0, 0))) };
                    Order[] order = { Order.Asc("dbEntryCreated") };
                    EventLog[] logs = ActiveRecordBase<EventLog>.FindAll(order, criteria);
                    for (int i = 0; i < logs.Count(); i++)
                    {
                        logs[i].Delete();
                    }
                }
                catch (Exception e)
                {
                    logger.Error("Date cleanup error:" + e.Message);
                }
                // The first cleanup runs right away when the thread starts. Later ones run 12
                // hours apart.
                Thread.Sleep(new TimeSpan(12, 0, 0));//12 hours 
            }
        }

        /// <summary>
        /// Reads the database size from SQL Server's sp_spaceused through a session taken from
        /// ActiveRecord's session factory, and deletes the oldest EventLog rows when the size is
        /// too large. The inner loop repeats the measure-and-delete cycle until the size is back
        /// under the low mark. Then it sleeps an hour.
        /// </summary>
        private void SizeCleanUp() {

            while (true)
            {
                bool result = false;

                // Records that deletion has begun. While it is set, rows keep being deleted until
                // the size drops to 90% of the limit, even though deletion only begins above 100%.
                bool started = false;
                while (result == false)
                {
                    double currentsize = 0;

                    ISession sess = null;
                    SqlDataReader sessReader = null;
                    double resSize = 0.0;
                    double logSize = 0.0;
                    double unUsed = 0.0;
                    try
                    {
                        ISessionFactoryHolder holder = ActiveRecordMediator.GetSessionFactoryHolder();
                        ISessionFactory dbsessionfact = holder.GetSessionFactory(typeof(EventLogService.db.Lang));
                        sess = dbsessionfact.OpenSession();
                        var conn = sess.Connection;
                        var cmd = conn.CreateCommand();
                        cmd.CommandText = "sp_spaceused";
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.ExecuteNonQuery();
                        sessReader = (SqlDataReader)cmd.ExecuteReader();

                        // sp_spaceused returns more than one result set. Each one is scanned, and
                        // any column named reserved, data or unused is picked up wherever it
                        // appears.
                        do
                        {
                            while (sessReader.Read())
                            {
                                for (int i = 0; i < sessReader.FieldCount; i++)
                                {
                                    string fieldName = sessReader.GetName(i);

                                    if (sessReader.GetName(i) == "reserved")
                                    {

                                        // The text before the first space is parsed as a number.
                                        // For example, a value of "5120 KB" gives 5120.
                                        resSize = Convert.ToDouble(sessReader.GetString(i).Split(' ')[0]);
                                    }
                                    else if (sessReader.GetName(i) == "data")
                                    {
                                        logSize = Convert.ToDouble(sessReader.GetString(i).Split(' ')[0]);
                                    }
                                    else if (sessReader.GetName(i) == "unused")
                                    {
                                        unUsed = Convert.ToDouble(sessReader.GetString(i).Split(' ')[0]);

                                    }
                                    Console.WriteLine(string.Format("{0},{1}", fieldName, sessReader.GetValue(sessReader.GetOrdinal(fieldName)).ToString()));
                                }
                            }
                        } while (sessReader.NextResult());   // more recordsets

                    }
                    catch (Exception e){
                        logger.Error("Error " + e.Message);
                    }
                    finally
                    {
                        if (sessReader != null) sessReader.Close();
                        if (sess != null) sess.Close();
                        
                    }



                    // The data figure divided by 1000 is compared with the limit in megabytes. For
                    // example, 950000 gives 950. If the query failed, logSize stays 0, so the
                    // cycle ends without deleting anything.
                    currentsize = (double)logSize / 1000;


                    logger.Info("Cleanup test cursize:"+currentsize+"mb max:"+DBMaxSizeMb*0.9);

                    // With DBMaxSizeMb 1000, deletion starts at a size above 1000. It continues
                    // while the size is above 900, and stops once it is 900 or less.
                    if (started || (DBMaxSizeMb < currentsize))
                    {
                        started=true;
                        if (DBMaxSizeMb * 0.9 < currentsize)
                        {
                            Order[] order = { Order.Asc("EventLoggedTime") };
                            ICriterion[] criteria ={  };
                            logger.Info("Delete files due to size:Cursize:"+currentsize+" maxsize:"+DBMaxSizeMb);
                            try
                            {
                                // Deletes at most the 1000 oldest rows by EventLoggedTime per
                                // cycle, then measures again.
                                EventLog[] logs = ActiveRecordBase<EventLog>.SlicedFindAll(0, 1000, order, criteria);
                                for (int i = 0; i < logs.Count(); i++)
                                {
                                    logs[i].Delete();
                                }
                            }
                            catch (Exception e)
                            {

                                logger.Info("Cleanup Error:" + e.Message);
                                Console.WriteLine("bla " + e.Message);
                            }
                        }
                        else
                        {
                            result = true;
                            started = false;
                        }
                    }
                    else
                    {
                        result = true;
                        started = false;
                    }

                }
                // Each full check-and-trim pass is followed by a one-hour pause.
                Thread.Sleep(new TimeSpan(1, 0, 0));//1 hour
            }

        }

        /// <summary>
        /// The first refresh comes 12 hours after the thread starts, because the startup pass has
        /// just done one. startup is false by then, so no backlog is fetched, and only event texts
        /// and machine records are refreshed.
        /// </summary>
        public void TagRetrieveThread() {
            while (true)
            {
                Thread.Sleep(new TimeSpan(12, 0, 0));//12 hours
                for (int i = 0; i < listemMachines.Count; i++)
                {
                    handleMachines(listemMachines[i], true, 0, new DateTime());
                }
            }
        }

        /// <summary>
        /// Builds a Machine from the three identity strings and hands it to the main overload.
        /// call_TagCallback uses this form.
        /// </summary>
        private int handleMachines(string type, string model, string serial,bool GetTag,int seq,DateTime date) 
        {
            Machine m = new Machine();
            m.Type = type;
            m.Model = model;
            m.Serial = serial;
            return handleMachines(m, GetTag,seq,date);
        }


        /// <summary>
        /// Finds the database machine record by trimmed type, model and serial, or creates one if
        /// none matches. It can move the stored sequence forward, queue startup backlog and refresh
        /// event texts. Returns the machine id, or 0 if the lookup threw, because every exception
        /// is swallowed.
        /// </summary>
        private int handleMachines(Machine m, bool updateTag, int seq, DateTime date)
        {
            int mId = 0;
            bool Found = false;
            string tagfilename = "";
            try
            {
                // Loads every machine row and compares them in memory, so the cost grows with the
                // number of machines on each call.
                EventLogService.db.Machines[] dbm = ActiveRecordBase<EventLogService.db.Machines>.FindAll();
                for (int i=0;i<dbm.Count();i++){
                    
                    // Database and incoming values are both trimmed before comparing.
                    if (dbm[i].MachineType.Trim() == m.Type.Trim() && dbm[i].MachineModel.Trim() == m.Model.Trim() && dbm[i].MachineSerial.Trim() == m.Serial.Trim())
                    {
                        Found = true;
                        mId = dbm[i].MachineId;
                        tagfilename = dbm[i].TagFile;
                        // The stored sequence and date change only for a real sequence number and
                        // a later date. For example, a stored date of 10:00 with a file dated
                        // 11:00 and seq 6 is saved, while a file dated 09:00 is ignored.
                        if(seq!=0){
                        if (dbm[i].LastDate < date)
                        {
                            dbm[i].LastDate = date;
                            dbm[i].MachineSequence = seq;
                            dbm[i].Update();
                        }
                        }
                        // Only machines with a stored date after 2000-01-01 and a positive
                        // sequence ask the server for the files since that sequence and date.
                        if (startup == true && dbm[i].LastDate>new DateTime(2000,1,1) && dbm[i].MachineSequence>0)
                        {
                            logger.Info("Get Old Seq files");
                            List<SeqFile> files=wcfclient.GetLogsFromSeq(m.Type,m.Model,m.Serial,dbm[i].MachineSequence,dbm[i].LastDate);
                            logger.Info("Machine:" + m.Type + "." + m.Model + "." + m.Serial + " seq files count:" + files.Count);
                            foreach (SeqFile file in files)
                            {
                                seqfiles.Add(new Eventstruct(m.Type,m.Model,m.Serial,file.filename,file.seq,file.Date));
                            }
                        }
                        break;

                    }

                }


                // Machines not found are created. The id returned is read from the new record
                // after Create.
                if (Found == false)
                {
                    EventLogService.db.Machines ml = new EventLogService.db.Machines();
                    ml.MachineType = m.Type;
                    ml.MachineModel = m.Model;
                    ml.MachineSerial = m.Serial;
                    if (seq != 0)
                    {
                        ml.MachineSequence = seq;
                        ml.LastDate = date;
                    }
                    else {
                        // A machine created without a sequence gets a 1970 date. That fails the
                        // 2000-01-01 check above, so no backlog is ever requested for it until a
                        // real sequence is saved.
                        ml.LastDate = new DateTime(1970, 1, 1);
                    }
                    ml.Create();
                    mId = ml.MachineId;
                }
                
                    // The stored tag file name is sent to the server, and it is empty for a newly
                    // created machine. Only a non-empty reply is applied.
                    if (updateTag == true)
                    {
                        List<EventLogText> logtext=wcfclient.GetMachineEventTags(m.Type, m.Model, m.Serial,tagfilename);
                        if (logtext != null)
                        {
                            if (logtext.Count > 0)
                                handleEventText(logtext, mId);
                        }
                    }
                    

                    
            }
            catch (Exception) { }
            // Also returns 0 when the machine lookup itself failed before an id was found.
            return mId;
        }

        /// <summary>
        /// Saves each event text for one machine, keyed by EventId, LangId and MachineId. It also
        /// records the machine's TagFile and any language that is new. It has no catch of its own,
        /// so a failure stops the remaining items and is swallowed by handleMachines.
        /// </summary>
        private void handleEventText(List<EventLogText> data,int MachineId) {
            
                EventLogService.db.Machines[] dbm = ActiveRecordBase<EventLogService.db.Machines>.FindAll();
                bool Found = false;

                for (int i = 0; i < data.Count; i++)
                {
                    // Only the first item whose identity matches a machine record sets TagFile.
                    // After that the machine search is skipped. Database values are trimmed, but
                    // the item's values are compared as they are.
                    if (Found == false)
                    {
                        for (int a = 0; a < dbm.Count(); a++)
                        {
                            if (dbm[a].MachineType.Trim() == data[i].type && dbm[a].MachineModel.Trim() == data[i].model && dbm[a].MachineSerial.Trim() == data[i].serial)
                            {
                                Found = true;
                                dbm[a].TagFile = data[i].TagFile;
                                dbm[a].Update();
                                break;
                            }
                        }
                    }
                    // Reloaded for each item, so a text created for an earlier item in the same
                    // list is found and updated rather than created twice.
                    EventLogService.db.EventText[] dbet = ActiveRecordBase<EventLogService.db.EventText>.FindAll();
                    bool Found2 = false;
                    for (int a = 0; a < dbet.Count(); a++)
                    {
                        if (dbet[a].EventId == data[i].EventId && dbet[a].LangId == data[i].LangId && dbet[a].MachineId == MachineId)
                        {
                            Found2 = true;
                            dbet[a].Text = data[i].Text;
                            dbet[a].Update();
                            break;
                        }
                    }
                    if (Found2 == false)
                    {
                        EventText et = new EventText();
                        et.MachineId = MachineId;
                        et.EventId = (int)data[i].EventId;
                        et.LangId = data[i].LangId;
                        et.Text = data[i].Text;
                        et.Create();
                    }
                    try
                    {
                        // The culture is built before the lookup. An unknown culture name throws
                        // and the language row is skipped, although the text has already been
                        // saved. A new language row uses the culture's display name as its
                        // description.
                        CultureInfo ci = new CultureInfo(data[i].LangId, false);

                        bool LangFound=false;
                        EventLogService.db.Lang[] lang = ActiveRecordBase<EventLogService.db.Lang>.FindAll();
                        for (int a = 0; a < lang.Count(); a++) {
                            if (lang[a].LangId.Trim() == data[i].LangId.Trim()) {
                                LangFound = true;
                                break;
                            }
                        }
                        if (LangFound == false) {
                            EventLogService.db.Lang l = new EventLogService.db.Lang();
                            l.LangId = data[i].LangId;
                            l.Description = ci.DisplayName;
                            l.Create();
                        }
                    }
                    catch (Exception) { }
                    
                }

            
        }

        /// <summary>
        /// Returns the trimmed tag names listened to for one machine, matched on trimmed identity.
        /// The list is empty when nothing matches, which makes startThread drop the file.
        /// </summary>
        private List<string> buildtaglist(string type,string model,string serial)
        {
            List<string> result = new List<string>();
            
            for(int i=0;i<ListenTags.Count;i++){
                if (ListenTags[i].type.Trim() == type.Trim() && ListenTags[i].model.Trim() == model.Trim() && ListenTags[i].serial.Trim() == serial.Trim())
                    result.Add(ListenTags[i].tag.Trim());
            }
            return result;
        }

        /// <summary>
        /// Runs on the callback's thread. It appends the file and, inside the same lock that
        /// FileQueued uses, starts a worker when none exists or the last one has ended. This means
        /// a file never waits in the queue without a worker.
        /// </summary>
        public void call_MyCallback(string type, string model, string serial, DateTime date, string seq, string filename)
        {
            lock (FilelistLock)
            {
            Filelist.Add(new Eventstruct(type, model, serial, filename, Convert.ToInt32(seq), date));

            // A null reference means the previous worker found the queue empty and quit. The
            // IsAlive check covers a worker that ended another way, such as through an exception.
            if (oThread == null)
            {
                
                oThread = new Thread(startThread);
                oThread.Start();
            }
            else if (oThread.IsAlive == false) {
                oThread = new Thread(startThread);
                oThread.Start();
            }
            }
        }

        /// <summary>
        /// The local thread variable hides the oThread field, so tag updates run beside the file
        /// worker and do not change its bookkeeping.
        /// </summary>
        public void call_TagCallback(string type, string model, string serial)
        {
            Thread oThread= new Thread(delegate(){handleMachines(type, model, serial, true, 0,new DateTime());});
            oThread.Start();
            
        }

        /// <summary>
        /// Called by both readconf and EventLoggerStart, and each call logs the folder it chose.
        /// </summary>
        private string getAppDir() {
            string myFolder="";
            try
            {
                string mDir = string.Empty;


                StreamReader tr = new StreamReader("AppDir.config");
                mDir = tr.ReadLine();
                // The first line of AppDir.config is used as the base folder. The result always
                // ends in a separator, so callers append file names directly.
                myFolder = mDir + "/JOY/EventLogger/";
                tr.Close();
            }
            catch (Exception)
            {
                // Used whenever AppDir.config cannot be opened or read, with the same subfolder
                // added under the user's application data folder.
                myFolder =  Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/JOY/EventLogger/";
                logger.Info("AppDir.config not found");
            }
            logger.Info("AppDir used "+myFolder);

            return myFolder;
        }

        /// <summary>
        /// Applies ServerIp, ServerPort, SizeDelete and TimeDelete from ELConfig.config in the app
        /// folder. Other keys are ignored, and a missing file keeps the defaults.
        /// </summary>
        private void readconf()
        {
            string myFolder = getAppDir();
            logger.Info("confpath:" + myFolder);
            string myFile = myFolder + "ELConfig.config";
            logger.Info("confpath filename:" + myFile);
            if (File.Exists(myFile))
            {
                List<string> result = new List<string>();

                StreamReader tr = new StreamReader(myFile);
                String line;
                while ((line = tr.ReadLine()) != null)
                {
                    // Only the text between the first and second '=' is used as the value. A
                    // recognized key with no '=' throws on lineData[1], and a non-numeric size or
                    // day count throws in Convert.ToInt32.
                    String[] lineData = line.Split('=');
                    

                    switch (lineData[0])
                    {
                        case "ServerIp":
                            Host = lineData[1];
                            break;
                        case "ServerPort":
                            Port = lineData[1];
                            break;
                        case "SizeDelete":
                            DBMaxSizeMb = Convert.ToInt32(lineData[1]);
                            break;
                        case "TimeDelete":
                            DBMaxDays = Convert.ToInt32(lineData[1]);
                            break;
                    }
                }
                tr.Close();
            }
            else {
                logger.Error("No Config File Found. Default values used");
            }
        }

        /// <summary>
        /// Checks for queued work and clears oThread in the same locked step. A callback therefore
        /// either sees work still pending for the running worker, or sees null and starts a new
        /// one.
        /// </summary>
        private bool FileQueued()
        {
            lock (FilelistLock)
            {
                if (Filelist.Count > 0) return true;
                oThread = null;
                return false;
            }
        }

        /// <summary>
        /// Processes one queued file at a time from the head of Filelist until the queue is empty.
        /// Every path removes exactly one item per pass, so a failing file cannot block the files
        /// queued after it.
        /// </summary>
        public void startThread()
        {
            while (FileQueued())
            {
                List<string> taglist = buildtaglist(Filelist[0].type, Filelist[0].model, Filelist[0].serial);
                // Files from machines with no listened tags are dropped without calling the
                // server.
                if (taglist == null || taglist.Count==0)
                {
                    lock (FilelistLock) Filelist.RemoveAt(0);
                }
                else
                {
                    List<TagVariable> tags = null;
                    try
                    {
                        tags = wcfclient.GetTagFromLogFile(Filelist[0].type, Filelist[0].model, Filelist[0].serial, Filelist[0].filename, taglist);
                    }
                    catch (Exception e)
                    {
                        logger.Error("GetTagFromLogFile - " + e.Message);
                    }
                    // A failed server call leaves tags null, so the file is dropped after its
                    // error has been logged.
                    if (tags == null)
                    {
                        lock (FilelistLock) Filelist.RemoveAt(0);
                        continue;
                    }
                    
                    if (tags.Count > 0)
                    {
                        Machine m = new Machine();
                        m.Type = Filelist[0].type;
                        m.Model = Filelist[0].model;
                        m.Serial = Filelist[0].serial;
                        // Called with updateTag false, so this only moves the machine's stored
                        // sequence and date forward and returns its id.
                        int mId = handleMachines(m, false, Filelist[0].seq, Filelist[0].date);


                        for (int i = 0; i < tags.Count; i++)
                        {
                            try
                            {
                                if (tags[i] is TagEvent)
                                {

                                    TagEvent et = (TagEvent)tags[i];
                                    // Events with a UTC time before 2000-01-01 are skipped. Each
                                    // other TagEvent becomes one EventLog row stamped with the
                                    // current UTC time, and DateCleanUp later uses that stamp.
                                    if (et.TagUTCTime < new DateTime(2000, 1, 1)) {
                                        continue;
                                    }
                                        EventLogService.db.EventLog eventlog = new EventLogService.db.EventLog();
                                        eventlog.MachineId = mId;
                                        eventlog.EventId = et.Value.EventId;
                                        eventlog.Severity = et.Value.Severity;
                                        eventlog.EventState = et.Value.EventAlarmStatus;
                                        eventlog.UTCCapture = et.TagUTCTime;
                                        eventlog.LocalCapture = et.TagLocalTime;
                                        eventlog.EventLoggedTime = et.Value.EventTimestamp;
                                        eventlog.dbEntryCreated = DateTime.UtcNow;
                                        eventlog.Create();
                                }
                            }
                            catch (Exception) { }
                        }
                    }
                    logger.Info("InTags - " + tags.Count);
                    // The item is removed only after its rows have been written, so index 0
                    // referred to the same file for the whole pass.
                    lock (FilelistLock) Filelist.RemoveAt(0);
                }
            }    
        }

	
    }
}
