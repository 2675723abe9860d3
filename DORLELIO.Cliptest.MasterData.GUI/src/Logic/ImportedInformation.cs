/*
 * Tallies how many input items were processed and how many of them were imported, keeping messages
 * about items that were not imported, and merges two tallies with +.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace DORLELIO.Cliptest.MasterData.GUI.Logic
{
	/// <summary>
	/// Container for information regarding the number of imported input items and possible messages.
	/// </summary>
	public class ImportedInformation
	{
		public int Imported { get; private set; }
		public int Count { get; private set; }
		public List<string> Messages { get; private set; }

		public bool HasMessages => Messages.Any();
		/// <summary>
		/// Joins the messages one per line, giving an empty string when there are none.
		/// </summary>
		public string ToolTipMessage => string.Join(Environment.NewLine, Messages);
		public string Description { get; set; }

		public ImportedInformation(int imported, int count, string description, IEnumerable<string> messages = null)
		{
			this.Description = description;
			this.Messages = new List<string>();

			if (messages != null)
			{
				this.Messages.AddRange(messages);
			}

			this.Imported = imported;
			this.Count = count;
		}

		public ImportedInformation(string description) : this(0, 0, description)
		{
		}

		/// <summary>
		/// Raises both counters, so each imported item also counts as processed.
		/// </summary>
		public void IncrementImported()
		{
			Imported++;
			Count++;
		}

		/// <summary>
		/// Counts an item that was not imported; a null or empty message is not stored.
		/// </summary>
		public void IncrementCount(string message = null)
		{
			if (!string.IsNullOrEmpty(message))
			{
				this.Messages.Add(message);
			}

			Count++;
		}

		public void Reset()
		{
			Imported = 0;
			Count = 0;
			this.Messages.Clear();
		}

		public string ToString(string format)
		{
			// Imported fills {0} and Count fills {1}, so "{0} of {1}" gives "3 of 5".
			return string.Format(format, Imported, Count);
		}

		public static ImportedInformation operator +(ImportedInformation info1, ImportedInformation info2)
		{
			// Keeps only info1's Description; Union drops repeated messages, so ["a","b"] + ["b"]
			// gives ["a","b"].
			return new ImportedInformation(info1.Imported + info2.Imported, 
				info1.Count + info2.Count, info1.Description, info1.Messages.Union(info2.Messages));
		}
	}
}
