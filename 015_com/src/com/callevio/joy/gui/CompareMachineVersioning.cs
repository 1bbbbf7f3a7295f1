/*
 * Orders VersionedMessage items by ascending Version, using Version's own CompareTo; a null item
 * throws.
 */
using System;
using System.Collections.Generic;
using com.callevio.joy.project;

namespace com.callevio.joy.gui
{
    class CompareMachineVersioning : IComparer<VersionedMessage>
    {
        public int Compare(VersionedMessage x, VersionedMessage y)
        {
            return x.Version.CompareTo(y.Version);
        }
    }
}
