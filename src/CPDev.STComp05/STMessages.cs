/*
 * Collects compiler diagnostics as entries with a kind, a message and an optional position, and
 * aborts compilation by throwing once the error count reaches a limit read from user settings.
 * ReportError stores the entry before it checks the limit, so the error that reaches the limit is
 * still in the list when the exception propagates.
 */
using System;
using System.Collections.Generic;

namespace CPDev.STComp05
{
    /// <summary>
    /// Several kinds have two names with equal values, so Error and MessageFailure are
    /// interchangeable.
    /// </summary>
    public enum CompilerReport
    {
        Other = 0,
        Error = 1, MessageFailure = 1,
        Warning = 2, MessageWarning = 2,
        Message = 3, MessageHint = 3,
        Note = 4
    }

    [Flags]
    public enum DebugContents
    {
        dc_remove_vmasm = 1,
        dc_source_info = 4,
        dc_source_quotation = 8,
        dc_client_view = 16,
        dc_hide_program = 32
    }

    public class LocationInfo
    {
        public CompilerReport Kind;
        public string Description;
        public int Position;

        public override string ToString()
        {
            // Position is stored zero-based and printed one-based; for example, Position 4 prints
            // "(5) Error: ...". A negative position prints no location part.
            return Position >= 0 ? string.Format("({0}) {1}: {2}", Position + 1, Kind, Description) : string.Format("{0}: {1}", Kind, Description);
        }
    }

    public class MaximumErrorsReachedException : Exception
    {
        public MaximumErrorsReachedException(int limit) : base(string.Format("Maximum number of errors ({0}) reached", limit)) { }
    }

    public class LocationList
    {
        public List<LocationInfo> Items = new List<LocationInfo>();
        /// <summary>
        /// A negative value means the limit has not been read yet.
        /// </summary>
        private int fErrorLimit = -1;

        private int ErrorLimit
        {
            get
            {
                // The setting defaults to "100", and text that does not parse also gives 100. A
                // parsed value of zero disables the limit, and a negative parsed value is read
                // again on the next access.
                if (fErrorLimit < 0 && !int.TryParse(ConfigManager.ConfigManager.DefaultUsr.ReadConfigString("CPDev.STComp05.MaximumNumberOfErrors", "100"), out fErrorLimit))
                    fErrorLimit = 100;
                return fErrorLimit;
            }
        }

        private void Add(CompilerReport kind, int pos, string msg)
        {
            Items.Add(new LocationInfo { Kind = kind, Position = pos, Description = msg });
        }

        public bool ReportError(string msg) { return ReportError(-1, msg); }

        public bool ReportError(int pos, string msg)
        {
            Add(CompilerReport.Error, pos, msg);
            // With a limit of 100, the 100th error is added to Items and then the exception is
            // thrown.
            if (ErrorLimit > 0 && ErrorCount() >= ErrorLimit)
                throw new MaximumErrorsReachedException(ErrorLimit);
            // Always returns false, so bool parse methods can write "return ReportError(...)" to
            // signal failure.
            return false;
        }

        public void ReportWarning(string msg) { Add(CompilerReport.Warning, -1, msg); }
        public void ReportWarning(int pos, string msg) { Add(CompilerReport.Warning, pos, msg); }
        public void ReportHint(string msg) { Add(CompilerReport.Message, -1, msg); }
        public void ReportHint(int pos, string msg) { Add(CompilerReport.Message, pos, msg); }

        /// <summary>
        /// Only Error entries count; warnings and hints never count toward the limit.
        /// </summary>
        private int ErrorCount() { return Items.FindAll(i => i.Kind == CompilerReport.Error).Count; }
        public bool HasErrors() { return Items.Exists(i => i.Kind == CompilerReport.Error); }
        public void Clear() { Items.Clear(); }

        public void AppendItems(LocationList other)
        {
            // A null list is ignored, and the appended entries are shared by reference with the
            // other list.
            if (other != null)
                Items.AddRange(other.Items);
        }
    }
}
