/*
 * Maps DiagScriptTests rows that hold a test script's contents, name, active flag, add date and
 * serialized parameter string. It has one-to-many links to its results and schedules that cascade
 * deletes and orphan removal. GetParams parses the parameter string into pairs of a name and a
 * list of values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Castle.ActiveRecord;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using log4net;
using NHibernate.Criterion;

namespace DiagnosticService.DB
{
    [ActiveRecord(Table = "DiagScriptTests")]
    public class ScriptTest : ActiveRecordBase<ScriptTest>
    {
        public ScriptTest() { }

        /// <summary>
        /// New tests start active with a fresh Guid, and DateAdded is read from the local clock at
        /// construction.
        /// </summary>
        public ScriptTest(String contents, DateTime date_added)
        {
            ID = Guid.NewGuid();
            Contents = contents;
            IsActive = true;
            DateAdded = DateTime.Now;
        }

        [PrimaryKey()]
        public Guid ID { get; set; }

        [Property()]
        public String Contents { get; set; }

        [Property()]
        public bool IsActive { get; set; }

        [Property()]
        public String TestName { get; set; }

        /// <summary>
        /// Serialized list of lists of strings that represent the parameters a script takes.
        /// Ex. Nslookup.py('hostname'); Traceroute('192.168.1.1', '192.168.1.2'); Status
        /// </summary>
        [Property()]
        public String TestParameters { get; set; }

        /// <summary>
        /// List of all test results for this given test.
        /// </summary>
        [HasMany(typeof(ScriptTestResult),
             Table="DiagScriptTestResults",
             ColumnKey = "ScriptTestID",
             Cascade = ManyRelationCascadeEnum.AllDeleteOrphan,
             Inverse = true)]
        public IList<ScriptTestResult> ScriptTestResults { get; set; }

        /// <summary>
        /// Inverse, so each Schedule's OwnerScriptTest sets ScriptTestID. Deleting the test, or
        /// removing a schedule from this list, deletes that schedule.
        /// </summary>
        [HasMany(typeof(Schedule),
             Table="DiagSchedules",
             ColumnKey = "ScriptTestID",
             Cascade = ManyRelationCascadeEnum.AllDeleteOrphan,
             Inverse = true)]
        public IList<Schedule> TestSchedules { get; set; }

        ///<summary>
        /// Properly parses this test's parameter list into Tuples of (paramter names, [parameter values,...])
        /// </summary>
        public List<Tuple<String, List<string>>> GetParams()
        {
            List<Tuple<String, List<String>>> results = new List<Tuple<String, List<String>>>();
            // A null or empty string gives an empty list.
            if (!String.IsNullOrEmpty(TestParameters))
            {
                String[] all_params = TestParameters.Split(';');

                foreach (String current_param in all_params)
                {
                    // The name is the text before the first '('. An entry with no parentheses,
                    // such as a bare Status or the empty piece after a trailing ';', gets an empty
                    // name and one empty value.
                    Match name_matches = Regex.Match(current_param, @"([^(]*)\(");
                    String param_name = name_matches.Groups[1].Value;

                    Match param_matches = Regex.Match(current_param, @"\(([^)]*)\)");
                    String param_values_string = param_matches.Groups[1].Value;

                    String[] param_values = param_values_string.Split(',');
                    results.Add(new Tuple<String, List<String>>(param_name, param_values.ToList()));
                }
            }
            return results;
        }

        [Property()]
        public DateTime DateAdded { get; set; }

    }
}
