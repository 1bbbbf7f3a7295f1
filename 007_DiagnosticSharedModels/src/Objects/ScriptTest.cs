using System;
using System.Collections.Generic;

namespace DiagnosticSharedModels.Objects
{
    [Serializable]
    public class ScriptTest : Model
    {
        public Guid Id { get; set; }

        public String Name { get; set; }

        /// <summary>
        /// Each tuple pairs a parameter with a list of strings, perhaps its allowed values.
        /// </summary>
        public List<Tuple<String, List<String>>> TestParameters { get; set; }

        /// <summary>
        /// Not raised as changes, unlike IsFiltered.
        /// </summary>
        public DateTime DateAdded { get; set; }

        /// <summary>
        /// Is script available to run on machines
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Only IsFiltered notifies, so other changes won't refresh a bound view.
        /// </summary>
        bool is_filtered;
        /// <summary>
        /// Is test filtered for displaying in the results
        /// </summary>
        public bool IsFiltered
        {
            get
            {
                return is_filtered;
            }
            set
            {
                is_filtered = value;
                NotifyPropertyChanged("IsFiltered");
            }
        }
    }
}
