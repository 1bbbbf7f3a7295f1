/*
 * Copies a log file to an archive location, under a name built from the machine's type, model and
 * serial, a timestamp and a sequence string. The constructor fixes the target root and whether
 * files go into one flat folder or into a nested per-machine, per-day tree. HandleCopy then builds
 * the target path, creates any missing folders in nested mode and copies with overwrite. It logs
 * any copy failure rather than rethrowing it.
 */
using System;
using System.IO;

using log4net;

namespace WCF
{
    class CopyLogFileHandler
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(CopyLogFileHandler));

        #region Fields ///////////////////////////////////////////////////////////////////
        /// <summary>
        /// Root prefixed to every target path, joined with a forward slash.
        /// </summary>
        private String _CopyLocation;
        private bool _FlatStructure;
        #endregion Fields ////////////////////////////////////////////////////////////////

        #region Constructors /////////////////////////////////////////////////////////////
        public CopyLogFileHandler(String path, bool flat)
        {
            _CopyLocation = path;
            _FlatStructure = flat;
        }
        #endregion Constructors //////////////////////////////////////////////////////////

        #region Functions ////////////////////////////////////////////////////////////////
        public void HandleCopy(string type, string model, string serial, DateTime date, string sequence, string currentLogFile)
        {
            string newPath = String.Empty;

            if (_FlatStructure)
            {
                // Flat mode example: type X, model Y, serial Z and sequence 5 give X_Y_Z_<14-digit
                // timestamp to the second>_5.jlg directly under the root.
                string name = string.Format(@"{0}_{1}_{2}_{3}_{4}.jlg",
                    type, model, serial, date.ToString(@"yyyyMMddHHmmss"), sequence);
                newPath = _CopyLocation + @"/" + name;
            }
            else
            {
                // Nested mode builds root/type/model/serial/year/month/day/, with month and day
                // left-padded to two digits, so month 3 becomes 03. The file name is then
                // sequence_<12-digit timestamp to the minute>.jlg, so two copies in the same
                // minute with the same sequence land on the same path.
                string fullpath = _CopyLocation + @"/" + type + @"/" + model + @"/" + serial + @"/" + date.Year + @"/" +
                date.Month.ToString().PadLeft(2, '0') + @"/" + date.Day.ToString().PadLeft(2, '0') + @"/";
                // This step runs before the try block, so a failure while creating the folders is
                // not caught by the handlers below.
                if (!Directory.Exists(fullpath))
                {
                    Directory.CreateDirectory(fullpath);
                }
                newPath = fullpath + sequence + @"_" + date.ToString(@"yyyyMMddHHmm") + @".jlg";
            }

            try
            {
                if (logger.IsDebugEnabled)
                {
                    logger.Debug(String.Format("Copy file to [{0}]", newPath));
                }
                // The true flag replaces an existing target file instead of failing.
                System.IO.File.Copy(currentLogFile, newPath, true);
            }
            catch (DirectoryNotFoundException exp)
            {
                // The two specific handlers come before IOException because both derive from it.
                // None of them rethrows, so the caller cannot tell a failed copy from a successful
                // one.
                logger.Error(String.Format("Directory not found when attempting to copy [{0}] to [{1}]. {2}",
                    currentLogFile, newPath, exp.Message));
            }
            catch (FileNotFoundException exp)
            {
                logger.Error(String.Format("Source file not found when attempting to copy [{0}] to [{1}]. {2}",
                    currentLogFile, newPath, exp.Message));
            }
            catch (IOException exp)
            {
                logger.Error(String.Format("General IO exception throw when attempting to copy [{0}] to [{1}]. {2}",
                    currentLogFile, newPath, exp.Message));
            }
            catch (Exception exp)
            {
                logger.Error(String.Format("Could not copy [{0}] to [{1}]. {2}",
                    currentLogFile, newPath, exp.Message));
            }
        }
        #endregion Functions /////////////////////////////////////////////////////////////
    }
}
