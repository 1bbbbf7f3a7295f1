/*
 * Builds the [File] section from six fields, using the same wrapper-property pattern as the device
 * section, so each setter changes the value GetSection prints. Dates and times default to the
 * moment the section object is created, and the EDS revision defaults to 1.0. The modification
 * date and time are created as not required, but GetSection still writes them like the others.
 */
using System;

namespace com.callevio.joy.eds
{
    /// <summary>
    /// The [File] section: description, creation and modification date and time, EDS revision.
    /// </summary>
    public class EDSSectionFile : EDSSection
    {
        private readonly StringField _FileDescription = new StringField("DescText", true, 1);
        /// <summary>
        /// The creation and modification fields each take DateTime.Now when they are built, so all
        /// four start at nearly the same moment.
        /// </summary>
        private readonly DateField _FileCreationDate = new DateField("CreateDate", true, 2);
        private readonly TimeField _FileCreationTime = new TimeField("CreateTime", true, 3);
        private readonly DateField _LastModifiedDate = new DateField("ModDate", false, 4);
        private readonly TimeField _LastModifiedTime = new TimeField("ModTime", false, 5);
        private readonly RevisionField _EDSRevision = new RevisionField("Revision", true, 6);

        public string FileDescription { get { return _FileDescription.Value; } set { _FileDescription.Value = value; } }
        public DateTime FileCreationDate { get { return _FileCreationDate.Value; } set { _FileCreationDate.Value = value; } }
        /// <summary>
        /// Time and Revision are the types the TimeField and RevisionField classes format.
        /// </summary>
        public Time FileCreationTime { get { return _FileCreationTime.Value; } set { _FileCreationTime.Value = value; } }
        public DateTime LastModifiedDate { get { return _LastModifiedDate.Value; } set { _LastModifiedDate.Value = value; } }
        public Time LastModifiedTime { get { return _LastModifiedTime.Value; } set { _LastModifiedTime.Value = value; } }
        public Revision EDSRevision { get { return _EDSRevision.Value; } set { _EDSRevision.Value = value; } }

        protected override string SectionName { get { return "File"; } }

        protected override SectionField[] Fields
        {
            // The array order fixes the output: DescText, CreateDate, CreateTime, ModDate,
            // ModTime, Revision.
            get { return new SectionField[] { _FileDescription, _FileCreationDate, _FileCreationTime, _LastModifiedDate, _LastModifiedTime, _EDSRevision }; }
        }
    }
}
