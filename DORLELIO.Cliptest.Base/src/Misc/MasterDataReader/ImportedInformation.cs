using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.Base.Misc.MasterDataReader
{
    /// <summary>
    /// Class to handle information about an import from CSVs.
    /// </summary>
    public partial class ImportedInformation
    {
        #region Properties

        /// <summary>
        /// Gets or sets the number of imported items.
        /// </summary>
        public int Imported { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Gets the count of all items.
        /// </summary>
        public int Count { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Gets the messages containing all warnings.
        /// </summary>
        public List<string> Messages { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Gets a value indicating whether this instance contains any messages.
        /// </summary>
        public bool HasMessages { [MethodImpl(MethodImplOptions.NoInlining)] get { return Messages.Any(); } }

        /// <summary>
        /// Gets a tooltip report for the import
        /// </summary>
        public string ToolTipMessage { [MethodImpl(MethodImplOptions.NoInlining)] get { return string.Join(Environment.NewLine, Messages.Take(50)); } }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        public string Path { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor taking imported and count as arguments.
        /// </summary>
        /// <param name="imported">The number of imported items.</param>
        /// <param name="count">The count of all items.</param>
        /// <param name="description">Description of the files that are imported</param>
        /// <param name="path">The path to the files (directory) that is imported from</param>
        /// <param name="messages">An enumerable containing messages which has been appended to this instance.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ImportedInformation(int imported, int count, string description, string path = null, IEnumerable<string> messages = null)
        {
            this.Description    = description;
            // Messages is always set here and only privately after this, so HasMessages,
            // ToolTipMessage and the + operator can use it without a null check.
            this.Messages       = new List<string>();
            this.Path           = path;

            if (messages != null)
            {
                // The items are copied into the instance's own list, so later changes to the given
                // list do not show up here.
                this.Messages.AddRange(messages);
            }

            this.Imported   = imported;
            this.Count      = count;
        }

        /// <summary>
        /// Constructor taking only description and path as arguments.
        /// </summary>
        /// <param name="description">Description of the files that are imported</param>
        /// <param name="path">The path to the files (directory) that is imported from</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ImportedInformation(string description, string path) : this(0, 0, description, path)
        {

        }

        /// <summary>
        /// Constructor taking only description as an argument.
        /// </summary>
        /// <param name="description">Description of the files that are imported</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ImportedInformation(string description) : this(description, null)
        {

        }

        #endregion

        #region Methods
        /// <summary>
        /// Increments the imported count and the count of all items.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void IncrementImported()
        {
            // Both counters rise together, so every imported item is also part of Count.
            this.Imported = this.Imported + 1;
            this.Count = this.Count + 1;
        }

        /// <summary>
        /// Increments the count, optionally appending a message.
        /// </summary>
        /// <param name="message">An optional message which will be added.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void IncrementCount(string? message = null)
        {
            this.Count = this.Count + 1;

            // Null or empty messages are not stored, but the item still counts towards the total.
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            this.Messages.Add(message);
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            // Description and Path are kept, so the instance can be reused for the same source.
            this.Messages.Clear();
            this.Imported = 0;
            this.Count = 0;
        }

        /// <summary>
        /// Formats and returns the UI string.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ToString(string format)
        {
            // Imported fills placeholder {0} and Count fills {1}. For example, "{0} of {1}" with 3
            // and 5 gives "3 of 5". A higher placeholder index makes string.Format throw a
            // FormatException.
            return string.Format(format, Imported, Count);
        }

        /// <summary>
        /// Operator adding two instances.   
        /// </summary>
        /// <param name="info1">Instance to add.</param>
        /// <param name="info2">Instance to add.</param>
        /// <returns>New instance containing the summed values.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ImportedInformation? operator +(ImportedInformation? info1, ImportedInformation? info2)
        {
            // A null operand returns the other instance itself, not a copy, so later changes to
            // the result also change that operand. Two nulls give null.
            if (info1 == null)
            {
                return info2;
            }

            if (info2 == null)
            {
                return info1;
            }

            // Union drops duplicate messages, even those repeated within one operand, and keeps
            // first-seen order. Description and Path come from the left operand only. The sums are
            // unchecked, so very large counts wrap around.
            return new ImportedInformation(
                                            info1.Imported + info2.Imported,
                                            info1.Count + info2.Count,
                                            info1.Description,
                                            info1.Path,
                                            info1.Messages.Union(info2.Messages)
                                          );
        }

        #endregion
    }
}
